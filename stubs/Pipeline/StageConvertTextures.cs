// Replacement for the maker's texture build stage (Sims3.Pipeline: StageConvertTextures, TextureSetting,
// KeyNameMap, InGameAdCellType): converts an image file to DDS data and names the output texture and its key.
using System;
using System.Collections.Generic;
using System.IO;
using Sims3.CSHost;

namespace Sims3.Pipeline
{
    public enum InGameAdCellType : uint { NONE }

    /// <summary>Names of the resource instances written, by instance id.</summary>
    public class KeyNameMap : Dictionary<ulong, string>
    {
    }

    /// <summary>Conversion settings of an image; every image converts with the defaults.</summary>
    public class TextureSetting
    {
        public static TextureSetting LoadSettingsForFile(string imagePath, bool useDefaults, ref string errorDetails)
        {
            if (!File.Exists(imagePath))
            {
                errorDetails = "No such image: " + imagePath;
                return null;
            }
            return new TextureSetting();
        }
    }

    public class StageConvertTextures
    {
        /// <summary>Resource type of a DDS image.</summary>
        public const uint kTextureResourceType = 0x00B2D882;

        private ColladaUtils.ILogger mLogger;
        private INativeTextureEngine mTextureEngine;
        private string mImagePath;

        public StageConvertTextures(bool a, bool b, string c)
        {
        }

        public ColladaUtils.ILogger Logger
        {
            get { return mLogger; }
            set { mLogger = value; }
        }

        public INativeTextureEngine TextureEngine
        {
            get { return mTextureEngine; }
            set { mTextureEngine = value; }
        }

        public string ImagePath
        {
            get { return mImagePath; }
            set { mImagePath = value; }
        }

        /// <summary>The image as an uncompressed A8R8G8B8 DDS file.</summary>
        public byte[] ConvertImageToDDS(string imagePath, TextureSetting setting)
        {
            INativeTextureBuffer texture = null;
            try
            {
                mTextureEngine.CreateTexture(ref texture);
                mTextureEngine.LoadTexture(imagePath, ref texture);
                byte[] data = null;
                mTextureEngine.SerializeTexture(texture, ref data);
                if (mLogger != null)
                {
                    mLogger.LogOutputF("Converted {0} ({1}x{2})", imagePath, texture.GetWidth(), texture.GetHeight());
                }
                return data;
            }
            catch (Exception e)
            {
                if (mLogger != null)
                {
                    mLogger.ErrorOutputF("Cannot convert {0}: {1}", imagePath, e.Message);
                }
                throw;
            }
            finally
            {
                if (texture != null)
                {
                    texture.Shutdown();
                }
            }
        }

        /// <summary>
        /// The texture's file name (name.dds) and key: DDS type, the ad-cell bits as group, the name's hash as instance.
        /// </summary>
        public static string GetOutputFilename(string name, bool isNormalMap, KeyNameMap map, uint netAdCellType,
                                               InGameAdCellType adType, ref ResourceKey key)
        {
            key = new ResourceKey(kTextureResourceType, netAdCellType | (uint)adType, Utils.HashString64(name));
            map[key.mInstance] = name;
            return name + ".dds";
        }
    }
}

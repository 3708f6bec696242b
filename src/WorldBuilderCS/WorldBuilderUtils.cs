/*
 * Static helpers that turn image files into thumbnail bitmaps or into DDS texture data, delete
 * game objects through undoable commands, pick memory-dump file names, and look up localized
 * strings and the registry locale. The thumbnail and DDS paths each create and initialize their
 * own native texture engine, then shut it down, along with any texture buffers they made, in a
 * finally block. ConvertImageToDDS gets its file name and resource key from
 * GetTextureOutputFilename and its folder from DefaultLocalExportPath. GetLocalizedEnumValues
 * builds on GetLocalizedString, which falls back to the key body.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using System.Globalization;
using System.Resources;
using System.Drawing.Imaging;
using Microsoft.Win32;
using Sims3;
using Sims3.CSHost;
using Sims3.Pipeline;
using Sims3.Metadata;
using WorldBuilderCS.Localization;

namespace WorldBuilderCS
{
    class WorldBuilderUtils
    {
        #region Private Variables

        /// <summary>
        /// Folder that converted textures are written to. The user edition uses the configured
        /// local work path, which stays null when no config data is loaded. Other editions use a
        /// WorldBuilder subfolder of the app's local asset work path. A null or empty result makes
        /// ConvertImageToDDS return false before writing.
        /// </summary>
        private static string DefaultLocalExportPath
        {
            get
            {
                string destinationFolder = null;
                if (WorldBuilderMainForm.IsUserWorldBuilder)
                {
                    if (WorldBuilderMainForm.Instance.ConfigData != null)
                        destinationFolder = WorldBuilderMainForm.Instance.ConfigData.UserLocalWorkPath;
                }
                else
                {
                    destinationFolder = Path.Combine(App.AssetsLocalWorkPath, "WorldBuilder");
                }

                return destinationFolder;
            }
        }

        #endregion

        #region Thumbnails

        /// <summary>
        /// Loads an image, converts it to 32-bit ARGB, resamples it to fit a thumbSize box, and
        /// copies the pixels into a managed Bitmap that the caller owns. Returns null for an
        /// extension that is not in TextureUtils.Extensions, or when any step throws; errors are
        /// logged.
        /// </summary>
        internal static Bitmap CreateThumbnail(string imageFilePath, uint thumbSize)
        {
            INativeTextureBuffer newTexture = null;
            INativeTextureBuffer confromTexture = null;
            INativeTextureEngine textureEngine = null;
            Bitmap map = null;

            try
            {
                string ext = Path.GetExtension(imageFilePath).ToLower();
                List<string> exts = new List<string>(TextureUtils.Extensions);

                if (!exts.Contains(ext))
                    return map;

                textureEngine = TextureUtils.CreateNativeTextureEngine();
                textureEngine.Init();

                newTexture = null;
                textureEngine.CreateTexture(ref newTexture);
                textureEngine.LoadTexture(imageFilePath, ref newTexture);

                // Forcing A8R8G8B8 makes the serialized pixels match the 4-bytes-per-pixel
                // Format32bppArgb layout used to build the Bitmap below.
                TextureUtils.CoerceTextureFormat(textureEngine, ref newTexture, TextureFormat.Format_A8R8G8B8, false);

                double aspectRatio = (double)newTexture.GetWidth() / newTexture.GetHeight();

                int TEXTURE_THUMBNAIL_WIDTH = (int)thumbSize;
                int TEXTURE_THUMBNAIL_HEIGHT = (int)thumbSize;

                // The longer side keeps thumbSize and the shorter side is scaled, with truncation.
                // For a 512x256 image (ratio 2) and thumbSize 128, the width stays 128 and the
                // height becomes 64. For 256x512 (ratio 0.5), the width becomes 64. A square image
                // keeps both sides.
                if (aspectRatio < 1)
                    TEXTURE_THUMBNAIL_WIDTH = (int)(TEXTURE_THUMBNAIL_WIDTH * aspectRatio);
                else if (aspectRatio > 1)
                    TEXTURE_THUMBNAIL_HEIGHT = (int)(TEXTURE_THUMBNAIL_HEIGHT / aspectRatio);

                confromTexture = null;
                textureEngine.CreateTexture(ref confromTexture);

                // This exception is caught below, so the method logs it and returns null.
                if (!confromTexture.Init((uint)TEXTURE_THUMBNAIL_WIDTH, (uint)TEXTURE_THUMBNAIL_HEIGHT, 1, 1, false, TextureFormat.Format_A8R8G8B8))
                    throw new IOException("Something's gone horribly wrong making thumbnails");

                // Resamples the whole source texture into the full thumbnail area with a triangle
                // filter.
                textureEngine.StretchSubImage(
                    confromTexture,
                    0, 0,
                    0, 0,
                    0, TEXTURE_THUMBNAIL_WIDTH, TEXTURE_THUMBNAIL_HEIGHT,
                    newTexture,
                    0, 0, 0, 0,
                    0, (int)newTexture.GetWidth(), (int)newTexture.GetHeight(),
                    ResamplingFilter.FILTER_TRIANGLE,
                    0.1f
                );

                byte[] data = new byte[0];
                textureEngine.SerializeTexture(confromTexture, ref data);
                unsafe
                {
                    // Pins the serialized buffer and reads pixels from byte offset 128, with a
                    // stride of width * 4 to match A8R8G8B8.
                    fixed (byte* dataPtr = &data[128])
                    {
                        // the bitmap over the pinned data is copied, so the one returned owns its pixels
                        using (Bitmap pinnedMap = new Bitmap((int)confromTexture.GetWidth(), (int)confromTexture.GetHeight(), (int)confromTexture.GetWidth() * 4, System.Drawing.Imaging.PixelFormat.Format32bppArgb, new IntPtr(dataPtr)))
                        {
                            map = new Bitmap(pinnedMap);
                        }
                        // A non-square result is stretched onto a new thumbSize square canvas,
                        // which replaces it. A square result is returned at its own size.
                        if (map.Height != map.Width)
                        {
                            Bitmap destImage = new Bitmap((int)thumbSize, (int)thumbSize);
                            Graphics gr = Graphics.FromImage(destImage);
                            if (gr != null)
                            {
                                gr.DrawImage(map, 0, 0, thumbSize, thumbSize);
                                gr.Dispose();
                                map.Dispose();
                                map = destImage;
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Log.gError(Strings.kError_CreateThumbnail, exc.Message);
            }
            finally
            {
                // Buffers are shut down before the engine that created them. This also runs after
                // a failure partway through, so only the objects that were created are released.
                if (confromTexture != null)
                    confromTexture.Shutdown();
                if (newTexture != null)
                    newTexture.Shutdown();
                if (textureEngine != null)
                    textureEngine.Shutdown();
            }
            return map;
        }

        #endregion

        #region Texture Conversion to DDS

        /// <summary>
        /// Convenience overload that discards the resource key.
        /// </summary>
        internal static bool ConvertImageToDDS(string imageFilePath)
        {
            ResourceKey textureKey = ResourceKey.Zero;
            return ConvertImageToDDS(imageFilePath, out textureKey);
        }

        /// <summary>
        /// Converts an image to DDS data, writes it to the local export folder, and registers it in
        /// TextureDatabase under textureKey. Returns false, without throwing, for an empty or
        /// missing path, settings errors, no export folder, or any exception. textureKey starts as
        /// Zero and may already hold the computed key when a later step fails.
        /// </summary>
        internal static bool ConvertImageToDDS(string imageFilePath, out ResourceKey textureKey)
        {
            textureKey = ResourceKey.Zero;

            if (string.IsNullOrEmpty(imageFilePath)) return false;
            if (!File.Exists(imageFilePath)) return false;

            string errorDetails = null;
            // Any error text from the settings loader counts as failure, even if a setting object
            // came back.
            TextureSetting textureSetting = TextureSetting.LoadSettingsForFile(imageFilePath, true, ref errorDetails);
            if (errorDetails != null) return false;

            StageConvertTextures stageConvertTextures;
            INativeTextureEngine textureEngine = null;

            try
            {
                stageConvertTextures = new StageConvertTextures(true, false, "");

                stageConvertTextures.Logger = new LogRedirector(Strings.kTerrainBrushForm_Name);

                textureEngine = TextureUtils.CreateNativeTextureEngine();
                textureEngine.Init();
                // The engine must be initialized before the stage gets it, because both branches
                // below use it.
                stageConvertTextures.TextureEngine = textureEngine;
                stageConvertTextures.ImagePath = imageFilePath;

                byte[] textureData = null;
                // A path containing ".dds" (case-sensitive) is loaded and re-serialized as-is
                // instead of being converted with the file's texture settings.
                if (imageFilePath != null && imageFilePath.Contains(".dds"))
                {
                    INativeTextureBuffer textureBuffer = null;
                    try
                    {
                        stageConvertTextures.TextureEngine.LoadTexture(imageFilePath, ref textureBuffer);
                        stageConvertTextures.TextureEngine.SerializeTexture(textureBuffer, ref textureData);
                    }
                    finally
                    {
                        if (textureBuffer != null)
                            textureBuffer.Shutdown();
                    }
                }
                else
                {
                    textureData = stageConvertTextures.ConvertImageToDDS(imageFilePath, textureSetting);
                }

                // Fills textureKey by ref; the same key is used for the database entry below.
                string outputFilename = GetTextureOutputFilename(imageFilePath, ref textureKey);
                string destinationFolder = DefaultLocalExportPath;
                // Returning here still runs the finally block, so the engine is shut down.
                if (string.IsNullOrEmpty(destinationFolder)) return false;
                string exportedTexturePath = Path.Combine(destinationFolder, outputFilename);

                if (!Directory.Exists(destinationFolder))
                    Directory.CreateDirectory(destinationFolder);

                // FileMode.Create overwrites an existing file of the same name.
                FileStream fs = new FileStream(exportedTexturePath, FileMode.Create);
                fs.Write(textureData, 0, textureData.GetLength(0));
                fs.Close();

                string textureName = Path.GetFileNameWithoutExtension(imageFilePath);
                TextureDatabase.Instance.Add(textureKey, textureName, textureData, textureData.GetLength(0));
            }
            catch (Exception exc)
            {
                // The user edition shows a generic dialog, while other editions log the exception
                // message.
                if (WorldBuilderMainForm.IsUserWorldBuilder)
                {
                    MessageBox.Show(Strings.kError_InvalidInputTexture, Strings.kAppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    Log.gError(Strings.kTerrainBrushForm_Name, exc.Message);
                }

                return false;
            }
            finally
            {
                if (textureEngine != null)
                    textureEngine.Shutdown();
            }

            return true;
        }

        /// <summary>
        /// Copies sourceImage into targetImage with alpha flattened. Fully transparent pixels
        /// become alphaColorReplace, and every other pixel keeps its RGB and is made opaque, so
        /// (128,10,20,30) becomes (255,10,20,30). Returns false, leaving the target untouched, when
        /// either bitmap is null or the sizes differ.
        /// </summary>
        internal static bool ReplaceAlpha(Bitmap sourceImage, Bitmap targetImage, Color alphaColorReplace)
        {
            if ((sourceImage == null) || (targetImage == null))
                return false;

            int width = sourceImage.Width;
            int height = sourceImage.Height;

            if ((width != targetImage.Width) || (height != targetImage.Height))
                return false;

            for (int row = 0; row < height; row++)
            {
                for (int column = 0; column < width; column++)
                {
                    Color originalColor = sourceImage.GetPixel(column, row);
                    if (originalColor.A == 0)
                        targetImage.SetPixel(column, row, alphaColorReplace);
                    else
                        targetImage.SetPixel(column, row, Color.FromArgb(255, originalColor.R, originalColor.G, originalColor.B));
                }
            }
            return true;
        }

        #endregion

        #region File utils

        /// <summary>
        /// Derives the output file name and the resource key from the image's base name. Each call
        /// passes a fresh empty KeyNameMap and no in-game ad cell type.
        /// </summary>
        public static string GetTextureOutputFilename(string imageFilePath, ref ResourceKey textureKey)
        {
            KeyNameMap keyNameMap = new KeyNameMap();
            string filename = Path.GetFileNameWithoutExtension(imageFilePath);

            // The cell-type value passed depends only on whether this is the user edition.
            uint bNet_ad_cell_type = WorldBuilderMainForm.IsUserWorldBuilder ? 0x02000000u : 0u;
            InGameAdCellType inGameAdCellType = InGameAdCellType.NONE;

            return StageConvertTextures.GetOutputFilename(filename, false, keyNameMap, bNet_ad_cell_type, inGameAdCellType, ref textureKey);
        }
        #endregion

        #region Object Functions

        /// <summary>
        /// Deletes a game object as an undo command. For a road or bridge object, it also deletes
        /// the matching road spline as a second command; the spline is looked up before the object
        /// delete is submitted. A null gameObject returns false and submits nothing.
        /// </summary>
        internal static bool DeleteGameObject(WorldHost.RCSGameObject gameObject, bool bGroupWithPreviousCommand)
        {
            bool bSuccess = false;

            if (gameObject != null)
            {
                WorldBuilderMainForm worldBuilderMainForm = WorldBuilderMainForm.Instance;
                RoadSpline road = null;

                GameObject gameObjectWrapper = gameObject.GameObject;
                if (gameObjectWrapper != null)
                {
                    if (gameObjectWrapper.HasCatalogProductTypeFlag(CatalogProductObject.eTypeFlag.RoadAndBridge))
                    {
                        World world = worldBuilderMainForm.GetCurrentWorld();
                        if (world != null)
                        {
                            WorldTerrain terrain = world.GetTerrain();
                            if (terrain != null)
                            {
                                road = terrain.GetRoadBridgeSpline(gameObject.ObjectId);
                            }
                        }
                    }
                }

                bSuccess = worldBuilderMainForm.SubmitUndoCommand(new CmdDeleteGameObject(gameObject, bGroupWithPreviousCommand));
                if (road != null)
                {
                    List<RoadObject> selection = new List<RoadObject>();
                    selection.Add(road);

                    // The &= keeps an earlier failure: if the object delete failed, the result
                    // stays false even when the road delete succeeds.
                    bSuccess &= worldBuilderMainForm.SubmitUndoCommand(new CmdDeleteRoadObjects(true, selection.ToArray()));
                }
            }

            return bSuccess;
        }
        #endregion

        #region Memory-Dumping Functions

        /// <summary>
        /// Returns the first unused numbered dump path in the user data folder. If (0) and (1)
        /// exist, it returns caw_memory_dump(2).csv. Returns null when no user data path is
        /// available. It only picks a name and creates no file.
        /// </summary>
        internal static string GetMemoryDumpFileName()
        {
            string userDataPath = ResourceMgr.GetUserDataPath();
            if (userDataPath == null)
                return null;

            int i = 0;
            string filePath;
            do
            {
                string fileName = string.Format("caw_memory_dump({0}).csv", i++);
                filePath = Path.Combine(userDataPath, fileName);
            }
            while (File.Exists(filePath));

            return filePath;
        }
        #endregion

        #region Localization Functions

        /// <summary>
        /// Looks up keyPrefix + keyBody for the current UI culture; prefix "P_" with body "Large"
        /// looks up "P_Large". Returns keyBody when the resource manager is null or the entry is
        /// missing or empty.
        /// </summary>
        internal static string GetLocalizedString(string keyPrefix, string keyBody)
        {
            CultureInfo ui = Thread.CurrentThread.CurrentUICulture;
            ResourceManager resEN = Strings.ResourceManager;

            if (resEN == null) return keyBody;

            string str = keyPrefix + keyBody;
            string res = resEN.GetString(str, ui);
            if (!string.IsNullOrEmpty(res))
                return res;

            // if it was never found, return the description as the lookup was based upon the english description.
            return keyBody;
        }

        /// <summary>
        /// Returns one label per enum value, in the order that Enum.GetValues gives, which is
        /// sorted by underlying value. Members that share a value each get an entry, but
        /// Enum.GetName returns a single name for that value, so those entries share one label.
        /// </summary>
        internal static string[] GetLocalizedEnumValues(Type enumType, string keyPrefix)
        {
            List<string> strings = new List<string>();

            Array enumValues = Enum.GetValues(enumType);
            int min = enumValues.GetLowerBound(0);
            int max = enumValues.GetUpperBound(0);
            for (int index = min; index <= max; index++)
            {
                string name = Enum.GetName(enumType, enumValues.GetValue(index));
                strings.Add(GetLocalizedString(keyPrefix, name));
            }

            return strings.ToArray();
        }
        #endregion

        #region Region Helpers

        /// <summary>
        /// Reads Locale from a fixed key under HKEY_LOCAL_MACHINE. A missing key leaves
        /// simsRegistry null, so GetValue throws and the catch returns an empty string. A missing
        /// value also converts to an empty string.
        /// </summary>
        internal static string GetLocaleFromRegistry()
        {
            string currentLocale;

            try
            {
                using (RegistryKey simsRegistry = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Sims\The Sims 3 Create a World"))
                    currentLocale = Convert.ToString(simsRegistry.GetValue("Locale")); // Access the registry variable "Locale"
            }
            catch (Exception)
            {
                currentLocale = string.Empty;
            }

            return currentLocale;
        }

        #endregion
    }
}

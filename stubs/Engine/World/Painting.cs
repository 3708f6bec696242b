// Stand-in for the engine's world terrain (Sims3.CSHost.WorldTerrainWrap): the painting layers with
// an opacity 0..255 per terrain vertex (layer 0 is the base, each layer is laid over the ones below), the
// painting mask (a weight on layer painting while it is shown and painted), the routable surface map, their
// paint undo, and their import and export as grey images.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using Sims3.SimIFace;

namespace Sims3.CSHost
{
    public partial class WorldTerrainWrap
    {
        internal const int kMaskMap = -1;
        internal const int kRoutableMap = -2;

        private class PaintLayer
        {
            public ResourceKey mKey;
            public string mPath;
            public uint mType;
            public string mName;
            public byte[] mOpacity;
        }

        // One undoable paint stroke: the maps it may change (layer indices, kMaskMap, kRoutableMap),
        // packed before and after.
        private class PaintEdit
        {
            public int[] mMaps;
            public byte[][] mBefore;
            public byte[][] mAfter;
        }

        private List<PaintLayer> mLayers = new List<PaintLayer>();
        internal byte[] mMask = new byte[0];
        internal byte[] mRoutable = new byte[0];
        private bool mMaskShown;
        private PaintEdit mPendingPaint;
        private List<PaintEdit> mPaintUndo = new List<PaintEdit>();
        private List<PaintEdit> mPaintRedo = new List<PaintEdit>();

        private void InitPainting()
        {
            mLayers.Clear();
            mMask = new byte[mHeights.Length];
            mRoutable = new byte[mHeights.Length];
            mMaskShown = false;
            mPendingPaint = null;
            mPaintUndo.Clear();
            mPaintRedo.Clear();
        }

        private byte[] Map(int map)
        {
            if (map == kMaskMap)
            {
                return mMask;
            }
            if (map == kRoutableMap)
            {
                return mRoutable;
            }
            return map >= 0 && map < mLayers.Count ? mLayers[map].mOpacity : null;
        }

        public byte AddPaintingLayer(ResourceKey key, string path, uint terrainType, string name)
        {
            InsertPaintingLayer((byte)System.Math.Min(mLayers.Count, 255), key, path, terrainType, name);
            return (byte)(mLayers.Count - 1);
        }

        // A new layer is transparent, except the first, the base, which covers the whole terrain.
        public void InsertPaintingLayer(byte index, ResourceKey key, string path, uint terrainType, string name)
        {
            PaintLayer layer = new PaintLayer();
            layer.mOpacity = new byte[mHeights.Length];
            if (mLayers.Count == 0)
            {
                Fill(layer.mOpacity, 255);
            }
            mLayers.Insert(System.Math.Min(index, mLayers.Count), layer);
            UpdatePaintingLayer(index, key, path, terrainType, name);
        }

        public void RemovePaintingLayer(byte index)
        {
            if (index > 0 && index < mLayers.Count)
            {
                mLayers.RemoveAt(index);
            }
        }

        public void UpdatePaintingLayer(byte index, ResourceKey key, string path, uint terrainType, string name)
        {
            if (index < mLayers.Count)
            {
                PaintLayer layer = mLayers[index];
                layer.mKey = key;
                layer.mPath = path;
                layer.mType = terrainType;
                layer.mName = name ?? string.Empty;
            }
        }

        public uint GetPaintingLayersCount()
        {
            return (uint)mLayers.Count;
        }

        public string GetPaintingLayerTextureFilePath(byte index)
        {
            return index < mLayers.Count ? mLayers[index].mPath : null;
        }

        public TerrainTypes GetLayerTerrainType(byte index)
        {
            return index < mLayers.Count ? (TerrainTypes)mLayers[index].mType : TerrainTypes.Default;
        }

        public string GetLayerName(byte index)
        {
            return index < mLayers.Count ? mLayers[index].mName : string.Empty;
        }

        internal byte[] GetLayerOpacity(int index)
        {
            return Map(index);
        }

        private static void Fill(byte[] map, byte value)
        {
            for (int k = 0; k < map.Length; k++)
            {
                map[k] = value;
            }
        }

        private static byte Lerp(byte from, float to, float t)
        {
            return (byte)System.Math.Round(from + (to - from) * t);
        }

        // Painting a layer raises it towards opaque and the layers over it towards transparent; in the
        // individual mode only the layer moves, towards mColor. While the mask shows, it weighs the dab once
        // something is painted on it.
        internal bool PaintLayerDab(ref TerrainPaintBrushParams brush, uint paintModes)
        {
            if (brush.mLayerId >= mLayers.Count)
            {
                return false;
            }
            int layerId = brush.mLayerId;
            float strength = System.Math.Min(brush.mOpacity, 100u) / 100.0f;
            float color = System.Math.Min(brush.mColor, 255u);
            bool individual = (paintModes & TerrainPaintBrushParams.kPaintModeIndividual) != 0;
            bool masked = mMaskShown && Array.Exists(mMask, delegate(byte m) { return m != 0; });
            ForEachVertex(brush.mCurPt.x, brush.mCurPt.y, brush.mSize * 0.5f, brush.mShape, brush.mFallOff, delegate(int k, float w)
            {
                float t = strength * w * (masked ? mMask[k] / 255.0f : 1.0f);
                byte[] layer = mLayers[layerId].mOpacity;
                if (individual)
                {
                    layer[k] = Lerp(layer[k], color, t);
                    return;
                }
                layer[k] = Lerp(layer[k], 255.0f, t);
                for (int above = layerId + 1; above < mLayers.Count; above++)
                {
                    mLayers[above].mOpacity[k] = Lerp(mLayers[above].mOpacity[k], 0.0f, t);
                }
            });
            return true;
        }

        internal void PaintMaskDab(ref TerrainPaintBrushParams brush)
        {
            float strength = System.Math.Min(brush.mOpacity, 100u) / 100.0f;
            float color = System.Math.Min(brush.mColor, 255u);
            ForEachVertex(brush.mCurPt.x, brush.mCurPt.y, brush.mSize * 0.5f, brush.mShape, brush.mFallOff, delegate(int k, float w)
            {
                mMask[k] = Lerp(mMask[k], color, strength * w);
            });
        }

        // The routable surface takes the brush's surface type where the brush weighs at least half.
        internal void PaintRoutableDab(ref TerrainPaintBrushParams brush)
        {
            byte type = (byte)System.Math.Min(brush.mColor, 255u);
            ForEachVertex(brush.mCurPt.x, brush.mCurPt.y, brush.mSize * 0.5f, brush.mShape, brush.mFallOff, delegate(int k, float w)
            {
                if (w >= 0.5f)
                {
                    mRoutable[k] = type;
                }
            });
        }

        // Starts a paint undo step over the layers from lowestLayer up (or the mask, or the routable map).
        internal void StartPaint(int lowestMap, bool allLayersAbove)
        {
            List<int> maps = new List<int>();
            maps.Add(lowestMap);
            for (int l = lowestMap + 1; allLayersAbove && l < mLayers.Count; l++)
            {
                maps.Add(l);
            }
            mPendingPaint = new PaintEdit();
            mPendingPaint.mMaps = maps.ToArray();
            mPendingPaint.mBefore = PackMaps(mPendingPaint.mMaps);
        }

        internal void FinishPaint()
        {
            if (mPendingPaint != null)
            {
                mPendingPaint.mAfter = PackMaps(mPendingPaint.mMaps);
                mPaintUndo.Add(mPendingPaint);
                mPaintRedo.Clear();
                TrimUndo(mPaintUndo);
                mPendingPaint = null;
            }
        }

        private byte[][] PackMaps(int[] maps)
        {
            byte[][] packed = new byte[maps.Length][];
            for (int i = 0; i < maps.Length; i++)
            {
                byte[] map = Map(maps[i]);
                packed[i] = map != null ? Pack(map) : null;
            }
            return packed;
        }

        // Puts back the maps of a step by index, so a step also restores a layer deleted and inserted again.
        private void RestoreMaps(int[] maps, byte[][] packed)
        {
            for (int i = 0; i < maps.Length; i++)
            {
                byte[] map = Map(maps[i]);
                if (map != null && packed[i] != null)
                {
                    Buffer.BlockCopy(Unpack(packed[i], map.Length), 0, map, 0, map.Length);
                }
            }
        }

        internal void UndoPaint()
        {
            if (mPaintUndo.Count > 0)
            {
                PaintEdit edit = mPaintUndo[mPaintUndo.Count - 1];
                mPaintUndo.RemoveAt(mPaintUndo.Count - 1);
                RestoreMaps(edit.mMaps, edit.mBefore);
                mPaintRedo.Add(edit);
            }
        }

        internal void RedoPaint()
        {
            if (mPaintRedo.Count > 0)
            {
                PaintEdit edit = mPaintRedo[mPaintRedo.Count - 1];
                mPaintRedo.RemoveAt(mPaintRedo.Count - 1);
                RestoreMaps(edit.mMaps, edit.mAfter);
                mPaintUndo.Add(edit);
            }
        }

        // Hiding the mask (neither shown nor its alpha) clears it.
        public void ShowPaintingMask(bool show, bool showAlpha)
        {
            mMaskShown = show || showAlpha;
            if (!mMaskShown)
            {
                Array.Clear(mMask, 0, mMask.Length);
            }
        }

        internal void InvertMask()
        {
            for (int k = 0; k < mMask.Length; k++)
            {
                mMask[k] = (byte)(255 - mMask[k]);
            }
        }

        public void ClearToBaseLayer()
        {
            Array.Clear(mMask, 0, mMask.Length);
            for (int l = 0; l < mLayers.Count; l++)
            {
                Fill(mLayers[l].mOpacity, l == 0 ? (byte)255 : (byte)0);
            }
        }

        // The mask becomes the terrain's concavity: 255 in the most hollow spot, 0 where it is flat or convex.
        public void BuildPaintingMaskFromConcavityMap()
        {
            float[] hollow = new float[mHeights.Length];
            float most = 0.0f;
            for (int k = 0; k < mHeights.Length; k++)
            {
                hollow[k] = System.Math.Max(0.0f, Average(k) - mHeights[k]);
                most = System.Math.Max(most, hollow[k]);
            }
            for (int k = 0; k < mHeights.Length; k++)
            {
                mMask[k] = most > 0.0f ? (byte)System.Math.Round(255.0f * hollow[k] / most) : (byte)0;
            }
        }

        // Copies a painting layer into the editor's routable (0) or mask (1) layer, and back.
        public bool WorldToWorldBuilderLayer(byte worldLayer, byte editorLayer)
        {
            return CopyMap(Map(worldLayer), EditorMap(editorLayer));
        }

        public bool WorldBuilderToWorldLayer(byte editorLayer, byte worldLayer)
        {
            return CopyMap(EditorMap(editorLayer), Map(worldLayer));
        }

        private byte[] EditorMap(byte editorLayer)
        {
            return editorLayer == 0 ? mRoutable : editorLayer == 1 ? mMask : null;
        }

        private static bool CopyMap(byte[] from, byte[] to)
        {
            if (from == null || to == null || from.Length != to.Length)
            {
                return false;
            }
            Buffer.BlockCopy(from, 0, to, 0, from.Length);
            return true;
        }

        internal bool ImportMap(int map, string path)
        {
            byte[] target = Map(map);
            int width = mSizeX, height = mSizeZ;
            byte[] grey = target != null && IsValid ? ReadGreyImage(path, ref width, ref height) : null;
            return grey != null && CopyMap(grey, target);
        }

        internal bool ExportMap(int map, string path)
        {
            byte[] source = Map(map);
            return source != null && IsValid && WriteGreyImage(path, source, mSizeX, mSizeZ);
        }

        // Reads an image as grey levels (the mean of red, green and blue), one per pixel, row by row.
        // Width and height 0 take the image's size; otherwise the image is resampled to them (nearest pixel).
        internal static byte[] ReadGreyImage(string path, ref int width, ref int height)
        {
            try
            {
                using (Bitmap image = new Bitmap(path))
                {
                    if (width <= 0 || height <= 0)
                    {
                        width = image.Width;
                        height = image.Height;
                    }
                    BitmapData data = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                    byte[] pixels = new byte[data.Stride * image.Height];
                    Marshal.Copy(data.Scan0, pixels, 0, pixels.Length);
                    image.UnlockBits(data);
                    byte[] grey = new byte[width * height];
                    for (int y = 0; y < height; y++)
                    {
                        int row = (int)((long)y * image.Height / height) * data.Stride;
                        for (int x = 0; x < width; x++)
                        {
                            int p = row + (int)((long)x * image.Width / width) * 4;
                            grey[y * width + x] = (byte)((pixels[p] + pixels[p + 1] + pixels[p + 2] + 1) / 3);
                        }
                    }
                    return grey;
                }
            }
            catch (Exception e)
            {
                Log.gWarn("World", "Cannot read image {0}: {1}", path, e.Message);
                return null;
            }
        }

        // Writes grey levels as a 24-bit image in the format the file extension names (PNG by default).
        internal static bool WriteGreyImage(string path, byte[] grey, int width, int height)
        {
            try
            {
                using (Bitmap image = new Bitmap(width, height, PixelFormat.Format24bppRgb))
                {
                    BitmapData data = image.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
                    byte[] pixels = new byte[data.Stride * height];
                    for (int y = 0; y < height; y++)
                    {
                        for (int x = 0; x < width; x++)
                        {
                            int p = y * data.Stride + x * 3;
                            pixels[p] = pixels[p + 1] = pixels[p + 2] = grey[y * width + x];
                        }
                    }
                    Marshal.Copy(pixels, 0, data.Scan0, pixels.Length);
                    image.UnlockBits(data);
                    image.Save(path, FormatOf(path));
                }
                return true;
            }
            catch (Exception e)
            {
                Log.gWarn("World", "Cannot write image {0}: {1}", path, e.Message);
                return false;
            }
        }

        private static ImageFormat FormatOf(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".bmp":
                    return ImageFormat.Bmp;
                case ".jpg":
                case ".jpeg":
                    return ImageFormat.Jpeg;
                case ".tif":
                case ".tiff":
                    return ImageFormat.Tiff;
                default:
                    return ImageFormat.Png;
            }
        }

        private void WritePainting(BinaryWriter w)
        {
            w.Write(mLayers.Count);
            foreach (PaintLayer layer in mLayers)
            {
                w.Write(layer.mKey.mType);
                w.Write(layer.mKey.mGroup);
                w.Write(layer.mKey.mInstance);
                w.Write(layer.mPath ?? string.Empty);
                w.Write(layer.mType);
                w.Write(layer.mName);
                WriteBlock(w, layer.mOpacity);
            }
            WriteBlock(w, mMask);
            WriteBlock(w, mRoutable);
        }

        private void ReadPainting(BinaryReader r)
        {
            int count = r.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                ResourceKey key = new ResourceKey(r.ReadUInt32(), r.ReadUInt32(), r.ReadUInt64());
                string path = r.ReadString();
                AddPaintingLayer(key, path, r.ReadUInt32(), r.ReadString());
                mLayers[i].mOpacity = ReadBlock(r, mHeights.Length);
            }
            mMask = ReadBlock(r, mHeights.Length);
            mRoutable = ReadBlock(r, mHeights.Length);
        }
    }
}

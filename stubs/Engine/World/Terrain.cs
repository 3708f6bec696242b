// Stand-in for the engine's world terrain (Sims3.CSHost.WorldTerrainWrap): the heightfield, its
// sculpt brushes and height undo, ray hits and the terrain LOD parameters. Painting is in Painting.cs,
// roads in Roads.cs. Vertex (i, j) stands at world (i * grid, height, j * grid).
using System;
using System.Collections.Generic;
using System.IO;
using Sims3.Math;

namespace Sims3.CSHost
{
    public partial class WorldTerrainWrap
    {
        private enum Sculpt
        {
            kRaise,
            kLower,
            kSmooth,
            kFlatten
        }

        // The sculpt brushes (their names are the keys of kTerrainBrushName_*), what they do and how fast.
        private static readonly string[] kBrushNames = { "Cliff", "Flatten", "HillExtreme", "HillFaint", "Level",
            "LowerExtreme", "Mountain", "Smoothen", "SmoothenExtreme", "ValleyExtreme", "ValleyShallow" };
        private static readonly Sculpt[] kBrushSculpts = { Sculpt.kRaise, Sculpt.kFlatten, Sculpt.kRaise, Sculpt.kRaise,
            Sculpt.kFlatten, Sculpt.kLower, Sculpt.kRaise, Sculpt.kSmooth, Sculpt.kSmooth, Sculpt.kLower, Sculpt.kLower };
        private static readonly float[] kBrushRates = { 4.0f, 0.5f, 2.0f, 0.25f, 1.0f, 2.0f, 1.0f, 0.5f, 1.0f, 1.0f, 0.25f };

        // One undoable height change: the rectangle of vertices that changed, before and after.
        private class HeightEdit
        {
            public int mLeft;
            public int mTop;
            public int mWidth;
            public int mHeight;
            public float[] mBefore;
            public float[] mAfter;
        }

        internal WorldWrap mWorld;
        internal int mSizeX;
        internal int mSizeZ;
        internal float mGridScale = 1.0f;
        internal float mHeightScale = 1.0f;
        internal float[] mHeights = new float[0];
        private float mMinHeight;
        private float mMaxHeight;
        private bool mBoundsDirty = true;

        private float[] mHeightBackup;
        private List<HeightEdit> mHeightUndo = new List<HeightEdit>();
        private List<HeightEdit> mHeightRedo = new List<HeightEdit>();
        private int mUndoLimit = 10;
        private TerrainBuilderParams[] mLodParams = new TerrainBuilderParams[2];

        internal WorldTerrainWrap(WorldWrap world)
        {
            mWorld = world;
        }

        internal bool IsValid
        {
            get { return mSizeX > 1 && mSizeZ > 1; }
        }

        // Makes a flat terrain of sizeX by sizeZ vertices with the base painting layer only.
        internal void Init(int sizeX, int sizeZ, float gridScale, float heightScale)
        {
            mSizeX = sizeX;
            mSizeZ = sizeZ;
            mGridScale = gridScale > 0.0f ? gridScale : 1.0f;
            mHeightScale = heightScale > 0.0f ? heightScale : 1.0f;
            mHeights = new float[sizeX * sizeZ];
            mBoundsDirty = true;
            mHeightUndo.Clear();
            mHeightRedo.Clear();
            mHeightBackup = null;
            for (int i = 0; i < 2; i++)
            {
                mLodParams[i] = new TerrainBuilderParams();
                mLodParams[i].mMaxChunkVertices = 4096;
                mLodParams[i].mTotalVertices = (uint)(mHeights.Length >> (4 * i));
            }
            InitPainting();
            InitRoads();
        }

        internal float MaxX
        {
            get { return (mSizeX - 1) * mGridScale; }
        }

        internal float MaxZ
        {
            get { return (mSizeZ - 1) * mGridScale; }
        }

        // Bilinear height at world (x, z); NaN off the terrain.
        internal float GetHeight(float x, float z)
        {
            float fx = x / mGridScale;
            float fz = z / mGridScale;
            if (!IsValid || !(fx >= 0.0f && fz >= 0.0f && fx <= mSizeX - 1 && fz <= mSizeZ - 1))
            {
                return float.NaN;
            }
            int i = System.Math.Min((int)fx, mSizeX - 2);
            int j = System.Math.Min((int)fz, mSizeZ - 2);
            float u = fx - i;
            float v = fz - j;
            int k = j * mSizeX + i;
            float top = mHeights[k] + (mHeights[k + 1] - mHeights[k]) * u;
            float bottom = mHeights[k + mSizeX] + (mHeights[k + mSizeX + 1] - mHeights[k + mSizeX]) * u;
            return top + (bottom - top) * v;
        }

        internal Vector3 GetNormal(float x, float z)
        {
            if (!IsValid)
            {
                return new Vector3(0.0f, 1.0f, 0.0f);
            }
            float g = mGridScale;
            float cx = System.Math.Max(g, System.Math.Min(x, MaxX - g));
            float cz = System.Math.Max(g, System.Math.Min(z, MaxZ - g));
            Vector3 n = new Vector3(GetHeight(cx - g, cz) - GetHeight(cx + g, cz), 2.0f * g,
                                    GetHeight(cx, cz - g) - GetHeight(cx, cz + g));
            n.Normalize();
            return n;
        }

        // The vertex nearest world (x, z), if it is on the terrain.
        internal bool ToVertex(float x, float z, out int i, out int j)
        {
            i = (int)System.Math.Round(x / mGridScale);
            j = (int)System.Math.Round(z / mGridScale);
            return IsValid && i >= 0 && j >= 0 && i < mSizeX && j < mSizeZ;
        }

        internal void SetVertexHeight(int i, int j, float height)
        {
            mHeights[j * mSizeX + i] = height;
            mBoundsDirty = true;
        }

        internal void HeightsChanged()
        {
            mBoundsDirty = true;
        }

        // Weight 0..1 of a brush at offset (dx, dz) from its centre: 1 inside, fading to 0 over the fall-off.
        internal static float BrushWeight(float dx, float dz, float radius, uint shape, uint fallOff)
        {
            if (radius <= 0.0f)
            {
                return 0.0f;
            }
            float d = shape == 1 ? System.Math.Max(System.Math.Abs(dx), System.Math.Abs(dz)) : (float)System.Math.Sqrt(dx * dx + dz * dz);
            d /= radius;
            float inner = 1.0f - System.Math.Min(fallOff, 100u) / 100.0f;
            if (d >= 1.0f)
            {
                return 0.0f;
            }
            return d <= inner ? 1.0f : (1.0f - d) / (1.0f - inner);
        }

        // Calls action(vertex index, weight) for every vertex the brush touches.
        internal void ForEachVertex(float cx, float cz, float radius, uint shape, uint fallOff, Action<int, float> action)
        {
            if (!IsValid)
            {
                return;
            }
            int i0 = System.Math.Max(0, (int)System.Math.Floor((cx - radius) / mGridScale));
            int i1 = System.Math.Min(mSizeX - 1, (int)System.Math.Ceiling((cx + radius) / mGridScale));
            int j0 = System.Math.Max(0, (int)System.Math.Floor((cz - radius) / mGridScale));
            int j1 = System.Math.Min(mSizeZ - 1, (int)System.Math.Ceiling((cz + radius) / mGridScale));
            for (int j = j0; j <= j1; j++)
            {
                for (int i = i0; i <= i1; i++)
                {
                    float w = BrushWeight(i * mGridScale - cx, j * mGridScale - cz, radius, shape, fallOff);
                    if (w > 0.0f)
                    {
                        action(j * mSizeX + i, w);
                    }
                }
            }
        }

        // Mean height of the vertex and its eight neighbours.
        internal float Average(int k)
        {
            int i = k % mSizeX;
            int j = k / mSizeX;
            float sum = 0.0f;
            int count = 0;
            for (int dj = -1; dj <= 1; dj++)
            {
                for (int di = -1; di <= 1; di++)
                {
                    int ni = i + di;
                    int nj = j + dj;
                    if (ni >= 0 && nj >= 0 && ni < mSizeX && nj < mSizeZ)
                    {
                        sum += mHeights[nj * mSizeX + ni];
                        count++;
                    }
                }
            }
            return sum / count;
        }

        public void ApplyBrush(ref HeightMapBrushParameters brush)
        {
            if (brush.mBrushId >= kBrushNames.Length)
            {
                return;
            }
            Sculpt sculpt = kBrushSculpts[brush.mBrushId];
            float rate = kBrushRates[brush.mBrushId];
            float strength = System.Math.Max(0.0f, brush.mStrength);
            float target = brush.mTargetHeight;
            List<KeyValuePair<int, float>> changes = new List<KeyValuePair<int, float>>();
            ForEachVertex(brush.mCenter.x, brush.mCenter.y, brush.mRadius, brush.mShape, brush.mFallOff, delegate(int k, float w)
            {
                float h = mHeights[k];
                float t = System.Math.Min(1.0f, strength * w * rate);
                switch (sculpt)
                {
                    case Sculpt.kRaise:
                        h += strength * w * rate;
                        break;
                    case Sculpt.kLower:
                        h -= strength * w * rate;
                        break;
                    case Sculpt.kSmooth:
                        h += (Average(k) - h) * t;
                        break;
                    default:
                        h += (target - h) * t;
                        break;
                }
                changes.Add(new KeyValuePair<int, float>(k, h));
            });
            foreach (KeyValuePair<int, float> change in changes)
            {
                mHeights[change.Key] = change.Value;
            }
            mBoundsDirty = true;
        }

        public static uint GetBrushCount()
        {
            return (uint)kBrushNames.Length;
        }

        public static uint GetBrushID(uint index)
        {
            return index;
        }

        public static string GetBrushName(uint brushId)
        {
            return brushId < kBrushNames.Length ? kBrushNames[brushId] : null;
        }

        // The sculpt brushes are built in, so the folder is only checked.
        public static void SetTerrainSculptBrushesPath(string path)
        {
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
        }

        // The brushes are built in; there is no brush indicator ini file to re-read.
        public static bool ReadTerrainEditIniIfModified()
        {
            return false;
        }

        public void BackupCurrentHeightData()
        {
            mHeightBackup = (float[])mHeights.Clone();
        }

        // Records the change since BackupCurrentHeightData as one undo step (an empty one if there was none).
        public void BackupUpdatedHeightData()
        {
            HeightEdit edit = new HeightEdit();
            int left = mSizeX, top = mSizeZ, right = -1, bottom = -1;
            if (mHeightBackup != null && mHeightBackup.Length == mHeights.Length)
            {
                for (int k = 0; k < mHeights.Length; k++)
                {
                    if (mHeights[k] != mHeightBackup[k])
                    {
                        int i = k % mSizeX;
                        int j = k / mSizeX;
                        left = System.Math.Min(left, i);
                        right = System.Math.Max(right, i);
                        top = System.Math.Min(top, j);
                        bottom = System.Math.Max(bottom, j);
                    }
                }
            }
            if (right >= 0)
            {
                edit.mLeft = left;
                edit.mTop = top;
                edit.mWidth = right - left + 1;
                edit.mHeight = bottom - top + 1;
                edit.mBefore = CopyRect(mHeightBackup, edit);
                edit.mAfter = CopyRect(mHeights, edit);
            }
            mHeightBackup = null;
            mHeightUndo.Add(edit);
            mHeightRedo.Clear();
            TrimUndo(mHeightUndo);
        }

        private float[] CopyRect(float[] heights, HeightEdit edit)
        {
            float[] rect = new float[edit.mWidth * edit.mHeight];
            for (int j = 0; j < edit.mHeight; j++)
            {
                Array.Copy(heights, (edit.mTop + j) * mSizeX + edit.mLeft, rect, j * edit.mWidth, edit.mWidth);
            }
            return rect;
        }

        private void PasteRect(float[] rect, HeightEdit edit)
        {
            if (rect == null || edit.mLeft + edit.mWidth > mSizeX || edit.mTop + edit.mHeight > mSizeZ)
            {
                return;
            }
            for (int j = 0; j < edit.mHeight; j++)
            {
                Array.Copy(rect, j * edit.mWidth, mHeights, (edit.mTop + j) * mSizeX + edit.mLeft, edit.mWidth);
            }
            mBoundsDirty = true;
        }

        public void UndoHeightData()
        {
            if (mHeightUndo.Count > 0)
            {
                HeightEdit edit = mHeightUndo[mHeightUndo.Count - 1];
                mHeightUndo.RemoveAt(mHeightUndo.Count - 1);
                PasteRect(edit.mBefore, edit);
                mHeightRedo.Add(edit);
            }
        }

        public void RedoHeightData()
        {
            if (mHeightRedo.Count > 0)
            {
                HeightEdit edit = mHeightRedo[mHeightRedo.Count - 1];
                mHeightRedo.RemoveAt(mHeightRedo.Count - 1);
                PasteRect(edit.mAfter, edit);
                mHeightUndo.Add(edit);
            }
        }

        // The limit applies to the height and the paint undo steps; negative means none.
        public void SetUndoStackLimit(int limit)
        {
            mUndoLimit = limit;
            TrimUndo(mHeightUndo);
            TrimUndo(mPaintUndo);
        }

        public void RemoveUndoStackLimit()
        {
            mUndoLimit = -1;
        }

        private void TrimUndo<T>(List<T> steps)
        {
            if (mUndoLimit >= 0 && steps.Count > mUndoLimit)
            {
                steps.RemoveRange(0, steps.Count - mUndoLimit);
            }
        }

        // Distance along the ray (direction of length 1) to the terrain surface, if it hits it.
        internal bool RayHit(Vector3 origin, Vector3 dir, out float distance)
        {
            distance = 0.0f;
            if (!IsValid)
            {
                return false;
            }
            if (mBoundsDirty)
            {
                mMinHeight = float.MaxValue;
                mMaxHeight = float.MinValue;
                foreach (float h in mHeights)
                {
                    mMinHeight = System.Math.Min(mMinHeight, h);
                    mMaxHeight = System.Math.Max(mMaxHeight, h);
                }
                mBoundsDirty = false;
            }
            // Clip the ray to the box around the terrain, then march it and refine the crossing.
            float near = 0.0f, far = float.MaxValue;
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { dir.x, dir.y, dir.z };
            float[] min = { 0.0f, mMinHeight - 0.01f, 0.0f };
            float[] max = { MaxX, mMaxHeight + 0.01f, MaxZ };
            for (int a = 0; a < 3; a++)
            {
                if (System.Math.Abs(d[a]) < 1e-9f)
                {
                    if (o[a] < min[a] || o[a] > max[a])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min[a] - o[a]) / d[a];
                float t2 = (max[a] - o[a]) / d[a];
                near = System.Math.Max(near, System.Math.Min(t1, t2));
                far = System.Math.Min(far, System.Math.Max(t1, t2));
            }
            if (near > far)
            {
                return false;
            }
            float step = mGridScale * 0.5f;
            float prev = near;
            for (float t = near; t <= far + step; t += step)
            {
                float s = System.Math.Min(t, far);
                Vector3 p = origin + dir * s;
                float h = GetHeight(System.Math.Max(0.0f, System.Math.Min(p.x, MaxX)), System.Math.Max(0.0f, System.Math.Min(p.z, MaxZ)));
                if (p.y <= h)
                {
                    float lo = prev, hi = s;
                    for (int n = 0; n < 20; n++)
                    {
                        float mid = (lo + hi) * 0.5f;
                        Vector3 q = origin + dir * mid;
                        if (q.y <= GetHeight(System.Math.Max(0.0f, System.Math.Min(q.x, MaxX)), System.Math.Max(0.0f, System.Math.Min(q.z, MaxZ))))
                        {
                            hi = mid;
                        }
                        else
                        {
                            lo = mid;
                        }
                    }
                    distance = hi;
                    return true;
                }
                prev = s;
            }
            return false;
        }

        // The LOD parameters: SetParams keeps the mTotalVertices most curved vertices and reports the
        // split tolerance that does it and the resulting vertex and triangle counts.
        public bool GetParams(LodTypes lod, ref TerrainBuilderParams builderParams)
        {
            if (!IsValid)
            {
                return false;
            }
            builderParams = mLodParams[(int)lod];
            return true;
        }

        public bool SetParams(LodTypes lod, ref TerrainBuilderParams builderParams)
        {
            if (!IsValid || builderParams.mMaxChunkVertices == 0)
            {
                return false;
            }
            float[] curvature = new float[mHeights.Length];
            for (int k = 0; k < mHeights.Length; k++)
            {
                curvature[k] = System.Math.Abs(Average(k) - mHeights[k]);
            }
            Array.Sort(curvature);
            int keep = (int)System.Math.Min(builderParams.mTotalVertices, (uint)curvature.Length);
            keep = System.Math.Max(keep, 4);
            builderParams.mSplitTolerance = keep < curvature.Length ? curvature[curvature.Length - 1 - keep] : 0.0f;
            builderParams.mNumVertices = (uint)keep;
            int border = System.Math.Min(keep, 2 * (mSizeX + mSizeZ) - 4);
            builderParams.mNumTriangles = (uint)System.Math.Max(0, 2 * keep - 2 - border);
            mLodParams[(int)lod] = builderParams;
            return true;
        }

        public uint LODDistanceFactor { get; set; } = 1;

        // Drawing only: the dirty rectangle under the cursor and the layer blend shaders.
        public void Update(float x, float z)
        {
        }

        public void RebuildDefaultBlends()
        {
        }

        internal void Write(BinaryWriter w)
        {
            w.Write(mSizeX);
            w.Write(mSizeZ);
            w.Write(mGridScale);
            w.Write(mHeightScale);
            byte[] bytes = new byte[mHeights.Length * 4];
            Buffer.BlockCopy(mHeights, 0, bytes, 0, bytes.Length);
            WriteBlock(w, bytes);
            foreach (TerrainBuilderParams p in mLodParams)
            {
                w.Write(p.mMaxChunkVertices);
                w.Write(p.mTotalVertices);
                w.Write(p.mNumVertices);
                w.Write(p.mNumTriangles);
                w.Write(p.mSplitTolerance);
            }
            w.Write(LODDistanceFactor);
            WritePainting(w);
            WriteRoads(w);
        }

        internal void Read(BinaryReader r)
        {
            Init(r.ReadInt32(), r.ReadInt32(), r.ReadSingle(), r.ReadSingle());
            Buffer.BlockCopy(ReadBlock(r, mHeights.Length * 4), 0, mHeights, 0, mHeights.Length * 4);
            for (int i = 0; i < 2; i++)
            {
                mLodParams[i].mMaxChunkVertices = r.ReadUInt32();
                mLodParams[i].mTotalVertices = r.ReadUInt32();
                mLodParams[i].mNumVertices = r.ReadUInt32();
                mLodParams[i].mNumTriangles = r.ReadUInt32();
                mLodParams[i].mSplitTolerance = r.ReadSingle();
            }
            LODDistanceFactor = r.ReadUInt32();
            ReadPainting(r);
            ReadRoads(r);
        }

        // A deflated block of bytes with its packed length in front.
        internal static void WriteBlock(BinaryWriter w, byte[] data)
        {
            byte[] packed = Pack(data);
            w.Write(packed.Length);
            w.Write(packed);
        }

        internal static byte[] ReadBlock(BinaryReader r, int length)
        {
            return Unpack(r.ReadBytes(r.ReadInt32()), length);
        }

        internal static byte[] Pack(byte[] data)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (System.IO.Compression.DeflateStream deflate = new System.IO.Compression.DeflateStream(stream, System.IO.Compression.CompressionMode.Compress))
                {
                    deflate.Write(data, 0, data.Length);
                }
                return stream.ToArray();
            }
        }

        internal static byte[] Unpack(byte[] packed, int length)
        {
            byte[] data = new byte[length];
            using (System.IO.Compression.DeflateStream inflate = new System.IO.Compression.DeflateStream(new MemoryStream(packed), System.IO.Compression.CompressionMode.Decompress))
            {
                int done = 0;
                int n;
                while (done < length && (n = inflate.Read(data, done, length - done)) > 0)
                {
                    done += n;
                }
                if (done != length)
                {
                    throw new InvalidDataException("Short terrain data block");
                }
            }
            return data;
        }
    }
}

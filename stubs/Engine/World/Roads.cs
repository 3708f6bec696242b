// Stand-in for the engine's roads (Sims3.CSHost.RoadObject, RoadSpline, RoadSquare, RoadIntersection,
// Sticker, RoadBridge) and the road part of WorldTerrainWrap: road objects lie on the terrain's (x, z)
// plane with connectable ports, texture atlas entries, a road texture set and a lock; splines are cubic
// Bezier curves through four knots; the terrain creates, picks, grades and keeps them.
using System;
using System.Collections.Generic;
using System.IO;
using Sims3.Math;
using Sims3.CSHost.SlotComponent;

namespace Sims3.CSHost
{
    public class RoadObject
    {
        // The spline and intersection names (and their part names used by the grading tool) are one kind each.
        public enum Type
        {
            kRoadSpline,
            kRoadLine = kRoadSpline,
            kRoadVertex,
            kWaterSpline,
            kRoadIntersection,
            kIntersectionSegment = kRoadIntersection,
            kIntersectionVertex,
            kRoundabout,
            kSticker
        }

        internal WorldTerrainWrap mTerrain;
        internal ushort mTextureSet;
        internal uint[] mAtlasEntries;
        internal bool mLocked;
        private RoadObject[] mConnected;
        private uint[] mConnectedPorts;

        internal RoadObject(WorldTerrainWrap terrain, int ports, uint atlasEntry)
        {
            mTerrain = terrain;
            mTextureSet = terrain.GetRoadTextureIdx();
            mAtlasEntries = new uint[] { atlasEntry };
            mConnected = new RoadObject[ports];
            mConnectedPorts = new uint[ports];
            Visible = true;
        }

        // A hidden object (deleted, or its creation undone) is not picked, listed or saved.
        public bool Visible { get; set; }

        public bool Selected { get; set; }

        public virtual Type GetObjectType()
        {
            return Type.kRoadSpline;
        }

        public uint GetNumPorts()
        {
            return (uint)mConnected.Length;
        }

        public RoadObject GetConnectedObject(uint port)
        {
            return port < mConnected.Length ? mConnected[port] : null;
        }

        public uint GetConnectedPort(uint port)
        {
            return port < mConnected.Length ? mConnectedPorts[port] : 0;
        }

        // Joins the port to the other object's port (both ways), leaving any earlier joins of either.
        public void Connect(uint port, RoadObject other, uint otherPort)
        {
            if (port >= mConnected.Length || other == null || otherPort >= other.mConnected.Length)
            {
                return;
            }
            Disconnect(port);
            other.Disconnect(otherPort);
            mConnected[port] = other;
            mConnectedPorts[port] = otherPort;
            other.mConnected[otherPort] = this;
            other.mConnectedPorts[otherPort] = port;
        }

        public void Disconnect(uint port)
        {
            RoadObject other = GetConnectedObject(port);
            if (other != null)
            {
                uint otherPort = mConnectedPorts[port];
                if (other.mConnected[otherPort] == this)
                {
                    other.mConnected[otherPort] = null;
                }
                mConnected[port] = null;
            }
        }

        public uint[] GetAllAtlasEntries()
        {
            return (uint[])mAtlasEntries.Clone();
        }

        public void SetAllAtlasEntries(uint[] entries)
        {
            if (entries != null)
            {
                for (int i = 0; i < mAtlasEntries.Length && i < entries.Length; i++)
                {
                    mAtlasEntries[i] = entries[i];
                }
            }
        }

        public void SetAllAtlasEntriesSame(uint entry)
        {
            for (int i = 0; i < mAtlasEntries.Length; i++)
            {
                mAtlasEntries[i] = entry;
            }
        }

        // Moves the object over the ground (a locked one stays). The flag is not used by the stand-in.
        public void Translate(Vector2 delta, bool flag)
        {
            if (!mLocked)
            {
                Move(delta);
            }
        }

        internal virtual void Move(Vector2 delta)
        {
        }

        internal virtual Vector2 PortPosition(uint port)
        {
            return new Vector2();
        }

        // The (x, z) box around the object.
        internal virtual void Bounds(out Vector2 min, out Vector2 max)
        {
            min = max = new Vector2();
        }

        // How far p lies outside the road surface (0 on it); along is the fraction of a spline's length.
        internal virtual float Distance(Vector2 p, out float along)
        {
            along = 0.0f;
            return float.MaxValue;
        }

        // The part of the object at p: a spline's section.
        internal virtual int Part(float along)
        {
            return 0;
        }

        internal virtual void Write(BinaryWriter w)
        {
            w.Write(mTextureSet);
            w.Write(mLocked);
            w.Write(mAtlasEntries.Length);
            foreach (uint entry in mAtlasEntries)
            {
                w.Write(entry);
            }
        }

        internal virtual void Read(BinaryReader r)
        {
            mTextureSet = r.ReadUInt16();
            mLocked = r.ReadBoolean();
            mAtlasEntries = new uint[r.ReadInt32()];
            for (int i = 0; i < mAtlasEntries.Length; i++)
            {
                mAtlasEntries[i] = r.ReadUInt32();
            }
        }

        internal static void WriteVector(BinaryWriter w, Vector2 v)
        {
            w.Write(v.x);
            w.Write(v.y);
        }

        internal static Vector2 ReadVector(BinaryReader r)
        {
            return new Vector2(r.ReadSingle(), r.ReadSingle());
        }

        // The distance from p to the segment a-b and the fraction u of the way along it.
        internal static float SegmentDistance(Vector2 p, Vector2 a, Vector2 b, out float u)
        {
            Vector2 ab = b - a;
            float length2 = Vector2.DotProduct(ab, ab);
            u = length2 > 0.0f ? System.Math.Max(0.0f, System.Math.Min(1.0f, Vector2.DotProduct(p - a, ab) / length2)) : 0.0f;
            return (p - (a + u * ab)).Length();
        }
    }

    // A road (or footpath) along a cubic Bezier curve: knot 0 and knot 3 are its ends (ports 0 and 1),
    // knots 1 and 2 shape it. It has one texture atlas entry per section of kSectionLength.
    public class RoadSpline : RoadObject
    {
        internal const float kSectionLength = 8.0f;
        internal const float kStreetWidth = 8.0f;
        internal const float kFootpathWidth = 3.0f;
        private const int kSamplesPerSection = 8;

        private Vector2[] mKnots = new Vector2[4];
        internal bool mFootpath;
        internal bool mDirt;
        internal bool mBridge;

        internal RoadSpline(WorldTerrainWrap terrain, bool footpath, bool dirt, bool bridge)
            : base(terrain, 2, footpath ? terrain.DefaultSidewalkAtlasEntry : terrain.DefaultStreetAtlasEntry)
        {
            mFootpath = footpath;
            mDirt = dirt;
            mBridge = bridge;
        }

        public bool IsFootpath
        {
            get { return mFootpath; }
        }

        public bool IsRoadBridge
        {
            get { return mBridge; }
        }

        internal float HalfWidth
        {
            get { return (mFootpath ? kFootpathWidth : kStreetWidth) / 2.0f; }
        }

        public void GetKnots(ref Vector2 knot0, ref Vector2 knot1, ref Vector2 knot2, ref Vector2 knot3)
        {
            knot0 = mKnots[0];
            knot1 = mKnots[1];
            knot2 = mKnots[2];
            knot3 = mKnots[3];
        }

        public Vector2[] GetKnotArray()
        {
            return (Vector2[])mKnots.Clone();
        }

        public void SetKnots(Vector2 knot0, Vector2 knot1, Vector2 knot2, Vector2 knot3)
        {
            mKnots = new Vector2[] { knot0, knot1, knot2, knot3 };
            int sections = System.Math.Max(1, (int)System.Math.Ceiling(Length() / kSectionLength));
            if (sections != mAtlasEntries.Length)
            {
                uint[] entries = new uint[sections];
                for (int i = 0; i < sections; i++)
                {
                    entries[i] = mAtlasEntries[System.Math.Min(i, mAtlasEntries.Length - 1)];
                }
                mAtlasEntries = entries;
            }
        }

        // Moves the knots by the deltas; false (and nothing moves) if the road is locked or would leave the terrain.
        public bool TranslateKnots(Vector2 delta0, Vector2 delta1, Vector2 delta2, Vector2 delta3, bool flag)
        {
            Vector2[] knots = { mKnots[0] + delta0, mKnots[1] + delta1, mKnots[2] + delta2, mKnots[3] + delta3 };
            if (mLocked)
            {
                return false;
            }
            foreach (Vector2 knot in knots)
            {
                if (float.IsNaN(mTerrain.GetHeight(knot.x, knot.y)))
                {
                    return false;
                }
            }
            SetKnots(knots[0], knots[1], knots[2], knots[3]);
            return true;
        }

        internal override void Move(Vector2 delta)
        {
            SetKnots(mKnots[0] + delta, mKnots[1] + delta, mKnots[2] + delta, mKnots[3] + delta);
        }

        internal Vector2 Point(float t)
        {
            float s = 1.0f - t;
            return (s * s * s) * mKnots[0] + (3.0f * s * s * t) * mKnots[1] + (3.0f * s * t * t) * mKnots[2] + (t * t * t) * mKnots[3];
        }

        internal float Length()
        {
            float length = 0.0f;
            for (int i = 1; i <= 32; i++)
            {
                length += (Point(i / 32.0f) - Point((i - 1) / 32.0f)).Length();
            }
            return length;
        }

        private Vector2[] Samples()
        {
            int count = mAtlasEntries.Length * kSamplesPerSection;
            Vector2[] samples = new Vector2[count + 1];
            for (int i = 0; i <= count; i++)
            {
                samples[i] = Point((float)i / count);
            }
            return samples;
        }

        internal override Vector2 PortPosition(uint port)
        {
            return port == 0 ? mKnots[0] : mKnots[3];
        }

        internal override void Bounds(out Vector2 min, out Vector2 max)
        {
            min = Vector2.Min(Vector2.Min(mKnots[0], mKnots[1]), Vector2.Min(mKnots[2], mKnots[3])) - HalfWidth;
            max = Vector2.Max(Vector2.Max(mKnots[0], mKnots[1]), Vector2.Max(mKnots[2], mKnots[3])) + HalfWidth;
        }

        internal override float Distance(Vector2 p, out float along)
        {
            Vector2[] samples = Samples();
            float best = float.MaxValue;
            along = 0.0f;
            for (int i = 1; i < samples.Length; i++)
            {
                float u;
                float d = SegmentDistance(p, samples[i - 1], samples[i], out u);
                if (d < best)
                {
                    best = d;
                    along = (i - 1 + u) / (samples.Length - 1);
                }
            }
            return System.Math.Max(0.0f, best - HalfWidth);
        }

        internal override int Part(float along)
        {
            return System.Math.Min(mAtlasEntries.Length - 1, (int)(along * mAtlasEntries.Length));
        }

        // Gives the section of the road nearest the (x, z) position the atlas entry.
        public void SetAtlasEntry(Vector2 position, uint atlasEntry)
        {
            float along;
            Distance(position, out along);
            mAtlasEntries[Part(along)] = atlasEntry;
        }

        // Paints the mask along the road: full on it, fading out over half the brush size beyond its sides.
        public void CreateMask(ref TerrainPaintBrushParams brush)
        {
            float opacity = 255.0f * System.Math.Min(brush.mOpacity, 100u) / 100.0f;
            uint fallOff = brush.mFallOff;
            float reach = brush.mSize * 0.5f;
            byte[] mask = mTerrain.mMask;
            mTerrain.ForEachNearRoad(this, reach, delegate(int k, float d, float along)
            {
                float w = d <= 0.0f ? 1.0f : WorldTerrainWrap.BrushWeight(d, 0.0f, reach, 0, fallOff);
                mask[k] = (byte)System.Math.Max(mask[k], System.Math.Round(opacity * w));
            });
        }

        // Levels the road (and, with applyMode 1, the roads joined to it) to the height.
        public void FlattenRoad(float height, float edgeWidth, uint edgeMode, uint applyMode, ref HeightMapUpdateRect rect)
        {
            foreach (RoadSpline road in Roads(applyMode))
            {
                mTerrain.Grade(road, edgeWidth, edgeMode, delegate(Vector2 p, float along) { return height; }, ref rect);
            }
        }

        // Grades the road evenly from the height at one end to the height at the other.
        public void FlattenRoadSlope(float edgeWidth, uint edgeMode, uint applyMode, ref HeightMapUpdateRect rect)
        {
            foreach (RoadSpline road in Roads(applyMode))
            {
                Vector2 a = road.mKnots[0], b = road.mKnots[3];
                float h0 = mTerrain.GetHeight(a.x, a.y), h1 = mTerrain.GetHeight(b.x, b.y);
                mTerrain.Grade(road, edgeWidth, edgeMode, delegate(Vector2 p, float along) { return h0 + (h1 - h0) * along; }, ref rect);
            }
        }

        // Cuts and fills along the road so that no stretch climbs more than gradeLimit percent.
        public void LimitRoadGrade(float edgeWidth, int gradeLimit, ref HeightMapUpdateRect rect)
        {
            Vector2[] samples = Samples();
            float[] heights = new float[samples.Length];
            for (int i = 0; i < samples.Length; i++)
            {
                heights[i] = mTerrain.GetHeight(samples[i].x, samples[i].y);
            }
            float grade = System.Math.Max(0, gradeLimit) / 100.0f;
            for (int pass = 0; pass < 2; pass++)
            {
                for (int n = 1; n < samples.Length; n++)
                {
                    int i = pass == 0 ? n : samples.Length - 1 - n;
                    int j = pass == 0 ? i - 1 : i + 1;
                    float rise = grade * (samples[i] - samples[j]).Length();
                    heights[i] = System.Math.Max(heights[j] - rise, System.Math.Min(heights[j] + rise, heights[i]));
                }
            }
            mTerrain.Grade(this, edgeWidth, 1, delegate(Vector2 p, float along)
            {
                float f = along * (heights.Length - 1);
                int i = System.Math.Min((int)f, heights.Length - 2);
                return heights[i] + (heights[i + 1] - heights[i]) * (f - i);
            }, ref rect);
        }

        // This road, and with applyMode 1 every road joined to it through roads and intersections.
        private List<RoadSpline> Roads(uint applyMode)
        {
            List<RoadSpline> roads = new List<RoadSpline>();
            List<RoadObject> seen = new List<RoadObject>();
            Stack<RoadObject> open = new Stack<RoadObject>();
            open.Push(this);
            while (open.Count > 0)
            {
                RoadObject road = open.Pop();
                if (road == null || !road.Visible || seen.Contains(road))
                {
                    continue;
                }
                seen.Add(road);
                if (road is RoadSpline)
                {
                    roads.Add((RoadSpline)road);
                }
                for (uint port = 0; applyMode == 1 && port < road.GetNumPorts(); port++)
                {
                    open.Push(road.GetConnectedObject(port));
                }
            }
            return roads;
        }

        internal override void Write(BinaryWriter w)
        {
            base.Write(w);
            w.Write(mFootpath);
            w.Write(mDirt);
            w.Write(mBridge);
            foreach (Vector2 knot in mKnots)
            {
                WriteVector(w, knot);
            }
        }

        internal override void Read(BinaryReader r)
        {
            base.Read(r);
            mFootpath = r.ReadBoolean();
            mDirt = r.ReadBoolean();
            mBridge = r.ReadBoolean();
            for (int i = 0; i < 4; i++)
            {
                mKnots[i] = ReadVector(r);
            }
        }
    }

    // A square piece of road with a port in the middle of each side: port i faces the square's x axis
    // turned back by i quarter turns (the same turn as Matrix44.SetRotationY), so that turning the square
    // a quarter turn brings port i + 1 where port i was (RotateRoadTool hands the joins on that way).
    public class RoadSquare : RoadObject
    {
        internal Vector2 mPosition;
        internal float mRotation;
        internal float mSize;

        internal RoadSquare(WorldTerrainWrap terrain, int ports, uint atlasEntry, Vector2 position, float rotation, float size)
            : base(terrain, ports, atlasEntry)
        {
            mPosition = position;
            mRotation = rotation;
            mSize = size;
        }

        public float Rotation
        {
            get { return mRotation; }
            set
            {
                if (!mLocked)
                {
                    mRotation = value;
                }
            }
        }

        public void Rotate(float angle, bool flag)
        {
            Rotation = mRotation + angle;
        }

        public Vector2 GetPortNormal(uint port)
        {
            double a = mRotation - port * System.Math.PI / 2.0;
            return new Vector2((float)System.Math.Cos(a), -(float)System.Math.Sin(a));
        }

        public Vector2 GetPortPosition(uint port)
        {
            return mPosition + (mSize / 2.0f) * GetPortNormal(port);
        }

        internal override Vector2 PortPosition(uint port)
        {
            return GetPortPosition(port);
        }

        internal override void Move(Vector2 delta)
        {
            mPosition = mPosition + delta;
        }

        // p in the square's own axes (its x side along GetPortNormal(0)).
        internal Vector2 Local(Vector2 p)
        {
            Vector2 d = p - mPosition;
            return new Vector2(Vector2.DotProduct(d, GetPortNormal(0)), Vector2.DotProduct(d, GetPortNormal(1)));
        }

        internal override void Bounds(out Vector2 min, out Vector2 max)
        {
            float reach = mSize * 0.75f;
            min = mPosition - reach;
            max = mPosition + reach;
        }

        internal override float Distance(Vector2 p, out float along)
        {
            along = 0.0f;
            Vector2 local = Local(p);
            float half = mSize / 2.0f;
            Vector2 outside = new Vector2(System.Math.Max(0.0f, System.Math.Abs(local.x) - half), System.Math.Max(0.0f, System.Math.Abs(local.y) - half));
            return outside.Length();
        }

        internal override void Write(BinaryWriter w)
        {
            base.Write(w);
            WriteVector(w, mPosition);
            w.Write(mRotation);
            w.Write(mSize);
        }

        internal override void Read(BinaryReader r)
        {
            base.Read(r);
            mPosition = ReadVector(r);
            mRotation = r.ReadSingle();
            mSize = r.ReadSingle();
        }
    }

    public class RoadIntersection : RoadSquare
    {
        internal bool mFootpath;
        internal bool mDirt;

        internal RoadIntersection(WorldTerrainWrap terrain, Vector2 position, float rotation, bool footpath, bool dirt)
            : base(terrain, 4, footpath ? terrain.DefaultSidewalkAtlasEntry : terrain.DefaultStreetAtlasEntry, position, rotation,
                   footpath ? RoadSpline.kFootpathWidth : RoadSpline.kStreetWidth)
        {
            mFootpath = footpath;
            mDirt = dirt;
        }

        public override Type GetObjectType()
        {
            return Type.kRoadIntersection;
        }

        // Fills the mask over the intersection.
        public void CreateMask()
        {
            byte[] mask = mTerrain.mMask;
            mTerrain.ForEachNearRoad(this, 0.0f, delegate(int k, float d, float along) { mask[k] = 255; });
        }

        public void Flatten(float height, float edgeWidth, uint edgeMode, uint applyMode, ref HeightMapUpdateRect rect)
        {
            mTerrain.Grade(this, edgeWidth, edgeMode, delegate(Vector2 p, float along) { return height; }, ref rect);
            FlattenJoined(edgeWidth, edgeMode, applyMode, height, ref rect);
        }

        // Makes the intersection a smooth surface between the heights at its corners.
        public void FlattenSlope(float edgeWidth, uint edgeMode, uint applyMode, ref HeightMapUpdateRect rect)
        {
            float half = mSize / 2.0f;
            float[] corners = new float[4];
            for (int c = 0; c < 4; c++)
            {
                Vector2 corner = mPosition + ((c & 1) == 0 ? -half : half) * GetPortNormal(0) + ((c & 2) == 0 ? -half : half) * GetPortNormal(1);
                corners[c] = mTerrain.GetHeight(corner.x, corner.y);
            }
            mTerrain.Grade(this, edgeWidth, edgeMode, delegate(Vector2 p, float along)
            {
                Vector2 local = Local(p);
                float u = System.Math.Max(0.0f, System.Math.Min(1.0f, local.x / mSize + 0.5f));
                float v = System.Math.Max(0.0f, System.Math.Min(1.0f, local.y / mSize + 0.5f));
                return (corners[0] * (1 - u) + corners[1] * u) * (1 - v) + (corners[2] * (1 - u) + corners[3] * u) * v;
            }, ref rect);
            FlattenJoined(edgeWidth, edgeMode, applyMode, float.NaN, ref rect);
        }

        // With applyMode 1 the roads joined to the intersection level to its height (or slope to their ends).
        private void FlattenJoined(float edgeWidth, uint edgeMode, uint applyMode, float height, ref HeightMapUpdateRect rect)
        {
            for (uint port = 0; applyMode == 1 && port < GetNumPorts(); port++)
            {
                RoadSpline road = GetConnectedObject(port) as RoadSpline;
                if (road != null && float.IsNaN(height))
                {
                    road.FlattenRoadSlope(edgeWidth, edgeMode, 0, ref rect);
                }
                else if (road != null)
                {
                    road.FlattenRoad(height, edgeWidth, edgeMode, 0, ref rect);
                }
            }
        }

        internal override void Write(BinaryWriter w)
        {
            base.Write(w);
            w.Write(mFootpath);
            w.Write(mDirt);
        }

        internal override void Read(BinaryReader r)
        {
            base.Read(r);
            mFootpath = r.ReadBoolean();
            mDirt = r.ReadBoolean();
        }
    }

    // A decal from the sticker atlas laid on the ground.
    public class Sticker : RoadObject
    {
        internal const float kSize = 4.0f;

        private RoadSquare mArea;

        internal Sticker(WorldTerrainWrap terrain, Vector2 position, float rotation, uint atlasEntry)
            : base(terrain, 0, atlasEntry)
        {
            mArea = new RoadSquare(terrain, 0, atlasEntry, position, rotation, kSize);
        }

        public override Type GetObjectType()
        {
            return Type.kSticker;
        }

        internal override void Move(Vector2 delta)
        {
            mArea.Move(delta);
        }

        internal override void Bounds(out Vector2 min, out Vector2 max)
        {
            mArea.Bounds(out min, out max);
        }

        internal override float Distance(Vector2 p, out float along)
        {
            return mArea.Distance(p, out along);
        }

        internal override void Write(BinaryWriter w)
        {
            base.Write(w);
            mArea.Write(w);
        }

        internal override void Read(BinaryReader r)
        {
            base.Read(r);
            mArea.Read(r);
        }
    }

    // A bridge game object carrying a road spline between its two routing slots.
    public class RoadBridge
    {
        private bool mVisible = true;

        public ulong GameObjectID { get; set; }

        public RoadSpline RoadSpline { get; set; }

        // Hiding the bridge hides its road too.
        public bool Visible
        {
            get { return mVisible; }
            set
            {
                mVisible = value;
                if (RoadSpline != null)
                {
                    RoadSpline.Visible = value;
                }
            }
        }

        // Puts the road's ends (and its straight shape) back on the bridge's first and last routing slots.
        public void UpdateSlotPositions()
        {
            GameObject bridge = new GameObject(GameObjectID);
            if (!bridge.Valid || RoadSpline == null)
            {
                return;
            }
            SlotList slots = bridge.SlotComponent.RoutingSlots;
            if (slots.Count >= 2)
            {
                Vector4 a = slots[0].GetTransform(bridge).pos;
                Vector4 b = slots[slots.Count - 1].GetTransform(bridge).pos;
                Vector2 start = new Vector2(a.x, a.z);
                Vector2 end = new Vector2(b.x, b.z);
                RoadSpline.SetKnots(start, start, end, end);
            }
        }
    }

    public partial class WorldTerrainWrap
    {
        // A road texture set's eight files and keys, in the order AddRoadTextures takes them: street base,
        // street detail, sidewalk, sidewalk normal map, sidewalk opacity map, corner, corner normal map, crosswalk.
        private class RoadTextureSet
        {
            public string mName = string.Empty;
            public string[] mPaths = new string[8];
            public ResourceKey[] mKeys = new ResourceKey[8];
        }

        // Which of the eight files each WorldTerrain.RoadTextureTypes value has as texture, normal and opacity map.
        private static readonly int[] kTextureFile = { 0, 2, 5, 7, 1, -1, 4 };
        private static readonly int[] kNormalMapFile = { -1, 3, 6, -1, -1, -1, -1 };
        private static readonly int[] kOpacityMapFile = { -1, 4, -1, -1, -1, -1, 4 };
        private const float kSnapDistance = 4.0f;

        internal List<RoadObject> mRoads = new List<RoadObject>();
        private List<RoadBridge> mBridges = new List<RoadBridge>();
        private List<RoadTextureSet> mRoadSets = new List<RoadTextureSet>();
        private ushort mRoadSetIdx;

        public uint DefaultStreetAtlasEntry { get; set; }

        public uint DefaultSidewalkAtlasEntry { get; set; }

        // Set 0 is the base game's road.
        private void InitRoads()
        {
            mRoads.Clear();
            mBridges.Clear();
            mRoadSets.Clear();
            mRoadSets.Add(new RoadTextureSet());
            mRoadSetIdx = 0;
        }

        private T AddRoad<T>(T road) where T : RoadObject
        {
            mRoads.Add(road);
            return road;
        }

        public RoadSpline CreateRoadSpline(Vector2 knot0, Vector2 knot1, Vector2 knot2, Vector2 knot3, bool isSidewalk, bool isDirt, bool isRoadBridge)
        {
            RoadSpline road = new RoadSpline(this, isSidewalk, isDirt, isRoadBridge);
            road.SetKnots(knot0, knot1, knot2, knot3);
            return AddRoad(road);
        }

        public RoadIntersection CreateRoadIntersection(Vector2 position, float rotation, bool isFootpath, bool isDirt)
        {
            return AddRoad(new RoadIntersection(this, position, rotation, isFootpath, isDirt));
        }

        public Sticker CreateSticker(Vector2 position, float rotation, uint atlasEntry)
        {
            return AddRoad(new Sticker(this, position, rotation, atlasEntry));
        }

        public RoadBridge CreateRoadBridge(RoadSpline roadSpline, ulong gameObjectId)
        {
            RoadBridge bridge = new RoadBridge();
            bridge.RoadSpline = roadSpline;
            bridge.GameObjectID = gameObjectId;
            mBridges.Add(bridge);
            return bridge;
        }

        public RoadBridge GetRoadBridge(ulong gameObjectId)
        {
            foreach (RoadBridge bridge in mBridges)
            {
                if (bridge.Visible && bridge.GameObjectID == gameObjectId)
                {
                    return bridge;
                }
            }
            return null;
        }

        public RoadSpline GetRoadBridgeSpline(ulong gameObjectId)
        {
            RoadBridge bridge = GetRoadBridge(gameObjectId);
            return bridge != null ? bridge.RoadSpline : null;
        }

        // The road object on the ground under the screen point: stickers lie over intersections, which lie
        // over splines; hitPart is a spline's section. hitGround tells whether the ray met the terrain.
        public void PickRoadObject(int x, int y, ref bool hitGround, ref RoadObject hitObject, ref Vector3 hitPoint, ref int hitPart)
        {
            hitGround = mWorld.PickTerrain(x, y, ref hitPoint);
            hitObject = null;
            if (!hitGround)
            {
                return;
            }
            Vector2 p = new Vector2(hitPoint.x, hitPoint.z);
            foreach (RoadObject.Type kind in new RoadObject.Type[] { RoadObject.Type.kSticker, RoadObject.Type.kRoadIntersection, RoadObject.Type.kRoadSpline })
            {
                foreach (RoadObject road in mRoads)
                {
                    float along;
                    if (road.Visible && road.GetObjectType() == kind && road.Distance(p, out along) <= 0.0f)
                    {
                        hitObject = road;
                        hitPart = road.Part(along);
                        return;
                    }
                }
            }
        }

        // The nearest free port of another road object within kSnapDistance of the moving object's port.
        public bool CanSnapRoadObjectToAnyEmptyPort(RoadObject movingObject, uint movingPort, ref RoadObject foundObject, ref uint foundPort)
        {
            if (movingObject == null || movingPort >= movingObject.GetNumPorts())
            {
                return false;
            }
            Vector2 from = movingObject.PortPosition(movingPort);
            float best = kSnapDistance;
            bool found = false;
            foreach (RoadObject road in mRoads)
            {
                for (uint port = 0; road.Visible && road != movingObject && port < road.GetNumPorts(); port++)
                {
                    float d = (road.PortPosition(port) - from).Length();
                    if (road.GetConnectedObject(port) == null && d <= best)
                    {
                        best = d;
                        found = true;
                        foundObject = road;
                        foundPort = port;
                    }
                }
            }
            return found;
        }

        // Calls action(vertex index, distance outside the road, fraction along it) near the road.
        internal void ForEachNearRoad(RoadObject road, float reach, Action<int, float, float> action)
        {
            Vector2 min, max;
            road.Bounds(out min, out max);
            int i0 = System.Math.Max(0, (int)System.Math.Floor((min.x - reach) / mGridScale));
            int i1 = System.Math.Min(mSizeX - 1, (int)System.Math.Ceiling((max.x + reach) / mGridScale));
            int j0 = System.Math.Max(0, (int)System.Math.Floor((min.y - reach) / mGridScale));
            int j1 = System.Math.Min(mSizeZ - 1, (int)System.Math.Ceiling((max.y + reach) / mGridScale));
            for (int j = j0; j <= j1; j++)
            {
                for (int i = i0; i <= i1; i++)
                {
                    float along;
                    float d = road.Distance(new Vector2(i * mGridScale, j * mGridScale), out along);
                    if (d <= reach)
                    {
                        action(j * mSizeX + i, d, along);
                    }
                }
            }
        }

        // Sets the terrain under the road to the target height; with edgeMode 1 (smooth) the ground beside
        // it eases back to its own height over edgeWidth. The rectangle grows to cover what changed.
        internal void Grade(RoadObject road, float edgeWidth, uint edgeMode, Func<Vector2, float, float> target, ref HeightMapUpdateRect rect)
        {
            float edge = edgeMode == 1 ? System.Math.Max(0.0f, edgeWidth) : 0.0f;
            List<KeyValuePair<int, float>> changes = new List<KeyValuePair<int, float>>();
            ForEachNearRoad(road, edge, delegate(int k, float d, float along)
            {
                float h = target(new Vector2((k % mSizeX) * mGridScale, (k / mSizeX) * mGridScale), along);
                if (float.IsNaN(h))
                {
                    return;
                }
                if (d > 0.0f)
                {
                    float f = d / edge;
                    h += (mHeights[k] - h) * f * f * (3.0f - 2.0f * f);
                }
                changes.Add(new KeyValuePair<int, float>(k, h));
            });
            foreach (KeyValuePair<int, float> change in changes)
            {
                int i = change.Key % mSizeX;
                int j = change.Key / mSizeX;
                mHeights[change.Key] = change.Value;
                rect.mLeft = System.Math.Min(rect.mLeft, i);
                rect.mRight = System.Math.Max(rect.mRight, i);
                rect.mTop = System.Math.Min(rect.mTop, j);
                rect.mBottom = System.Math.Max(rect.mBottom, j);
            }
            mBoundsDirty = true;
        }

        internal void LockRoadObject(RoadObject road, bool locked)
        {
            if (road != null)
            {
                road.mLocked = locked;
            }
        }

        public uint GetRoadTextureArraySize()
        {
            return (uint)mRoadSets.Count;
        }

        public ushort GetRoadTextureIdx()
        {
            return mRoadSetIdx;
        }

        public void SetRoadTextureIdx(ushort idx)
        {
            if (idx < mRoadSets.Count)
            {
                mRoadSetIdx = idx;
            }
        }

        public void AddRoadTextures(string roadName, string path0, ResourceKey key0, string path1, ResourceKey key1, string path2, ResourceKey key2,
            string path3, ResourceKey key3, string path4, ResourceKey key4, string path5, ResourceKey key5, string path6, ResourceKey key6,
            string path7, ResourceKey key7)
        {
            RoadTextureSet set = new RoadTextureSet();
            set.mName = roadName ?? string.Empty;
            mRoadSets.Add(set);
            UpdateRoadTextures((ushort)(mRoadSets.Count - 1), path0, key0, path1, key1, path2, key2, path3, key3, path4, key4, path5, key5, path6, key6, path7, key7);
        }

        public bool UpdateRoadTextures(ushort idx, string path0, ResourceKey key0, string path1, ResourceKey key1, string path2, ResourceKey key2,
            string path3, ResourceKey key3, string path4, ResourceKey key4, string path5, ResourceKey key5, string path6, ResourceKey key6,
            string path7, ResourceKey key7)
        {
            if (idx >= mRoadSets.Count)
            {
                return false;
            }
            mRoadSets[idx].mPaths = new string[] { path0, path1, path2, path3, path4, path5, path6, path7 };
            mRoadSets[idx].mKeys = new ResourceKey[] { key0, key1, key2, key3, key4, key5, key6, key7 };
            return true;
        }

        // Removes a set (never the base set); the roads of later sets keep theirs.
        public bool RemoveRoadTextures(ushort idx)
        {
            if (idx == 0 || idx >= mRoadSets.Count)
            {
                return false;
            }
            mRoadSets.RemoveAt(idx);
            foreach (RoadObject road in mRoads)
            {
                if (road.mTextureSet > idx)
                {
                    road.mTextureSet--;
                }
                else if (road.mTextureSet == idx)
                {
                    road.mTextureSet = 0;
                }
            }
            if (mRoadSetIdx >= idx)
            {
                mRoadSetIdx = (ushort)(mRoadSetIdx == idx ? 0 : mRoadSetIdx - 1);
            }
            return true;
        }

        public List<RoadSpline> GetRoadTextureSetRoadSplines(ushort idx)
        {
            return RoadsOfSet<RoadSpline>(idx);
        }

        public List<RoadIntersection> GetRoadTextureSetRoadIntersection(ushort idx)
        {
            return RoadsOfSet<RoadIntersection>(idx);
        }

        private List<T> RoadsOfSet<T>(ushort idx) where T : RoadObject
        {
            List<T> roads = new List<T>();
            foreach (RoadObject road in mRoads)
            {
                if (road.Visible && road.mTextureSet == idx && road is T)
                {
                    roads.Add((T)road);
                }
            }
            return roads;
        }

        public string GetRoadName(ushort idx)
        {
            return idx < mRoadSets.Count ? mRoadSets[idx].mName : null;
        }

        public bool SetRoadName(ushort idx, string name)
        {
            if (idx >= mRoadSets.Count || string.IsNullOrEmpty(name))
            {
                return false;
            }
            mRoadSets[idx].mName = name;
            return true;
        }

        public string GetRoadTextureFilePath(uint textureType, ushort idx)
        {
            return RoadFile(kTextureFile, textureType, idx);
        }

        public string GetRoadNormalMapFilePath(uint textureType, ushort idx)
        {
            return RoadFile(kNormalMapFile, textureType, idx);
        }

        public string GetRoadOpacityMapFilePath(uint textureType, ushort idx)
        {
            return RoadFile(kOpacityMapFile, textureType, idx);
        }

        private string RoadFile(int[] files, uint textureType, ushort idx)
        {
            if (idx >= mRoadSets.Count || textureType >= files.Length || files[textureType] < 0)
            {
                return null;
            }
            return mRoadSets[idx].mPaths[files[textureType]];
        }

        // No atlas texture is loaded: nothing is drawn.
        public void GetRoadAtlasTextureInfo(ref IntPtr texture, ref uint width, ref uint height, ref uint horizontalEntries, ref uint verticalEntries)
        {
            texture = IntPtr.Zero;
            width = height = horizontalEntries = verticalEntries = 0;
        }

        public void GetStickerAtlasTextureInfo(ref IntPtr texture, ref uint width, ref uint height, ref uint horizontalEntries, ref uint verticalEntries)
        {
            GetRoadAtlasTextureInfo(ref texture, ref width, ref height, ref horizontalEntries, ref verticalEntries);
        }

        private void WriteRoads(BinaryWriter w)
        {
            w.Write(DefaultStreetAtlasEntry);
            w.Write(DefaultSidewalkAtlasEntry);
            w.Write(mRoadSetIdx);
            w.Write(mRoadSets.Count);
            foreach (RoadTextureSet set in mRoadSets)
            {
                w.Write(set.mName);
                for (int i = 0; i < 8; i++)
                {
                    w.Write(set.mPaths[i] ?? string.Empty);
                    w.Write(set.mKeys[i].mType);
                    w.Write(set.mKeys[i].mGroup);
                    w.Write(set.mKeys[i].mInstance);
                }
            }
            List<RoadObject> roads = mRoads.FindAll(delegate(RoadObject road) { return road.Visible; });
            w.Write(roads.Count);
            foreach (RoadObject road in roads)
            {
                w.Write((int)road.GetObjectType());
                road.Write(w);
            }
            foreach (RoadObject road in roads)
            {
                for (uint port = 0; port < road.GetNumPorts(); port++)
                {
                    w.Write(roads.IndexOf(road.GetConnectedObject(port)));
                    w.Write(road.GetConnectedPort(port));
                }
            }
            List<RoadBridge> bridges = mBridges.FindAll(delegate(RoadBridge bridge) { return bridge.Visible; });
            w.Write(bridges.Count);
            foreach (RoadBridge bridge in bridges)
            {
                w.Write(bridge.GameObjectID);
                w.Write(roads.IndexOf(bridge.RoadSpline));
            }
        }

        private void ReadRoads(BinaryReader r)
        {
            DefaultStreetAtlasEntry = r.ReadUInt32();
            DefaultSidewalkAtlasEntry = r.ReadUInt32();
            ushort setIdx = r.ReadUInt16();
            mRoadSets.Clear();
            for (int count = r.ReadInt32(); count > 0; count--)
            {
                RoadTextureSet set = new RoadTextureSet();
                set.mName = r.ReadString();
                for (int i = 0; i < 8; i++)
                {
                    string path = r.ReadString();
                    set.mPaths[i] = path.Length > 0 ? path : null;
                    set.mKeys[i] = new ResourceKey(r.ReadUInt32(), r.ReadUInt32(), r.ReadUInt64());
                }
                mRoadSets.Add(set);
            }
            mRoadSetIdx = setIdx;
            for (int count = r.ReadInt32(); count > 0; count--)
            {
                RoadObject.Type kind = (RoadObject.Type)r.ReadInt32();
                RoadObject road = kind == RoadObject.Type.kSticker ? new Sticker(this, new Vector2(), 0.0f, 0)
                                : kind == RoadObject.Type.kRoadIntersection ? new RoadIntersection(this, new Vector2(), 0.0f, false, false)
                                : (RoadObject)new RoadSpline(this, false, false, false);
                road.Read(r);
                mRoads.Add(road);
            }
            foreach (RoadObject road in mRoads)
            {
                for (uint port = 0; port < road.GetNumPorts(); port++)
                {
                    int other = r.ReadInt32();
                    uint otherPort = r.ReadUInt32();
                    if (other >= 0)
                    {
                        road.Connect(port, mRoads[other], otherPort);
                    }
                }
            }
            for (int count = r.ReadInt32(); count > 0; count--)
            {
                ulong id = r.ReadUInt64();
                int spline = r.ReadInt32();
                CreateRoadBridge(spline >= 0 ? mRoads[spline] as RoadSpline : null, id);
            }
        }
    }
}

// Stand-in for the engine's game objects (Sims3.CSHost.GameObject and its components, GameObjectSpec,
// CatalogProductObject, Sim, the Sims3.CSHost.SlotComponent namespace): objects of the world kept in a
// registry by id, with a transform, their catalogue item, effect name, tag and display name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Sims3.Math;

namespace Sims3.CSHost
{
    public class GameObject : IDisposable
    {
        public const ulong kBadObjectId = 0;

        private enum Kind : byte
        {
            kEmpty,
            kModel,
            kEffect,
            kTree
        }

        // The engine-side object; every GameObject made for the same id shares it.
        private sealed class State
        {
            public ulong mId;
            public Kind mKind;
            public ResourceKey mModelKey;
            public ResourceKey mRigKey;
            public uint mVariant;
            public string mEffectName = string.Empty;
            public string mDisplayName = string.Empty;
            public Matrix44 mTransform = Matrix44.gIdentity;
            public object mTag;
            public CatalogItem mItem;
        }

        private static Dictionary<ulong, State> sObjects = new Dictionary<ulong, State>();
        private static ulong sNextId = 1;

        private State mState;

        // A handle on the live object with this id (not Valid if there is none).
        public GameObject(ulong id)
        {
            if (!sObjects.TryGetValue(id, out mState))
            {
                mState = new State();
                mState.mId = id;
            }
        }

        public GameObject(GameObjectSpec spec, uint[] components)
        {
            mState = Register(Kind.kEmpty, kBadObjectId);
        }

        public GameObject(ResourceKey modelKey, ResourceKey rigKey)
        {
            mState = Register(Kind.kModel, kBadObjectId);
            mState.mModelKey = modelKey;
            mState.mRigKey = rigKey;
            mState.mItem = ResourceMgr.FindItem(modelKey);
        }

        private GameObject(State state)
        {
            mState = state;
        }

        public static GameObject CreateModel(ResourceKey modelKey, uint variant, ResourceKey rigKey)
        {
            GameObject gameObject = new GameObject(modelKey, rigKey);
            gameObject.mState.mVariant = variant;
            return gameObject;
        }

        public static GameObject CreateEffect(string effectName)
        {
            State state = Register(Kind.kEffect, kBadObjectId);
            state.mEffectName = effectName ?? string.Empty;
            return new GameObject(state);
        }

        public static GameObject CreateTree(ResourceKey treeKey, uint variant)
        {
            State state = Register(Kind.kTree, kBadObjectId);
            state.mModelKey = treeKey;
            state.mVariant = variant;
            state.mItem = ResourceMgr.FindItem(treeKey);
            return new GameObject(state);
        }

        // Registers a new object under id, or under a fresh id if id is taken or bad.
        private static State Register(Kind kind, ulong id)
        {
            if (id == kBadObjectId || sObjects.ContainsKey(id))
            {
                id = sNextId;
            }
            sNextId = System.Math.Max(sNextId, id + 1);
            State state = new State();
            state.mId = id;
            state.mKind = kind;
            sObjects[id] = state;
            return state;
        }

        internal static bool Exists(ulong id)
        {
            return sObjects.ContainsKey(id);
        }

        public ulong ObjectId
        {
            get { return mState.mId; }
        }

        public bool Valid
        {
            get { return sObjects.ContainsKey(mState.mId) && sObjects[mState.mId] == mState; }
        }

        public object Tag
        {
            get { return mState.mTag; }
            set { mState.mTag = value; }
        }

        public string DisplayName
        {
            get { return mState.mDisplayName; }
            set { mState.mDisplayName = value ?? string.Empty; }
        }

        public string EffectName
        {
            get { return mState.mEffectName; }
        }

        public ResourceKey ModelKey
        {
            get { return mState.mModelKey; }
        }

        public uint Variant
        {
            get { return mState.mVariant; }
        }

        public TransformComponent TransformComponent
        {
            get { return new TransformComponent(this); }
        }

        public ModelComponent ModelComponent
        {
            get { return mState.mKind == Kind.kModel ? new ModelComponent(this) : null; }
        }

        public TreeComponent TreeComponent
        {
            get { return mState.mKind == Kind.kTree ? new TreeComponent(this) : null; }
        }

        public EffectComponent EffectComponent
        {
            get { return mState.mKind == Kind.kEffect ? new EffectComponent() : null; }
        }

        public AnimationComponent AnimationComponent
        {
            get { return null; }
        }

        public PhysicsComponent PhysicsComponent
        {
            get { return null; }
        }

        public ScriptComponent ScriptComponent
        {
            get { return null; }
        }

        public SimComponent SimComponent
        {
            get { return null; }
        }

        // Bridges have a routing slot at each end of their box along the local z axis.
        public global::Sims3.CSHost.SlotComponent.SlotComponent SlotComponent
        {
            get
            {
                List<Matrix44> slots = new List<Matrix44>();
                if (HasCatalogProductTypeFlag(CatalogProductObject.eTypeFlag.RoadBridge))
                {
                    BoundingBox box = LocalBounds;
                    foreach (float z in new float[] { box.min.z, box.max.z })
                    {
                        Matrix44 slot = Matrix44.gIdentity;
                        slot.pos = new Vector4(0.0f, 0.0f, z, 1.0f);
                        slots.Add(slot);
                    }
                }
                return new global::Sims3.CSHost.SlotComponent.SlotComponent(slots);
            }
        }

        internal Matrix44 Transform
        {
            get { return mState.mTransform; }
            set { mState.mTransform = value; }
        }

        // The box in the object's own space: the catalogue size (centred on x and z, standing on y = 0),
        // or the standard (0, 0, 0) to (5, 5, 5) box the editor outlines for objects without one.
        public BoundingBox LocalBounds
        {
            get
            {
                BoundingBox box = new BoundingBox();
                if (mState.mItem != null)
                {
                    Vector3 size = mState.mItem.mSize;
                    box.min.Set(-size.x / 2.0f, 0.0f, -size.z / 2.0f);
                    box.max.Set(size.x / 2.0f, size.y, size.z / 2.0f);
                }
                else
                {
                    box.max.Set(5.0f, 5.0f, 5.0f);
                }
                return box;
            }
        }

        public bool HasCatalogProductTypeFlag(CatalogProductObject.eTypeFlag flag)
        {
            return mState.mItem != null && (mState.mItem.mFlags & flag) != 0;
        }

        // Distance along the ray (direction of any length) to the object's box, if the ray hits it.
        public bool RayHit(Vector3 origin, Vector3 direction, out float distance)
        {
            distance = 0.0f;
            direction.Normalize();
            Matrix44 m = mState.mTransform;
            Vector3 rel = origin - m.pos.ToVector3();
            Vector3[] axes = { m.right.ToVector3(), m.up.ToVector3(), m.at.ToVector3() };
            BoundingBox box = LocalBounds;
            float[] min = { box.min.x, box.min.y, box.min.z };
            float[] max = { box.max.x, box.max.y, box.max.z };
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float o = Vector3.DotProduct(rel, axes[i]);
                float d = Vector3.DotProduct(direction, axes[i]);
                if (System.Math.Abs(d) < 1e-8f)
                {
                    if (o < min[i] || o > max[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min[i] - o) / d;
                float t2 = (max[i] - o) / d;
                near = System.Math.Max(near, System.Math.Min(t1, t2));
                far = System.Math.Min(far, System.Math.Max(t1, t2));
            }
            if (near > far || far < 0.0f)
            {
                return false;
            }
            distance = System.Math.Max(near, 0.0f);
            return true;
        }

        public GameObject CreateClone()
        {
            State state = Register(mState.mKind, kBadObjectId);
            state.mModelKey = mState.mModelKey;
            state.mRigKey = mState.mRigKey;
            state.mVariant = mState.mVariant;
            state.mEffectName = mState.mEffectName;
            state.mDisplayName = mState.mDisplayName;
            state.mTransform = mState.mTransform;
            state.mItem = mState.mItem;
            return new GameObject(state);
        }

        public void PostInit()
        {
        }

        // Removes the object from the world; every handle on it stops being Valid.
        public void Destroy()
        {
            if (Valid)
            {
                sObjects.Remove(mState.mId);
            }
        }

        // Releases this handle only; the object stays in the world.
        public void Dispose()
        {
        }

        public void Save(BinaryWriter w)
        {
            w.Write(mState.mId);
            w.Write((byte)mState.mKind);
            WriteKey(w, mState.mModelKey);
            WriteKey(w, mState.mRigKey);
            w.Write(mState.mVariant);
            w.Write(mState.mEffectName);
            w.Write(mState.mDisplayName);
            Matrix44 m = mState.mTransform;
            foreach (Vector4 row in new Vector4[] { m.right, m.up, m.at, m.pos })
            {
                w.Write(row.x);
                w.Write(row.y);
                w.Write(row.z);
                w.Write(row.w);
            }
        }

        // Reads an object Save wrote and adds it to the world, under its old id if that is free.
        public static GameObject Load(BinaryReader r)
        {
            ulong id = r.ReadUInt64();
            State state = Register((Kind)r.ReadByte(), id);
            state.mModelKey = ReadKey(r);
            state.mRigKey = ReadKey(r);
            state.mVariant = r.ReadUInt32();
            state.mEffectName = r.ReadString();
            state.mDisplayName = r.ReadString();
            Vector4[] rows = new Vector4[4];
            for (int i = 0; i < 4; i++)
            {
                rows[i] = new Vector4(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
            }
            state.mTransform.right = rows[0];
            state.mTransform.up = rows[1];
            state.mTransform.at = rows[2];
            state.mTransform.pos = rows[3];
            if (state.mKind == Kind.kModel || state.mKind == Kind.kTree)
            {
                state.mItem = ResourceMgr.FindItem(state.mModelKey);
            }
            return new GameObject(state);
        }

        private static void WriteKey(BinaryWriter w, ResourceKey key)
        {
            w.Write(key.mType);
            w.Write(key.mGroup);
            w.Write(key.mInstance);
        }

        private static ResourceKey ReadKey(BinaryReader r)
        {
            return new ResourceKey(r.ReadUInt32(), r.ReadUInt32(), r.ReadUInt64());
        }

        public override bool Equals(object obj)
        {
            GameObject other = obj as GameObject;
            return other != null && other.mState == mState;
        }

        public override int GetHashCode()
        {
            return mState.mId.GetHashCode();
        }
    }

    public class GameObjectSpec
    {
    }

    // Position and rotation of an object. The rotation part of the matrix is Rz * Rx * Ry in the
    // row-vector convention (roll about z first, then pitch about x, then yaw about y); the Euler
    // angles (x, y, z) are in radians.
    public class TransformComponent : IDisposable
    {
        private GameObject mObject;

        internal TransformComponent(GameObject gameObject)
        {
            mObject = gameObject;
        }

        public Matrix44 AbsoluteTransform
        {
            get { return mObject.Transform; }
            set { mObject.Transform = value; }
        }

        public Vector3 AbsolutePosition
        {
            get { return mObject.Transform.pos.ToVector3(); }
            set
            {
                Matrix44 m = mObject.Transform;
                m.pos = value.ToVector4();
                mObject.Transform = m;
            }
        }

        public Vector3 AbsoluteEulerRotation
        {
            get
            {
                Matrix44 m = mObject.Transform;
                float sinX = -m.at.y;
                if (System.Math.Abs(sinX) > 0.99999f)
                {
                    // Pitch of +-90 degrees: only y - z (or y + z) is defined; take z = 0.
                    float x = sinX > 0.0f ? (float)System.Math.PI / 2.0f : -(float)System.Math.PI / 2.0f;
                    return new Vector3(x, (float)System.Math.Atan2(-m.right.z, m.right.x), 0.0f);
                }
                return new Vector3((float)System.Math.Asin(sinX),
                                   (float)System.Math.Atan2(m.at.x, m.at.z),
                                   (float)System.Math.Atan2(m.right.y, m.up.y));
            }
            set
            {
                Matrix44 rx = Matrix44.gIdentity;
                Matrix44 ry = Matrix44.gIdentity;
                Matrix44 rz = Matrix44.gIdentity;
                rx.SetRotationX(value.x);
                ry.SetRotationY(value.y);
                rz.SetRotationZ(value.z);
                Matrix44 m = rz * rx * ry;
                m.pos = mObject.Transform.pos;
                mObject.Transform = m;
            }
        }

        public bool IsParented
        {
            get { return false; }
        }

        public void Dispose()
        {
        }
    }

    public class ModelComponent
    {
        private GameObject mObject;

        internal ModelComponent(GameObject gameObject)
        {
            mObject = gameObject;
        }

        public BoundingBox GetBoundingBox()
        {
            return mObject.LocalBounds;
        }
    }

    public class TreeComponent
    {
        // Terrain height at (x, z); the world sets it so trees can be snapped to the ground.
        public static Func<float, float, float> sTerrainHeight;

        private GameObject mObject;

        internal TreeComponent(GameObject gameObject)
        {
            mObject = gameObject;
        }

        public BoundingBox GetBoundingBox()
        {
            return mObject.LocalBounds;
        }

        public float GetVerticalOffset()
        {
            return 0.0f;
        }

        public void SnapTreesInClusterToTerrain()
        {
            if (sTerrainHeight != null)
            {
                TransformComponent transform = mObject.TransformComponent;
                Vector3 pos = transform.AbsolutePosition;
                pos.y = sTerrainHeight(pos.x, pos.z) + GetVerticalOffset();
                transform.AbsolutePosition = pos;
            }
        }
    }

    public class EffectComponent
    {
        // The names of the effects the catalogue offers.
        public static ArrayList GetEffectNameList()
        {
            ArrayList names = new ArrayList();
            foreach (CatalogItem item in ResourceMgr.Items)
            {
                if (item.mKind == CatalogItem.kEffect)
                {
                    names.Add(item.mName);
                }
            }
            return names;
        }
    }

    public class AnimationComponent
    {
    }

    public class PhysicsComponent
    {
    }

    public class ScriptComponent
    {
        public string GetName()
        {
            return string.Empty;
        }
    }

    public class Sim
    {
    }

    public class SimComponent : Sim
    {
    }

    public class CatalogProductObject
    {
        [Flags]
        public enum eTypeFlag : uint
        {
            RoadBridge = 0x1,
            RoadAndBridge = 0x2,
            kUseTerrainHeightForTrellisPlants = 0x4
        }
    }
}

namespace Sims3.CSHost.SlotComponent
{
    public class SlotComponent
    {
        private SlotList mRoutingSlots;

        internal SlotComponent(List<Matrix44> routingSlots)
        {
            mRoutingSlots = new SlotList(routingSlots);
        }

        public SlotList RoutingSlots
        {
            get { return mRoutingSlots; }
        }
    }

    public class SlotList
    {
        private List<Slot> mSlots = new List<Slot>();

        internal SlotList(List<Matrix44> transforms)
        {
            foreach (Matrix44 transform in transforms)
            {
                mSlots.Add(new Slot(transform));
            }
        }

        public int Count
        {
            get { return mSlots.Count; }
        }

        public Slot this[int index]
        {
            get { return mSlots[index]; }
        }
    }

    // A slot: a transform in its object's space.
    public class Slot
    {
        private Matrix44 mLocal;

        internal Slot(Matrix44 local)
        {
            mLocal = local;
        }

        public Matrix44 GetTransform(GameObject gameObject)
        {
            return mLocal * gameObject.TransformComponent.AbsoluteTransform;
        }
    }
}

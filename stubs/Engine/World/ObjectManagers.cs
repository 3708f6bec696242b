// Stand-in for the engine's object managers (Sims3.CSHost.ObjectManagerWrap, LayerWrap, LotWrap): named
// sets of the world's game objects with their tuning data and tree clusters; a layer also holds lots and layers, and a
// lot is a rectangle of the terrain with its type, sub-type, localized keys and the objects on it.
// A wrapper stays valid for the manager's life: Dispose releases nothing.
using System;
using System.Collections.Generic;
using System.IO;
using Sims3.Math;
using Sims3.SimIFace;

namespace Sims3.CSHost
{
    public class ObjectManagerWrap : IDisposable
    {
        // An object's level is a storey of this height above the ground.
        internal const float kLevelHeight = 3.0f;

        internal WorldWrap mWorld;
        internal ulong mId;
        internal List<GameObject> mObjects = new List<GameObject>();
        private Dictionary<ulong, byte[]> mTuning = new Dictionary<ulong, byte[]>();
        private HashSet<ulong> mClusteredTrees = new HashSet<ulong>();
        private bool mModified;

        internal ObjectManagerWrap(WorldWrap world, ulong id)
        {
            mWorld = world;
            mId = id;
            Name = string.Empty;
        }

        public ulong Id
        {
            get { return mId; }
        }

        public string Name { get; set; }

        public virtual uint TypeId
        {
            get { return (uint)eObjectManagerTypes.kUnknown; }
        }

        public virtual string TypeName
        {
            get { return "Unknown"; }
        }

        public uint ObjectCount
        {
            get { return (uint)mObjects.Count; }
        }

        public virtual uint ReferencesCount
        {
            get { return 0; }
        }

        public IntPtr NativeObj
        {
            get { return new IntPtr((long)mId + 1); }
        }

        public bool InitCommon()
        {
            return true;
        }

        public void Shutdown()
        {
        }

        // Back to the manager as the world file last saved it.
        public bool Reload()
        {
            return mWorld.ReloadManager(this);
        }

        public void Dispose()
        {
        }

        public virtual bool IsModified()
        {
            return mModified;
        }

        public void SetModified()
        {
            mModified = true;
        }

        internal void ClearModified()
        {
            mModified = false;
        }

        public string GetSaveFilePath()
        {
            return string.Empty;
        }

        public virtual ObjectManagerWrap GetParent()
        {
            return null;
        }

        public virtual bool AddReference(ObjectManagerWrap objMgr)
        {
            return false;
        }

        public virtual ObjectManagerWrap GetReference(ulong id)
        {
            return null;
        }

        public virtual ObjectManagerWrap GetReferenceAtIndex(uint index)
        {
            return null;
        }

        public GameObject GetObjectAtIndex(uint index)
        {
            return index < mObjects.Count ? mObjects[(int)index] : null;
        }

        public GameObject GetObject(ulong id)
        {
            return mObjects.Find(delegate(GameObject g) { return g.ObjectId == id; });
        }

        public string GetGameObjDisplayName(GameObject gameObject)
        {
            return gameObject != null ? gameObject.DisplayName : null;
        }

        public bool SetGameObjDisplayName(GameObject gameObject, string name)
        {
            if (gameObject == null || GetObject(gameObject.ObjectId) == null)
            {
                return false;
            }
            gameObject.DisplayName = name;
            mModified = true;
            return true;
        }

        public GameObject AddEffectObject(string effectName, float x, float z, uint level)
        {
            return AddNew(GameObject.CreateEffect(effectName), x, z, level);
        }

        public GameObject AddTreeObject(ResourceKey key, uint variant, float x, float z, uint level)
        {
            return AddNew(GameObject.CreateTree(key, variant), x, z, level);
        }

        // A model, or an effect when there is no model but an effect name.
        public GameObject AddObject(ResourceKey modelKey, uint variant, string effectName, ResourceKey rigKey, float x, float z, uint level)
        {
            if (modelKey == ResourceKey.Zero && !string.IsNullOrEmpty(effectName))
            {
                return AddEffectObject(effectName, x, z, level);
            }
            return AddNew(GameObject.CreateModel(modelKey, variant, rigKey), x, z, level);
        }

        private GameObject AddNew(GameObject gameObject, float x, float z, uint level)
        {
            AddObject(gameObject, x, z, level);
            return gameObject;
        }

        // Puts the object on the ground at (x, z), level storeys up, and adds it.
        public bool AddObject(GameObject gameObject, float x, float z, uint level)
        {
            if (gameObject == null)
            {
                return false;
            }
            float ground = mWorld.GetTerrainHeight(x, z);
            gameObject.TransformComponent.AbsolutePosition = new Vector3(x, (float.IsNaN(ground) ? 0.0f : ground) + level * kLevelHeight, z);
            return AddObject(gameObject);
        }

        public bool AddObject(GameObject gameObject)
        {
            if (gameObject == null || !gameObject.Valid || GetObject(gameObject.ObjectId) != null)
            {
                return false;
            }
            mObjects.Add(gameObject);
            mModified = true;
            return true;
        }

        public bool AddObjectToManagerAndScene(ulong id)
        {
            return AddObject(new GameObject(id));
        }

        public bool AddClonedObject(GameObject source, GameObject clone)
        {
            if (source == null || !AddObject(clone))
            {
                return false;
            }
            byte[] tuning = GetObjectTuningData(source.ObjectId);
            if (tuning != null)
            {
                mTuning[clone.ObjectId] = (byte[])tuning.Clone();
            }
            return true;
        }

        // Takes the object out of the manager; it stays in the world and can be added again.
        public void RemoveObjectFromManagerAndScene(ulong id)
        {
            if (mObjects.RemoveAll(delegate(GameObject g) { return g.ObjectId == id; }) > 0)
            {
                mModified = true;
            }
        }

        // Takes the object out of the manager and out of the world.
        public void RemoveObject(ulong id)
        {
            GameObject gameObject = GetObject(id);
            if (gameObject != null)
            {
                RemoveObjectFromManagerAndScene(id);
                mTuning.Remove(id);
                gameObject.Destroy();
            }
        }

        public bool SetObjectTuningData(ulong id, byte[] data)
        {
            if (GetObject(id) == null)
            {
                return false;
            }
            mTuning[id] = data != null ? (byte[])data.Clone() : null;
            mModified = true;
            return true;
        }

        public byte[] GetObjectTuningData(ulong id)
        {
            byte[] data;
            return mTuning.TryGetValue(id, out data) ? data : null;
        }

        public void ClusterTrees()
        {
            foreach (GameObject gameObject in mObjects)
            {
                if (gameObject.TreeComponent != null)
                {
                    mClusteredTrees.Add(gameObject.ObjectId);
                }
            }
        }

        public void UnclusterTrees()
        {
            mClusteredTrees.Clear();
        }

        public bool IsUnclusteredTreeAvailable()
        {
            return mObjects.Exists(delegate(GameObject g) { return g.TreeComponent != null && !mClusteredTrees.Contains(g.ObjectId); });
        }

        // The object database is the world file; there is nothing to open or close.
        public void LoadObjMgrDB(string path)
        {
        }

        public void ShutdownObjMgrDB()
        {
        }

        // Removes the manager's objects from the world.
        internal void DestroyObjects()
        {
            foreach (GameObject gameObject in mObjects)
            {
                gameObject.Destroy();
            }
            mObjects.Clear();
            mTuning.Clear();
            mClusteredTrees.Clear();
        }

        internal virtual void Write(BinaryWriter w)
        {
            w.Write(Name);
            mObjects.RemoveAll(delegate(GameObject g) { return !g.Valid; });
            w.Write(mObjects.Count);
            foreach (GameObject gameObject in mObjects)
            {
                gameObject.Save(w);
                byte[] tuning = GetObjectTuningData(gameObject.ObjectId);
                w.Write(tuning != null ? tuning.Length : -1);
                w.Write(tuning ?? new byte[0]);
                w.Write(mClusteredTrees.Contains(gameObject.ObjectId));
            }
        }

        internal virtual void Read(BinaryReader r)
        {
            DestroyObjects();
            Name = r.ReadString();
            for (int count = r.ReadInt32(); count > 0; count--)
            {
                GameObject gameObject = GameObject.Load(r);
                mObjects.Add(gameObject);
                int length = r.ReadInt32();
                byte[] tuning = r.ReadBytes(System.Math.Max(length, 0));
                if (length >= 0)
                {
                    mTuning[gameObject.ObjectId] = tuning;
                }
                if (r.ReadBoolean())
                {
                    mClusteredTrees.Add(gameObject.ObjectId);
                }
            }
        }
    }

    public class LayerWrap : ObjectManagerWrap
    {
        internal List<LotWrap> mLots = new List<LotWrap>();
        // Layers this one holds (its references after its lots), and the layer holding this one.
        internal List<LayerWrap> mSubLayers = new List<LayerWrap>();
        internal LayerWrap mParent;
        // The resource name of the layer holding this one, as a loaded world file gives it.
        internal string mParentName = string.Empty;

        internal LayerWrap(WorldWrap world, ulong id)
            : base(world, id)
        {
        }

        public override uint TypeId
        {
            get { return (uint)eObjectManagerTypes.kLayer; }
        }

        public override string TypeName
        {
            get { return "Layer"; }
        }

        public override uint ReferencesCount
        {
            get { return (uint)(mLots.Count + mSubLayers.Count); }
        }

        public override ObjectManagerWrap GetParent()
        {
            return mParent;
        }

        // A layer's changes include those of the layers it holds.
        public override bool IsModified()
        {
            return base.IsModified() || mSubLayers.Exists(delegate(LayerWrap l) { return l.IsModified(); });
        }

        // A layer holds lots and layers; adding a lot puts it in the world on this layer, adding a layer
        // (not one that holds this one) moves it here.
        public override bool AddReference(ObjectManagerWrap objMgr)
        {
            LotWrap lot = objMgr as LotWrap;
            LayerWrap layer = objMgr as LayerWrap;
            if (this == mWorld.mGlobal || (lot == null && (layer == null || layer == mWorld.mGlobal || layer.Holds(this))))
            {
                return false;
            }
            if (lot != null)
            {
                mWorld.PutLot(lot, this);
            }
            else
            {
                mWorld.DetachLayer(layer);
                layer.mParent = this;
                mSubLayers.Add(layer);
            }
            SetModified();
            return true;
        }

        // This layer is the layer or holds it.
        internal bool Holds(LayerWrap layer)
        {
            return layer == this || mSubLayers.Exists(delegate(LayerWrap l) { return l.Holds(layer); });
        }

        public override ObjectManagerWrap GetReference(ulong id)
        {
            return (ObjectManagerWrap)mLots.Find(delegate(LotWrap lot) { return lot.Id == id; }) ?? mSubLayers.Find(delegate(LayerWrap l) { return l.Id == id; });
        }

        public override ObjectManagerWrap GetReferenceAtIndex(uint index)
        {
            if (index < mLots.Count)
            {
                return mLots[(int)index];
            }
            return index < ReferencesCount ? mSubLayers[(int)index - mLots.Count] : null;
        }

        internal override void Write(BinaryWriter w)
        {
            base.Write(w);
            w.Write(mWorld.SavedName(mParent));
        }

        internal override void Read(BinaryReader r)
        {
            base.Read(r);
            mParentName = r.ReadString();
        }
    }

    public class LotWrap : ObjectManagerWrap
    {
        internal const uint kMaxSize = 64;

        internal LayerWrap mParent;
        internal Vector3 mPosition;
        internal float mRotation;
        internal uint mSizeX;
        internal uint mSizeZ;
        private LotType mLotType;
        private float mAdditionalPropertyValue;
        private float mBeautifulVistaBuf;
        private string mNameKey = string.Empty;
        private string mAddressKey = string.Empty;
        private string mDescriptionKey = string.Empty;
        private ulong mMasterLotId;

        internal LotWrap(WorldWrap world, ulong id, tNewLotDescription description)
            : base(world, id)
        {
            mPosition = description.mPosition;
            mRotation = description.mRotation;
            mSizeX = System.Math.Max(1u, System.Math.Min(description.mWidth, kMaxSize));
            mSizeZ = System.Math.Max(1u, System.Math.Min(description.mHeight, kMaxSize));
            mLotType = description.mLotType;
            mAdditionalPropertyValue = description.mAdditionalPropertyValue;
            mBeautifulVistaBuf = description.mBeautifulVistaBuf;
            if (mLotType == LotType.Residential)
            {
                ResidentialLotSubType = (ResidentialLotSubType)description.mLotSubtype;
            }
            else if (mLotType == LotType.Commercial)
            {
                CommercialLotSubType = (CommercialLotSubType)description.mLotSubtype;
            }
        }

        public override uint TypeId
        {
            get { return (uint)eObjectManagerTypes.kLot; }
        }

        public override string TypeName
        {
            get { return "Lot"; }
        }

        public override ObjectManagerWrap GetParent()
        {
            return mParent;
        }

        public static uint GetMaxSize()
        {
            return kMaxSize;
        }

        public ResidentialLotSubType ResidentialLotSubType { get; set; }

        public CommercialLotSubType CommercialLotSubType { get; set; }

        public void GetLotType(ref LotType lotType)
        {
            lotType = mLotType;
        }

        public void SetLotType(LotType lotType)
        {
            mLotType = lotType;
            ResidentialLotSubType = ResidentialLotSubType.kResidentialUndefined;
            CommercialLotSubType = CommercialLotSubType.kCommercialUndefined;
        }

        public void GetAdditionalPropertyValue(ref float value)
        {
            value = mAdditionalPropertyValue;
        }

        public void SetAdditionalPropertyValue(float value)
        {
            mAdditionalPropertyValue = value;
        }

        public void GetBeautifulVistaBuf(ref float value)
        {
            value = mBeautifulVistaBuf;
        }

        public void SetBeautifulVistaBuf(float value)
        {
            mBeautifulVistaBuf = value;
        }

        public string GetLocalizedNameKey()
        {
            return mNameKey;
        }

        public void SetLocalizedNameKey(string key)
        {
            mNameKey = key ?? string.Empty;
        }

        public string GetLocalizedAddressKey()
        {
            return mAddressKey;
        }

        public void SetLocalizedAddressKey(string key)
        {
            mAddressKey = key ?? string.Empty;
        }

        public string GetLocalizedDescriptionKey()
        {
            return mDescriptionKey;
        }

        public void SetLocalizedDescriptionKey(string key)
        {
            mDescriptionKey = key ?? string.Empty;
        }

        public uint GetSizeX()
        {
            return mSizeX;
        }

        public uint GetSizeZ()
        {
            return mSizeZ;
        }

        public void GetPosition(ref Vector3 position)
        {
            position = mPosition;
        }

        public float GetRotation()
        {
            return mRotation;
        }

        public void GetCenterPos(ref Vector3 center)
        {
            center = ToWorld(mSizeX / 2.0f, mSizeZ / 2.0f);
            float ground = mWorld.GetTerrainHeight(center.x, center.z);
            center.y = float.IsNaN(ground) ? mPosition.y : ground;
        }

        public float GetBoundingShereRadius()
        {
            return (float)System.Math.Sqrt(mSizeX * mSizeX + mSizeZ * mSizeZ) / 2.0f;
        }

        // There is no build mode in the editor.
        public bool ModifiedByBuildMode()
        {
            return false;
        }

        internal static Matrix44 RotationY(float radians)
        {
            Matrix44 m = Matrix44.gIdentity;
            m.SetRotationY(radians);
            return m;
        }

        // Lot space (x along the lot's width, z along its depth, from its corner) to the world, and back.
        internal Vector3 ToWorld(float x, float z)
        {
            return mPosition + RotationY(mRotation).TransformVector(new Vector3(x, 0.0f, z));
        }

        internal Vector3 ToLot(float x, float z)
        {
            return RotationY(-mRotation).TransformVector(new Vector3(x - mPosition.x, 0.0f, z - mPosition.z));
        }

        internal bool Contains(float x, float z)
        {
            Vector3 local = ToLot(x, z);
            return local.x >= 0.0f && local.z >= 0.0f && local.x <= mSizeX && local.z <= mSizeZ;
        }

        // The (x, z) corners of the lot if it stood at position with rotation.
        internal Vector2[] CornersAt(Vector3 position, float rotation)
        {
            Matrix44 m = RotationY(rotation);
            Vector2[] corners = new Vector2[4];
            for (int c = 0; c < 4; c++)
            {
                Vector3 p = position + m.TransformVector(new Vector3(c == 1 || c == 2 ? mSizeX : 0.0f, 0.0f, c >= 2 ? mSizeZ : 0.0f));
                corners[c] = new Vector2(p.x, p.z);
            }
            return corners;
        }

        // The terrain vertex under the lot's vertex (x, z).
        private bool LotVertex(int x, int z, out int i, out int j)
        {
            Vector3 p = ToWorld(x, z);
            return mWorld.mTerrain.ToVertex(p.x, p.z, out i, out j);
        }

        public bool TryTerrainHeight(int x, int z, ref float height)
        {
            int i, j;
            if (!LotVertex(x, z, out i, out j))
            {
                return false;
            }
            height = mWorld.mTerrain.mHeights[j * mWorld.mTerrain.mSizeX + i];
            return true;
        }

        public bool SetTerrainHeight(float height, int x, int z)
        {
            int i, j;
            if (!LotVertex(x, z, out i, out j))
            {
                return false;
            }
            mWorld.mTerrain.SetVertexHeight(i, j, height);
            return true;
        }

        public void FinalizeTerrainHeightChange()
        {
            mWorld.mTerrain.HeightsChanged();
            mWorld.SetModified();
        }

        // Smooths the terrain along the lot's border into the ground around it.
        public void ConformEdgesToTerrain()
        {
            for (int x = 0; x <= mSizeX; x++)
            {
                for (int z = 0; z <= mSizeZ; z++)
                {
                    int i, j;
                    if ((x == 0 || z == 0 || x == mSizeX || z == mSizeZ) && LotVertex(x, z, out i, out j))
                    {
                        mWorld.mTerrain.SetVertexHeight(i, j, mWorld.mTerrain.Average(j * mWorld.mTerrain.mSizeX + i));
                    }
                }
            }
            UpdateLevelZeroObjectsElevation();
        }

        // Objects standing lower than the first storey go back onto the ground.
        public void UpdateLevelZeroObjectsElevation()
        {
            foreach (GameObject gameObject in mObjects)
            {
                TransformComponent transform = gameObject.TransformComponent;
                Vector3 p = transform.AbsolutePosition;
                float ground = mWorld.GetTerrainHeight(p.x, p.z);
                if (!float.IsNaN(ground) && p.y < ground + kLevelHeight)
                {
                    p.y = ground;
                    transform.AbsolutePosition = p;
                }
            }
        }

        public bool IsOverlapped(HeightMapUpdateRect rect)
        {
            float g = mWorld.mTerrain.mGridScale;
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = new Vector2(float.MinValue, float.MinValue);
            foreach (Vector2 corner in CornersAt(mPosition, mRotation))
            {
                min = Vector2.Min(min, corner);
                max = Vector2.Max(max, corner);
            }
            return max.x / g >= rect.mLeft && min.x / g <= rect.mRight && max.y / g >= rect.mTop && min.y / g <= rect.mBottom;
        }

        // Takes the objects, their tuning data and the place of the source lot's objects on its lot.
        public void CopyData(ObjectManagerWrap source, ulong masterLotId)
        {
            LotWrap sourceLot = source as LotWrap;
            if (sourceLot == null)
            {
                return;
            }
            mMasterLotId = masterLotId;
            foreach (GameObject gameObject in sourceLot.mObjects)
            {
                GameObject clone = gameObject.CreateClone();
                clone.TransformComponent.AbsoluteTransform = Carry(gameObject.TransformComponent.AbsoluteTransform, sourceLot.mPosition, sourceLot.mRotation, mPosition, mRotation);
                AddClonedObject(gameObject, clone);
            }
        }

        // The transform moved with a lot from one placement to another.
        internal static Matrix44 Carry(Matrix44 m, Vector3 fromPosition, float fromRotation, Vector3 toPosition, float toRotation)
        {
            m.pos = (m.pos.ToVector3() - fromPosition).ToVector4();
            m = m * RotationY(toRotation - fromRotation);
            m.pos = (m.pos.ToVector3() + toPosition).ToVector4();
            return m;
        }

        // Moves the lot with its objects (and, keeping its terrain, the ground under it) to the placement.
        internal void MoveTo(ref Vector3 position, float rotation, bool keepTerrain)
        {
            float[] heights = new float[(mSizeX + 1) * (mSizeZ + 1)];
            for (int k = 0; keepTerrain && k < heights.Length; k++)
            {
                heights[k] = float.NaN;
                TryTerrainHeight(k % (int)(mSizeX + 1), k / (int)(mSizeX + 1), ref heights[k]);
            }
            Vector3 from = mPosition;
            float fromRotation = mRotation;
            mPosition = position;
            mRotation = rotation;
            for (int k = 0; keepTerrain && k < heights.Length; k++)
            {
                if (!float.IsNaN(heights[k]))
                {
                    SetTerrainHeight(heights[k], k % (int)(mSizeX + 1), k / (int)(mSizeX + 1));
                }
            }
            float ground = mWorld.GetTerrainHeight(position.x, position.z);
            if (!float.IsNaN(ground))
            {
                mPosition.y = position.y = ground;
            }
            foreach (GameObject gameObject in mObjects)
            {
                TransformComponent transform = gameObject.TransformComponent;
                transform.AbsoluteTransform = Carry(transform.AbsoluteTransform, from, fromRotation, mPosition, rotation);
            }
            FinalizeTerrainHeightChange();
            SetModified();
        }

        internal override void Write(BinaryWriter w)
        {
            base.Write(w);
            w.Write(mWorld.SavedName(mParent));
            w.Write(mPosition.x);
            w.Write(mPosition.y);
            w.Write(mPosition.z);
            w.Write(mRotation);
            w.Write(mSizeX);
            w.Write(mSizeZ);
            w.Write((int)mLotType);
            w.Write((int)ResidentialLotSubType);
            w.Write((int)CommercialLotSubType);
            w.Write(mAdditionalPropertyValue);
            w.Write(mBeautifulVistaBuf);
            w.Write(mNameKey);
            w.Write(mAddressKey);
            w.Write(mDescriptionKey);
            w.Write(mMasterLotId);
        }

        // Reads the lot; the name of its layer is returned in parentName.
        internal void Read(BinaryReader r, out string parentName)
        {
            base.Read(r);
            parentName = r.ReadString();
            mPosition = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
            mRotation = r.ReadSingle();
            mSizeX = r.ReadUInt32();
            mSizeZ = r.ReadUInt32();
            mLotType = (LotType)r.ReadInt32();
            ResidentialLotSubType = (ResidentialLotSubType)r.ReadInt32();
            CommercialLotSubType = (CommercialLotSubType)r.ReadInt32();
            mAdditionalPropertyValue = r.ReadSingle();
            mBeautifulVistaBuf = r.ReadSingle();
            mNameKey = r.ReadString();
            mAddressKey = r.ReadString();
            mDescriptionKey = r.ReadString();
            mMasterLotId = r.ReadUInt64();
        }
    }
}

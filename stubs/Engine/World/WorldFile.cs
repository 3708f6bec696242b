// Stand-in for the engine's world file (WorldWrap.Save, Load, Reload and the static world-file queries).
// A world file is one package (Sims3.CSHost.Package), written little-endian, holding:
//   type 0x57425744 "world": version, package id, name and details keys, thumbnail, world name and type,
//     sea level, ponds (seed and level), grid angle, fog, time and weather, camera, next id, the layer order
//     and the active layer (by resource name), and the global object manager;
//   type 0x57425452 "terrain": the heights, LOD parameters, painting layers with their opacity, the mask,
//     the routable map, road texture sets, road objects with their joins, and bridges;
//   type 0x57424C59 "layer:<name>" for each layer and type 0x57424C54 "lot:<name>" for each lot (the
//     instance is the 64-bit name hash): its id, name and objects, then the resource name of the layer
//     holding it ("" for none); a lot also its placement, size, type, sub-types, values, localized keys
//     and master lot.
// An unnamed layer or lot is saved under "<Layer|Lot>_<id>"; names are made unique. The package tool's
// merge copies these layer and lot resources between worlds.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Sims3.Math;
using Sims3.SimIFace;

namespace Sims3.CSHost
{
    public partial class WorldWrap
    {
        internal const uint kWorldResourceType = 0x57425744;
        internal const uint kTerrainResourceType = 0x57425452;
        internal const uint kLayerResourceType = 0x57424C59;
        internal const uint kLotResourceType = 0x57424C54;
        private const int kFileVersion = 1;

        private string mSavePath = string.Empty;
        private string mLoadSaveLog = string.Empty;
        private int mLoadSaveStatus;
        private Dictionary<ObjectManagerWrap, string> mSavedNames = new Dictionary<ObjectManagerWrap, string>();

        private static readonly ResourceKey kWorldKey = new ResourceKey(kWorldResourceType, 0, 0);
        private static readonly ResourceKey kTerrainKey = new ResourceKey(kTerrainResourceType, 0, 0);

        public string GetSaveFilePath()
        {
            return mSavePath;
        }

        public string GetLoadSaveLog()
        {
            return mLoadSaveLog;
        }

        // 0 success, 2 success with warnings, 3 failure.
        public int GetLoadSaveLogErrorStatus()
        {
            return mLoadSaveStatus;
        }

        // The layers and lots are inside the world file; it is not a packed world.
        public bool IsUsingSinglePackedFile()
        {
            return false;
        }

        // The world database is the world file itself.
        public void LoadWorldDB(string path)
        {
        }

        public void ShutdownWorldDB()
        {
        }

        // The resource name a layer or lot was last saved or loaded under ("" for none).
        internal string SavedName(ObjectManagerWrap objMgr)
        {
            string name;
            return objMgr != null && mSavedNames.TryGetValue(objMgr, out name) ? name : string.Empty;
        }

        private void NameResources()
        {
            mSavedNames.Clear();
            List<string> used = new List<string>();
            foreach (ObjectManagerWrap objMgr in Managers())
            {
                string prefix = objMgr is LotWrap ? "lot:" : "layer:";
                string name = prefix + (objMgr.Name.Length > 0 ? objMgr.Name : objMgr.TypeName + "_" + objMgr.Id);
                string unique = name;
                for (int n = 2; used.Contains(unique.ToLowerInvariant()); n++)
                {
                    unique = name + "#" + n;
                }
                used.Add(unique.ToLowerInvariant());
                mSavedNames[objMgr] = unique;
            }
        }

        private static byte[] Bytes(Action<BinaryWriter> write)
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                write(writer);
                writer.Flush();
                return stream.ToArray();
            }
        }

        private void Report(int status, string message)
        {
            mLoadSaveStatus = status;
            mLoadSaveLog = message;
            if (status == 3)
            {
                Log.gError(kLogCategory, "{0}", message);
            }
        }

        public bool Save(string path, eEndianType endianType)
        {
            try
            {
                NameResources();
                string temp = path + ".saving";
                File.Delete(temp);
                Package package = Package.Open(temp);
                package.Put(kWorldKey, Bytes(WriteWorld), "world");
                package.Put(kTerrainKey, Bytes(mTerrain.Write), "terrain");
                foreach (ObjectManagerWrap objMgr in Managers())
                {
                    string name = SavedName(objMgr);
                    uint type = objMgr is LotWrap ? kLotResourceType : kLayerResourceType;
                    package.Put(new ResourceKey(type, 0, Utils.HashString64(name)), Bytes(delegate(BinaryWriter w)
                    {
                        w.Write(objMgr.Id);
                        objMgr.Write(w);
                    }), name);
                }
                package.Save();
                File.Copy(temp, path, true);
                File.Delete(temp);
                // The world's folder beside the file holds its other files (World.ini, backups of them).
                Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)), Path.GetFileNameWithoutExtension(path)));
                mSavePath = path;
                ClearModified();
                Report(0, string.Empty);
                return true;
            }
            catch (Exception e)
            {
                Report(3, "Cannot save " + path + ": " + e.Message);
                return false;
            }
        }

        private void ClearModified()
        {
            mModified = false;
            mGlobal.ClearModified();
            foreach (ObjectManagerWrap objMgr in Managers())
            {
                objMgr.ClearModified();
            }
        }

        private void WriteWorld(BinaryWriter w)
        {
            w.Write(kFileVersion);
            w.Write(mPackageId.mHigh);
            w.Write(mPackageId.mLow);
            w.Write(mNameKey);
            w.Write(mDetailsKey);
            w.Write(mThumbnailPath);
            w.Write((int)mWorldName);
            w.Write((int)mWorldType);
            w.Write(mSea.mLevel);
            w.Write(mPonds.Count);
            foreach (PondWrap pond in mPonds)
            {
                w.Write(pond.mSeedX);
                w.Write(pond.mSeedZ);
                w.Write(pond.mLevel);
            }
            w.Write(mGridAngle);
            w.Write(mFog);
            w.Write(TimeOfDay);
            w.Write(TimeRate);
            w.Write(SeasonTime);
            w.Write(WeatherDreariness);
            w.Write(LotLightingSolversEnabled);
            if (Camera.Main != null)
            {
                mCameraSaved = true;
                mCameraPosition = Camera.Main.Position;
                mCameraTarget = Camera.Main.Target;
            }
            w.Write(mCameraSaved);
            foreach (Vector3 v in new Vector3[] { mCameraPosition, mCameraTarget })
            {
                w.Write(v.x);
                w.Write(v.y);
                w.Write(v.z);
            }
            w.Write(mNextId);
            w.Write(mLayers.Count);
            foreach (LayerWrap layer in mLayers)
            {
                w.Write(SavedName(layer));
            }
            w.Write(SavedName(mActive));
            mGlobal.Write(w);
        }

        // Opens the world as the file holds it; what was in this world before goes.
        public bool Load(string path)
        {
            byte[] world, terrain;
            Package package;
            try
            {
                package = Package.Open(path);
                world = package.Get(kWorldKey);
                terrain = package.Get(kTerrainKey);
            }
            catch (Exception e)
            {
                Report(3, "Cannot open " + path + ": " + e.Message);
                return false;
            }
            if (world == null || terrain == null || BitConverter.ToInt32(world, 0) != kFileVersion)
            {
                Report(3, path + " is not a world file of this editor");
                return false;
            }
            try
            {
                Clear();
                mTerrain.Read(new BinaryReader(new MemoryStream(terrain)));
                List<string> layerOrder = new List<string>();
                string activeName = ReadWorld(new BinaryReader(new MemoryStream(world)), layerOrder);
                List<string> warnings = new List<string>();
                List<KeyValuePair<LotWrap, string>> lots = new List<KeyValuePair<LotWrap, string>>();
                foreach (ResourceKey key in package.Keys)
                {
                    if (key.mType != kLayerResourceType && key.mType != kLotResourceType)
                    {
                        continue;
                    }
                    BinaryReader r = new BinaryReader(new MemoryStream(package.Get(key)));
                    ulong id = r.ReadUInt64();
                    if (id == 0 || GetObjectManagerGivenId(id) != null)
                    {
                        warnings.Add(package.GetName(key) + " takes a new id");
                        id = NewId();
                    }
                    mNextId = System.Math.Max(mNextId, id + 1);
                    if (key.mType == kLayerResourceType)
                    {
                        LayerWrap layer = new LayerWrap(this, id);
                        layer.Read(r);
                        mLayers.Add(layer);
                        mSavedNames[layer] = package.GetName(key);
                    }
                    else
                    {
                        LotWrap lot = new LotWrap(this, id, new tNewLotDescription());
                        string parentName;
                        lot.Read(r, out parentName);
                        mLots.Add(lot);
                        mSavedNames[lot] = package.GetName(key);
                        lots.Add(new KeyValuePair<LotWrap, string>(lot, parentName));
                    }
                }
                mLayers.Sort(delegate(LayerWrap a, LayerWrap b)
                {
                    return Order(layerOrder, SavedName(a)).CompareTo(Order(layerOrder, SavedName(b)));
                });
                foreach (KeyValuePair<LotWrap, string> lot in lots)
                {
                    LayerWrap layer = mLayers.Find(delegate(LayerWrap l) { return SavedName(l) == lot.Value; });
                    if (layer == null && lot.Value.Length > 0)
                    {
                        warnings.Add(SavedName(lot.Key) + " has lost its layer " + lot.Value);
                    }
                    PutLot(lot.Key, layer);
                }
                mActive = mLayers.Find(delegate(LayerWrap l) { return SavedName(l) == activeName; }) ?? mGlobal;
                foreach (LayerWrap layer in mLayers.ToArray())
                {
                    LayerWrap parent = mLayers.Find(delegate(LayerWrap l) { return SavedName(l) == layer.mParentName; });
                    if (parent != null)
                    {
                        parent.AddReference(layer);
                    }
                }
                mSavePath = path;
                ClearModified();
                Report(warnings.Count > 0 ? 2 : 0, string.Join(Environment.NewLine, warnings.ToArray()));
                sCurrent = this;
                mCameraPending = true;
                ShowWorld();
                return true;
            }
            catch (IOException e)
            {
                Clear();
                Report(3, path + " is damaged: " + e.Message);
                return false;
            }
        }

        private static int Order(List<string> order, string name)
        {
            int index = order.IndexOf(name);
            return index >= 0 ? index : order.Count;
        }

        // Reads the world resource; returns the active layer's resource name.
        private string ReadWorld(BinaryReader r, List<string> layerOrder)
        {
            r.ReadInt32();
            mPackageId = new PackageId(r.ReadUInt64(), r.ReadUInt64());
            mNameKey = r.ReadString();
            mDetailsKey = r.ReadString();
            mThumbnailPath = r.ReadString();
            mWorldName = (WorldName)r.ReadInt32();
            mWorldType = (WorldType)r.ReadInt32();
            mSea.mLevel = r.ReadSingle();
            for (int count = r.ReadInt32(); count > 0; count--)
            {
                PondWrap pond = CreateNewPond();
                bool vanished = false;
                if (pond.SetWaterLevel(r.ReadInt32(), r.ReadInt32(), r.ReadSingle(), ref vanished))
                {
                    AddPond(pond);
                }
            }
            mGridAngle = r.ReadInt32();
            mFog = r.ReadBoolean();
            TimeOfDay = r.ReadSingle();
            TimeRate = r.ReadSingle();
            SeasonTime = r.ReadSingle();
            WeatherDreariness = r.ReadSingle();
            LotLightingSolversEnabled = r.ReadBoolean();
            mCameraSaved = r.ReadBoolean();
            mCameraPosition = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
            mCameraTarget = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
            mNextId = r.ReadUInt64();
            for (int count = r.ReadInt32(); count > 0; count--)
            {
                layerOrder.Add(r.ReadString());
            }
            string activeName = r.ReadString();
            mGlobal.Read(r);
            return activeName;
        }

        public bool Reload()
        {
            return !string.IsNullOrEmpty(mSavePath) && File.Exists(mSavePath) && Load(mSavePath);
        }

        // Reads the layer or lot back from the world file; it keeps its id and layer.
        internal bool ReloadManager(ObjectManagerWrap objMgr)
        {
            string name = SavedName(objMgr);
            if (name.Length == 0 || !File.Exists(mSavePath))
            {
                return false;
            }
            Package package = Package.Open(mSavePath);
            foreach (ResourceKey key in package.Keys)
            {
                if ((key.mType == kLayerResourceType || key.mType == kLotResourceType) && package.GetName(key) == name)
                {
                    BinaryReader r = new BinaryReader(new MemoryStream(package.Get(key)));
                    r.ReadUInt64();
                    LotWrap lot = objMgr as LotWrap;
                    string parentName;
                    if (lot != null)
                    {
                        lot.Read(r, out parentName);
                    }
                    else
                    {
                        objMgr.Read(r);
                    }
                    objMgr.ClearModified();
                    return true;
                }
            }
            return false;
        }

        // The world resource of a world file, positioned after the package id; null if there is none.
        private static BinaryReader ReadHeader(string worldFile, out PackageId packageId)
        {
            packageId = new PackageId();
            try
            {
                byte[] world = File.Exists(worldFile) ? Package.Open(worldFile).Get(kWorldKey) : null;
                if (world == null)
                {
                    return null;
                }
                BinaryReader r = new BinaryReader(new MemoryStream(world));
                r.ReadInt32();
                packageId = new PackageId(r.ReadUInt64(), r.ReadUInt64());
                return r;
            }
            catch (IOException)
            {
                return null;
            }
        }

        // The header strings in order: name key, details key, thumbnail path.
        private static string ReadHeaderString(string worldFile, int index)
        {
            PackageId packageId;
            BinaryReader r = ReadHeader(worldFile, out packageId);
            string value = string.Empty;
            for (int i = 0; r != null && i <= index; i++)
            {
                value = r.ReadString();
            }
            return value;
        }

        public static string GetLocalizedNameKey(string worldFile)
        {
            return ReadHeaderString(worldFile, 0);
        }

        public static string GetLocalizedDetailsKey(string worldFile)
        {
            return ReadHeaderString(worldFile, 1);
        }

        public static string GetThumbnailFilePath(string worldFile)
        {
            return ReadHeaderString(worldFile, 2);
        }

        // The world's thumbnail is a 256 x 256 image of 24 or 32-bit colour (as the editor's Add Description
        // asks for).
        public static bool IsThumbnailValid(string worldFile)
        {
            string thumbnail = GetThumbnailFilePath(worldFile);
            try
            {
                using (Image image = Image.FromFile(thumbnail))
                {
                    PixelFormat format = image.PixelFormat;
                    return image.Width == 256 && image.Height == 256 &&
                        (format == PixelFormat.Format24bppRgb || format == PixelFormat.Format32bppRgb || format == PixelFormat.Format32bppArgb);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        // (0, 0) if the file is not a world file.
        public static PackageId GetPackageId(string worldFile)
        {
            PackageId packageId;
            ReadHeader(worldFile, out packageId);
            return packageId;
        }

        // A packed world is a package of game content holding a world (what the world export writes).
        public static bool IsSinglePackedWorldFile(string worldFile)
        {
            try
            {
                return Package.Open(worldFile).Keys.Exists(delegate(ResourceKey key) { return key.mType == ContentManager.kWorldType; });
            }
            catch (IOException)
            {
                return false;
            }
        }
    }
}

// Stand-in for the engine's world (Sims3.CSHost.WorldWrap): the terrain, sea and ponds, the global object
// manager, the layers and the lots on them, the world's names and settings; picking through the main
// camera; nothing is drawn. Saving and loading are in WorldFile.cs. The last world made, initialised or
// loaded is the one the static members (Pick, GetScreenCoordinates, DestroyGameObject) work on.
using System;
using System.Collections.Generic;
using System.IO;
using Sims3.Math;
using Sims3.SimIFace;

namespace Sims3.CSHost
{
    public partial class WorldWrap : IDisposable
    {
        private const string kLogCategory = "World";

        internal static WorldWrap sCurrent;

        internal WorldTerrainWrap mTerrain;
        private SeaWrap mSea = new SeaWrap();
        internal List<PondWrap> mPonds = new List<PondWrap>();
        internal LayerWrap mGlobal;
        internal List<LayerWrap> mLayers = new List<LayerWrap>();
        internal List<LotWrap> mLots = new List<LotWrap>();
        private ObjectManagerWrap mActive;
        // Layer and lot ids lie above every game object id, so the two never name the same thing.
        private const ulong kFirstManagerId = 1UL << 48;
        private ulong mNextId = kFirstManagerId;
        private bool mModified;
        private string mNameKey = string.Empty;
        private string mDetailsKey = string.Empty;
        private string mThumbnailPath = string.Empty;
        private WorldName mWorldName;
        private WorldType mWorldType;
        private PackageId mPackageId;
        private int mGridAngle;
        private bool mFog = true;
        // The camera the world shows through: set on the main camera once there is one.
        private bool mCameraPending;
        private bool mCameraSaved;
        private Vector3 mCameraPosition;
        private Vector3 mCameraTarget;

        static WorldWrap()
        {
            TreeComponent.sTerrainHeight = delegate(float x, float z)
            {
                float h = sCurrent != null ? sCurrent.GetTerrainHeight(x, z) : float.NaN;
                return float.IsNaN(h) ? 0.0f : h;
            };
        }

        public WorldWrap()
        {
            mTerrain = new WorldTerrainWrap(this);
            Clear();
            sCurrent = this;
        }

        private void Clear()
        {
            if (mGlobal != null)
            {
                mGlobal.DestroyObjects();
            }
            foreach (ObjectManagerWrap objMgr in Managers())
            {
                objMgr.DestroyObjects();
            }
            mGlobal = new LayerWrap(this, 0);
            mLayers.Clear();
            mLots.Clear();
            mPonds.Clear();
            mActive = mGlobal;
            mNextId = kFirstManagerId;
            mSea.mLevel = 0.0f;
            mNameKey = mDetailsKey = mThumbnailPath = mSavePath = string.Empty;
            mWorldName = default(WorldName);
            mWorldType = default(WorldType);
            mPackageId = new PackageId();
            mCameraSaved = false;
            mModified = false;
        }

        public float TimeOfDay { get; set; }

        public float TimeRate { get; set; }

        public float SeasonTime { get; set; }

        public float WeatherDreariness { get; set; }

        public bool LotLightingSolversEnabled { get; set; }

        public uint NumberObjectManagers
        {
            get { return (uint)mLayers.Count; }
        }

        internal ulong NewId()
        {
            return mNextId++;
        }

        // The layers and lots.
        internal List<ObjectManagerWrap> Managers()
        {
            List<ObjectManagerWrap> managers = new List<ObjectManagerWrap>(mLayers);
            for (int i = 0; i < managers.Count; i++)
            {
                managers.AddRange(((LayerWrap)managers[i]).mSubLayers.ToArray());
            }
            managers.AddRange(mLots.ToArray());
            return managers;
        }

        // A flat terrain of the image's size (one vertex per pixel, gridScale apart), each grey level
        // 0..255 giving 0..heightScale, painted with the base layer.
        public bool InitFromImage(string path, float heightScale, float gridScale, string baseTexture, uint terrainType, ResourceKey baseTextureKey)
        {
            int width = 0, height = 0;
            byte[] grey = WorldTerrainWrap.ReadGreyImage(path, ref width, ref height);
            if (grey == null || width < 2 || height < 2)
            {
                Log.gError(kLogCategory, "{0} is not a height map image", path);
                return false;
            }
            Clear();
            mTerrain.Init(width, height, gridScale, heightScale);
            SetHeights(grey);
            mTerrain.AddPaintingLayer(baseTextureKey, baseTexture, terrainType, Path.GetFileName(baseTexture ?? string.Empty));
            byte[] guid = Guid.NewGuid().ToByteArray();
            mPackageId = new PackageId(BitConverter.ToUInt64(guid, 0), BitConverter.ToUInt64(guid, 8));
            mModified = true;
            sCurrent = this;
            mCameraPending = true;
            ShowWorld();
            return true;
        }

        private void SetHeights(byte[] grey)
        {
            for (int k = 0; k < grey.Length; k++)
            {
                mTerrain.mHeights[k] = grey[k] / 255.0f * mTerrain.mHeightScale;
            }
            mTerrain.HeightsChanged();
        }

        public bool ImportHeightImage(string path)
        {
            int width = mTerrain.mSizeX, height = mTerrain.mSizeZ;
            byte[] grey = mTerrain.IsValid ? WorldTerrainWrap.ReadGreyImage(path, ref width, ref height) : null;
            if (grey == null)
            {
                return false;
            }
            SetHeights(grey);
            return true;
        }

        // The heights as 8-bit grey levels (0..heightScale to 0..255) in an image of the terrain's size.
        public bool SaveHeightImage(string path)
        {
            if (!mTerrain.IsValid)
            {
                return false;
            }
            byte[] grey = new byte[mTerrain.mHeights.Length];
            for (int k = 0; k < grey.Length; k++)
            {
                grey[k] = (byte)System.Math.Max(0.0, System.Math.Min(255.0, System.Math.Round(mTerrain.mHeights[k] / mTerrain.mHeightScale * 255.0)));
            }
            return WorldTerrainWrap.WriteGreyImage(path, grey, mTerrain.mSizeX, mTerrain.mSizeZ);
        }

        // Whether the file is a PNG of 16-bit grey levels (this editor reads and writes 8-bit ones).
        public static bool IsImage16bppGrayscale(string path)
        {
            try
            {
                byte[] header = new byte[26];
                using (FileStream file = File.OpenRead(path))
                {
                    if (file.Read(header, 0, header.Length) != header.Length)
                    {
                        return false;
                    }
                }
                return header[1] == 'P' && header[2] == 'N' && header[3] == 'G' && header[24] == 16 && header[25] == 0;
            }
            catch (IOException)
            {
                return false;
            }
        }

        public bool ImportBlendLayerMap(byte layer, string path)
        {
            return mTerrain.ImportMap(layer, path);
        }

        public bool ExportBlendLayerMap(byte layer, string path)
        {
            return mTerrain.ExportMap(layer, path);
        }

        public bool ImportMaskLayerMap(string path)
        {
            return mTerrain.ImportMap(WorldTerrainWrap.kMaskMap, path);
        }

        public bool ExportMaskLayerMap(string path)
        {
            return mTerrain.ExportMap(WorldTerrainWrap.kMaskMap, path);
        }

        public void Shutdown()
        {
            Dispose();
        }

        // Removes the world's objects; the world is empty afterwards.
        public void Dispose()
        {
            Clear();
            mTerrain.Init(0, 0, 1.0f, 1.0f);
            if (sCurrent == this)
            {
                sCurrent = null;
            }
        }

        public Vector3 GetCenter()
        {
            float x = mTerrain.MaxX / 2.0f, z = mTerrain.MaxZ / 2.0f;
            float y = mTerrain.GetHeight(x, z);
            return new Vector3(x, float.IsNaN(y) ? 0.0f : y, z);
        }

        // NaN off the terrain.
        public float GetTerrainHeight(float x, float z)
        {
            return mTerrain.GetHeight(x, z);
        }

        // The height of the ground or of the sea or pond water over it.
        public float GetTerrainHeightAboveWater(float x, float z)
        {
            float height = mTerrain.GetHeight(x, z);
            if (float.IsNaN(height))
            {
                return height;
            }
            height = System.Math.Max(height, mSea.mLevel);
            PondWrap pond = GetPondAtVertex(x, z);
            return pond != null ? System.Math.Max(height, pond.mLevel) : height;
        }

        public Vector3 GetTerrainNormal(float x, float z)
        {
            return mTerrain.GetNormal(x, z);
        }

        public SeaWrap GetSea()
        {
            return mSea;
        }

        public WorldTerrainWrap GetTerrain()
        {
            return mTerrain;
        }

        // The world's clock runs with game time, TimeRate game seconds a second.
        public void Update(float deltaRealTime, float deltaGameTime)
        {
            TimeOfDay = (TimeOfDay + deltaGameTime * TimeRate / 3600.0f) % 24.0f;
            ShowWorld();
        }

        // Puts the main camera (once there is one) where the world was last seen, or over the whole terrain.
        private void ShowWorld()
        {
            Camera camera = Camera.Main;
            if (camera == null || !mCameraPending || !mTerrain.IsValid)
            {
                return;
            }
            if (mCameraSaved)
            {
                camera.LookAt(mCameraPosition, mCameraTarget);
            }
            else
            {
                camera.Frame(new Vector3(0.0f, 0.0f, 0.0f), new Vector3(mTerrain.MaxX, mTerrain.mHeightScale, mTerrain.MaxZ));
            }
            mCameraPending = false;
        }

        public ObjectManagerWrap GetGlobalObjectManager()
        {
            return mGlobal;
        }

        public ObjectManagerWrap GetActiveObjectManager()
        {
            return mActive;
        }

        public void SetActiveObjectManager(ObjectManagerWrap objMgr)
        {
            if (objMgr != null)
            {
                mActive = objMgr;
            }
        }

        public LayerWrap CreateNewLayer()
        {
            return new LayerWrap(this, NewId());
        }

        // Not in the world until a layer takes it (LayerWrap.AddReference or AddObjectManager).
        public LotWrap CreateNewLot(ref tNewLotDescription description)
        {
            return new LotWrap(this, NewId(), description);
        }

        // A layer joins the world's layers; a lot joins the active layer.
        public void AddObjectManager(ObjectManagerWrap objMgr)
        {
            LayerWrap layer = objMgr as LayerWrap;
            LotWrap lot = objMgr as LotWrap;
            if (layer != null && layer != mGlobal && !mLayers.Contains(layer))
            {
                DetachLayer(layer);
                mLayers.Add(layer);
            }
            else if (lot != null && lot.mParent == null)
            {
                PutLot(lot, mActive != mGlobal ? mActive as LayerWrap : null);
            }
        }

        // Takes the layer out of the layer that holds it.
        internal void DetachLayer(LayerWrap layer)
        {
            if (layer.mParent != null)
            {
                layer.mParent.mSubLayers.Remove(layer);
                layer.mParent = null;
            }
            mLayers.Remove(layer);
        }

        // Puts the lot in the world, on the layer.
        internal void PutLot(LotWrap lot, LayerWrap layer)
        {
            if (lot.mParent != null)
            {
                lot.mParent.mLots.Remove(lot);
            }
            lot.mParent = layer;
            if (layer != null)
            {
                layer.mLots.Add(lot);
            }
            if (!mLots.Contains(lot))
            {
                mLots.Add(lot);
            }
        }

        // A layer leaves with its lots and layers.
        public void RemoveObjectManager(ObjectManagerWrap objMgr)
        {
            LayerWrap layer = objMgr as LayerWrap;
            LotWrap lot = objMgr as LotWrap;
            if (lot != null)
            {
                if (lot.mParent != null)
                {
                    lot.mParent.mLots.Remove(lot);
                }
                lot.mParent = null;
                mLots.Remove(lot);
            }
            else if (layer != null && Managers().Contains(layer))
            {
                DetachLayer(layer);
                foreach (LotWrap layerLot in layer.mLots.ToArray())
                {
                    RemoveObjectManager(layerLot);
                }
                foreach (LayerWrap subLayer in layer.mSubLayers.ToArray())
                {
                    RemoveObjectManager(subLayer);
                }
                if (mActive == layer)
                {
                    mActive = mGlobal;
                }
            }
        }

        public void DeleteNewLot(LotWrap lot)
        {
            if (lot != null)
            {
                RemoveObjectManager(lot);
                lot.DestroyObjects();
            }
        }

        public ObjectManagerWrap GetObjectManagerAtIndex(uint index)
        {
            return index < mLayers.Count ? mLayers[(int)index] : null;
        }

        public ObjectManagerWrap GetObjectManagerGivenId(ulong id)
        {
            return Managers().Find(delegate(ObjectManagerWrap m) { return m.Id == id; });
        }

        public bool IsModified()
        {
            return mModified;
        }

        public void SetModified()
        {
            mModified = true;
        }

        public LotWrap GetLotAtLocation(float x, float z)
        {
            return mLots.Find(delegate(LotWrap lot) { return lot.Contains(x, z); });
        }

        public bool IsWorldPosOnAnyLot(float x, float z)
        {
            return GetLotAtLocation(x, z) != null;
        }

        public bool IsValidLotLocation(ref Vector2 corner0, ref Vector2 corner1, ref Vector2 corner2, ref Vector2 corner3)
        {
            return IsFreeArea(new Vector2[] { corner0, corner1, corner2, corner3 }, null);
        }

        // Whether the four-cornered area lies on the terrain without overlapping a lot (other than except).
        private bool IsFreeArea(Vector2[] corners, LotWrap except)
        {
            foreach (Vector2 corner in corners)
            {
                if (float.IsNaN(mTerrain.GetHeight(corner.x, corner.y)))
                {
                    return false;
                }
            }
            foreach (LotWrap lot in mLots)
            {
                if (lot != except && Overlap(corners, lot.CornersAt(lot.mPosition, lot.mRotation)))
                {
                    return false;
                }
            }
            return true;
        }

        // Whether two convex quadrilaterals overlap by more than a touch (separating axis test).
        private static bool Overlap(Vector2[] a, Vector2[] b)
        {
            foreach (Vector2[] shape in new Vector2[][] { a, b })
            {
                for (int e = 0; e < 4; e++)
                {
                    Vector2 edge = shape[(e + 1) % 4] - shape[e];
                    Vector2 axis = new Vector2(-edge.y, edge.x);
                    float minA = float.MaxValue, maxA = float.MinValue, minB = float.MaxValue, maxB = float.MinValue;
                    for (int c = 0; c < 4; c++)
                    {
                        float pa = Vector2.DotProduct(a[c], axis), pb = Vector2.DotProduct(b[c], axis);
                        minA = System.Math.Min(minA, pa);
                        maxA = System.Math.Max(maxA, pa);
                        minB = System.Math.Min(minB, pb);
                        maxB = System.Math.Max(maxB, pb);
                    }
                    float tolerance = 1e-3f * axis.Length();
                    if (maxA <= minB + tolerance || maxB <= minA + tolerance)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        // Fails (and nothing moves) if the lot would leave the terrain or overlap another lot.
        public bool MoveLot(LotWrap lot, ref Vector3 position, float rotation, bool keepTerrain)
        {
            if (lot == null || !IsFreeArea(lot.CornersAt(position, rotation), lot))
            {
                return false;
            }
            lot.MoveTo(ref position, rotation, keepTerrain);
            return true;
        }

        // Drawing only.
        public void OutlineSelectedLot(LotWrap lot)
        {
        }

        public void OutlineAllLots()
        {
        }

        public void OutlineLotTemplate(LotWrap lot, ref Vector3 position, float rotation, bool testSelf)
        {
        }

        // The snap grid has cells of the terrain's grid size, turned by the grid angle (degrees): a point
        // snaps to the nearest grid corner, or to the middle of its cell.
        public bool GetSnapPosition(Vector3 position, ref Vector3 snapped, bool toCenter)
        {
            if (!mTerrain.IsValid)
            {
                return false;
            }
            float g = mTerrain.mGridScale;
            Vector3 local = LotWrap.RotationY(Geometry.Radians(mGridAngle)).TransformVector(position);
            local.x = toCenter ? ((float)System.Math.Floor(local.x / g) + 0.5f) * g : (float)System.Math.Round(local.x / g) * g;
            local.z = toCenter ? ((float)System.Math.Floor(local.z / g) + 0.5f) * g : (float)System.Math.Round(local.z / g) * g;
            snapped = LotWrap.RotationY(-Geometry.Radians(mGridAngle)).TransformVector(local);
            float ground = mTerrain.GetHeight(snapped.x, snapped.z);
            snapped.y = float.IsNaN(ground) ? position.y : ground;
            return true;
        }

        // Moves position (the lot's corner) so that the lot's nearest corner meets the nearest corner of a
        // lot within searchRadius, if they are within threshold of each other.
        public bool GetSnapToLotPosition(ObjectManagerWrap objMgr, ref Vector3 position, float threshold, float searchRadius)
        {
            LotWrap moving = objMgr as LotWrap;
            if (moving == null)
            {
                return false;
            }
            Vector2 from = new Vector2(position.x, position.z);
            Vector2 shift = new Vector2();
            float best = threshold;
            bool snapped = false;
            foreach (LotWrap lot in mLots)
            {
                Vector2 lotCorner = new Vector2(lot.mPosition.x, lot.mPosition.z);
                if (lot == moving || (lotCorner - from).Length() > searchRadius + lot.GetBoundingShereRadius() * 2.0f)
                {
                    continue;
                }
                foreach (Vector2 corner in moving.CornersAt(position, moving.mRotation))
                {
                    foreach (Vector2 other in lot.CornersAt(lot.mPosition, lot.mRotation))
                    {
                        float d = (other - corner).Length();
                        if (d <= best)
                        {
                            best = d;
                            snapped = true;
                            shift = other - corner;
                        }
                    }
                }
            }
            position.x += shift.x;
            position.z += shift.y;
            return snapped;
        }

        public bool SetGridActive(bool active)
        {
            return true;
        }

        public int GetGridRotationAngle()
        {
            return mGridAngle;
        }

        public void SetGridRotationAngle(int degrees)
        {
            mGridAngle = degrees;
        }

        public PondWrap CreateNewPond()
        {
            return new PondWrap(this);
        }

        public bool AddPond(PondWrap pond)
        {
            if (pond == null || mPonds.Contains(pond) || pond.mVertices.Count == 0)
            {
                return false;
            }
            mPonds.Add(pond);
            return true;
        }

        public void RemovePond(PondWrap pond)
        {
            mPonds.Remove(pond);
        }

        // The pond over the vertex nearest world (x, z).
        public PondWrap GetPondAtVertex(float x, float z)
        {
            int i, j;
            if (!mTerrain.ToVertex(x, z, out i, out j))
            {
                return null;
            }
            return mPonds.Find(delegate(PondWrap pond) { return pond.mVertices.Contains(j * mTerrain.mSizeX + i); });
        }

        public PondWrap GetPondById(uint index)
        {
            return index < mPonds.Count ? mPonds[(int)index] : null;
        }

        public uint GetPondsCount()
        {
            return (uint)mPonds.Count;
        }

        // The pond's smallest and largest vertex (i, j).
        public bool GetPondRect(uint index, ref Vector2 min, ref Vector2 max)
        {
            PondWrap pond = GetPondById(index);
            if (pond == null || pond.mVertices.Count == 0)
            {
                return false;
            }
            min.Set(float.MaxValue, float.MaxValue);
            max.Set(float.MinValue, float.MinValue);
            foreach (int k in pond.mVertices)
            {
                Vector2 v = new Vector2(k % mTerrain.mSizeX, k / mTerrain.mSizeX);
                min = Vector2.Min(min, v);
                max = Vector2.Max(max, v);
            }
            return true;
        }

        public void StartLayerPaintBrushApply(byte lowestLayer)
        {
            mTerrain.StartPaint(lowestLayer, true);
        }

        public bool ApplyLayerPaintBrush(ref TerrainPaintBrushParams brush, uint paintModes)
        {
            return mTerrain.PaintLayerDab(ref brush, paintModes);
        }

        public void FinishLayerPaintBrushApply()
        {
            mTerrain.FinishPaint();
        }

        public void StartMaskPaint()
        {
            mTerrain.StartPaint(WorldTerrainWrap.kMaskMap, false);
        }

        public void ApplyMaskPaint(ref TerrainPaintBrushParams brush)
        {
            mTerrain.PaintMaskDab(ref brush);
        }

        public void FinishMaskPaint()
        {
            mTerrain.FinishPaint();
        }

        public void StartRoutableSurfacePaint()
        {
            mTerrain.StartPaint(WorldTerrainWrap.kRoutableMap, false);
        }

        public void ApplyRoutableSurfacePaint(ref TerrainPaintBrushParams brush)
        {
            mTerrain.PaintRoutableDab(ref brush);
        }

        public void FinishRoutableSurfacePaint()
        {
            mTerrain.FinishPaint();
        }

        public void UndoLayerPaint()
        {
            mTerrain.UndoPaint();
        }

        public void RedoLayerPaint()
        {
            mTerrain.RedoPaint();
        }

        public void InvertMaskWeight()
        {
            mTerrain.InvertMask();
        }

        public void LockRoadObject(RoadObject road, bool locked)
        {
            mTerrain.LockRoadObject(road, locked);
        }

        // Drawing, routing and weather only: nothing is drawn and sims do not route in the editor.
        public void SetRoutableSurfaceVisible(bool visible)
        {
        }

        public void SetRoutableSurfaceOpacity(float opacity)
        {
        }

        public void ShowPhysicallyUnroutableTerrain(bool show)
        {
        }

        public void ShowBrushVisual(bool show)
        {
        }

        public void SetBrushVisualPos(float x, float z)
        {
        }

        public void SetBrushVisualSize(float size)
        {
        }

        public void SetBrushVisualShape(int shape)
        {
        }

        public void ShowChunkBoundaries(bool show)
        {
        }

        public void ActivateSwarmRenderer()
        {
        }

        public void DrawRoutingData()
        {
        }

        public void RebuildRoutingData()
        {
        }

        public void TriggerCloudChange()
        {
        }

        // The render panel the world is drawn on (the one given to App.InitApp).
        public static IntPtr GetCanvasHWND()
        {
            return App.CanvasHWND;
        }

        // The game's registry of the worlds it keeps in its user data folder.
        public static WorldRegistry RegistryDataLayer
        {
            get { return sRegistry; }
        }

        private static WorldRegistry sRegistry = new WorldRegistry();

        public static void EnableInGameAds(bool enable)
        {
        }

        public void EnableFog(bool enable)
        {
            mFog = enable;
        }

        public bool IsFogEnabled()
        {
            return mFog;
        }

        public string GetLocalizedNameKey()
        {
            return mNameKey;
        }

        public void SetLocalizedNameKey(string key)
        {
            mNameKey = key ?? string.Empty;
        }

        public string GetLocalizedDetailsKey()
        {
            return mDetailsKey;
        }

        public void SetLocalizedDetailsKey(string key)
        {
            mDetailsKey = key ?? string.Empty;
        }

        public string GetThumbnailFilePath()
        {
            return mThumbnailPath;
        }

        public void SetThumbnailFilePath(string path)
        {
            mThumbnailPath = path ?? string.Empty;
        }

        // A new preset name resets the localized name.
        public void SetWorldName(WorldName name)
        {
            if (name != mWorldName)
            {
                mNameKey = string.Empty;
            }
            mWorldName = name;
        }

        public WorldName GetWorldName()
        {
            return mWorldName;
        }

        public void SetWorldType(WorldType type)
        {
            mWorldType = type;
        }

        public WorldType GetWorldType()
        {
            return mWorldType;
        }

        // The editor makes no save games.
        public string[] GetSaveGameList()
        {
            return null;
        }

        public static bool ImportFromSaveGame(ObjectManagerWrap objMgr, string saveGameName)
        {
            return false;
        }

        // Removes the object from the world and from its manager.
        public static bool DestroyGameObject(GameObject gameObject)
        {
            if (gameObject == null)
            {
                return false;
            }
            if (sCurrent != null)
            {
                sCurrent.mGlobal.RemoveObjectFromManagerAndScene(gameObject.ObjectId);
                foreach (ObjectManagerWrap objMgr in sCurrent.Managers())
                {
                    objMgr.RemoveObjectFromManagerAndScene(gameObject.ObjectId);
                }
            }
            gameObject.Destroy();
            return true;
        }

        // What the render-panel pixel (x, y) shows: the terrain (and the water over it if asked for) for the
        // terrain layers, the nearest game object for the object layers.
        public static bool Pick(int x, int y, CollisionLayer layer, ref RayCastHit hit, bool tryPickWater)
        {
            WorldWrap world = sCurrent;
            Camera camera = Camera.Main;
            Vector3 origin, dir;
            if (world == null || camera == null || !camera.ScreenToRay(x, y, out origin, out dir))
            {
                return false;
            }
            float best = float.MaxValue, t;
            ulong id = GameObject.kBadObjectId;
            if ((layer & CollisionLayer.Terrain) != 0)
            {
                if (world.mTerrain.RayHit(origin, dir, out t))
                {
                    best = t;
                }
                if (tryPickWater && world.RayHitWater(origin, dir, out t) && t < best)
                {
                    best = t;
                }
            }
            if ((layer & CollisionLayer.kObject) != 0)
            {
                List<ObjectManagerWrap> managers = world.Managers();
                managers.Add(world.mGlobal);
                foreach (ObjectManagerWrap objMgr in managers)
                {
                    foreach (GameObject gameObject in objMgr.mObjects)
                    {
                        if (gameObject.Valid && gameObject.RayHit(origin, dir, out t) && t < best)
                        {
                            best = t;
                            id = gameObject.ObjectId;
                        }
                    }
                }
            }
            if (best == float.MaxValue)
            {
                return false;
            }
            hit.mPoint = origin + dir * best;
            hit.mObjectId = id;
            return true;
        }

        // The terrain point under the render-panel pixel.
        internal bool PickTerrain(int x, int y, ref Vector3 point)
        {
            Vector3 origin, dir;
            float t;
            if (Camera.Main == null || !Camera.Main.ScreenToRay(x, y, out origin, out dir) || !mTerrain.RayHit(origin, dir, out t))
            {
                return false;
            }
            point = origin + dir * t;
            return true;
        }

        // Where the ray meets the sea or a pond's surface over lower ground.
        private bool RayHitWater(Vector3 origin, Vector3 dir, out float distance)
        {
            distance = float.MaxValue;
            List<float> levels = new List<float>();
            levels.Add(mSea.mLevel);
            foreach (PondWrap pond in mPonds)
            {
                levels.Add(pond.mLevel);
            }
            for (int n = 0; n < levels.Count; n++)
            {
                float t = (levels[n] - origin.y) / dir.y;
                if (dir.y >= 0.0f || t < 0.0f || t >= distance)
                {
                    continue;
                }
                Vector3 p = origin + dir * t;
                float ground = mTerrain.GetHeight(p.x, p.z);
                if (!float.IsNaN(ground) && ground < levels[n] && (n == 0 || mPonds[n - 1] == GetPondAtVertex(p.x, p.z)))
                {
                    distance = t;
                }
            }
            return distance < float.MaxValue;
        }

        public static bool GetScreenCoordinates(ref Vector3 worldPosition, ref Vector2 screenPosition)
        {
            Vector2 screen;
            if (Camera.Main == null || !Camera.Main.WorldToScreen(worldPosition, out screen))
            {
                return false;
            }
            screenPosition = screen;
            return true;
        }

        public void GetCameraParams(ref Vector3 position, ref Vector3 target)
        {
            if (Camera.Main != null)
            {
                position = Camera.Main.Position;
                target = Camera.Main.Target;
            }
        }

        public void SetCameraParams(ref Vector3 position, ref Vector3 target)
        {
            if (Camera.Main != null)
            {
                Camera.Main.LookAt(position, target);
            }
        }

        // Looks at the target from the camera's direction, far enough back to see the radius around it.
        public void RequestCameraMove(ref Vector3 target, float radius)
        {
            Camera camera = Camera.Main;
            if (camera != null)
            {
                Vector3 back = camera.Position - camera.Target;
                back.Normalize();
                camera.LookAt(target + back * System.Math.Max(radius * 3.0f, 10.0f), target);
            }
        }
    }
}

namespace Sims3.CSHost
{
    // Stand-in for the game's registry of the worlds in its user data "worlds" folder: a world is kept
    // there under its name with the world file extension.
    public class WorldRegistry
    {
        public string GetWorldFilenameByName(string worldName)
        {
            return worldName + ".world";
        }
    }
}

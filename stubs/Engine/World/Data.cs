// Stand-in for the engine's world data types (Sims3.SimIFace and Sims3.CSHost enums and structs the world
// wrappers pass: CollisionLayer, LotType, lot sub-types, TerrainTypes, RayCastHit, brush parameters...).
// Enums the editor localizes by name carry the names of the string table's keys.
using System;
using Sims3.Math;
using Sims3.SimIFace;

namespace Sims3.SimIFace
{
    // What World.Pick hits: the terrain spellings all mean the terrain (and water, when asked for),
    // EditTown and VeryLarge the world's objects.
    [Flags]
    public enum CollisionLayer : uint
    {
        Terrain = 0x1,
        Ground = Terrain,
        RawTerrain = Terrain,
        kTerrain = Terrain,
        kCollisionLayerTerrain = Terrain,
        kCollisionLayerLandform = Terrain,
        CollisionMask_AllTerrain = Terrain,
        EditTown = 0x2,
        VeryLarge = 0x4,
        kObject = EditTown | VeryLarge,
        kFull = Terrain | kObject
    }

    public enum LotType
    {
        Residential,
        Commercial,
        Tutorial
    }

    public enum ResidentialLotSubType
    {
        kResidentialUndefined,
        kEP1_PlayerOwnable,
        kEP1_Residential_TownieOnly
    }

    public enum CommercialLotSubType
    {
        kCommercialUndefined,
        kArtGallery,
        kBeach,
        kBigPark,
        kBigShop,
        kCityHall,
        kDaySpa,
        kEP1_BaseCamp,
        kEP1_ChineseGarden,
        kEP1_Dojo,
        kEP1_HiddenTomb,
        kEP1_LandmarkTomb,
        kEP1_Market,
        kEP1_MarketSmall,
        kEP1_Nectary,
        kFishingSpot,
        kGraveyard,
        kGym,
        kHospital,
        kLibrary,
        kMisc_NoVisitors,
        kMisc_Visitors,
        kNoVisitors,
        kPool,
        kRestaurant,
        kSmallPark,
        kSmallShop,
        kStadium,
        kTheatre,
        kVisitors
    }

    public enum TerrainTypes : uint
    {
        Default,
        Asphalt01,
        Carpet01,
        Cement01,
        Cobblestone01,
        Concrete01,
        Concrete02,
        Dirt01,
        Dirt02,
        Flagstone01,
        Footpath,
        Glass01,
        Grass01,
        Grass02,
        Gravel01,
        Gravel02,
        Ice01,
        Linoleum01,
        LotCenter,
        Marble01,
        Masonry01,
        Metal01,
        Mud01,
        Mulch01,
        Plastic01,
        Road01,
        Road01_Sidewalk,
        Rock01,
        Rock02,
        Sand01,
        Sand02,
        Snow01,
        Tile01,
        Water_Deep,
        Water_Knees,
        Water_PondOrPool,
        Water_Puddle,
        Water_Waist,
        Wood01,
        Wood02,
        Wood03
    }

    public enum WorldName
    {
        Undefined
    }

    public enum WorldType
    {
        Undefined
    }

    public enum ContentCategory : uint
    {
        Unspecified = 0
    }

    public struct PackageId
    {
        public ulong mHigh;
        public ulong mLow;

        public PackageId(ulong high, ulong low)
        {
            mHigh = high;
            mLow = low;
        }
    }
}

namespace Sims3.SimIFace.CustomContent
{
    [Flags]
    public enum ContentCategoryFlags : uint
    {
        NeighborhoodWorld = 0x1,
        ForNextRelease = 0x2
    }

    public enum EPExportMode : uint
    {
        Standard,
        OnlyBaseGame
    }
}

namespace Sims3.CSHostWrap
{
    public static class Constants
    {
        public const string kPathVoyagerDirectory = "Voyager";
    }
}

namespace Sims3.CSHost
{
    // The world file is always written little-endian; both names are accepted.
    public enum eEndianType
    {
        LittleEndian,
        kEndianTypeMustResource
    }

    public enum eObjectManagerTypes : uint
    {
        kUnknown,
        kLot,
        kLayer
    }

    public enum LodTypes
    {
        kHighLOD,
        kLowLOD
    }

    public struct RayCastHit
    {
        public Vector3 mPoint;
        public ulong mObjectId;
    }

    // A rectangle of terrain vertices: x from mLeft to mRight, z from mTop to mBottom (inclusive).
    public struct HeightMapUpdateRect
    {
        public int mLeft;
        public int mTop;
        public int mRight;
        public int mBottom;
    }

    // A paint, mask or routable-surface dab. mCurPt is the world (x, z) of the centre; mSize the brush
    // diameter in world units; mShape 0 round, 1 square; mOpacity and mFallOff 0..100 (the fall-off is the
    // outer part of the radius over which the brush fades); mColor the target value 0..255 of the mask and
    // of individual layer painting, or the routable surface type.
    public struct TerrainPaintBrushParams
    {
        // ApplyLayerPaintBrush paint mode: paint only the chosen layer towards mColor.
        public const uint kPaintModeIndividual = 0x1;

        public Vector2 mCurPt;
        public byte mLayerId;
        public uint mShape;
        public uint mSize;
        public uint mOpacity;
        public uint mFallOff;
        public uint mColor;
    }

    public struct TerrainBuilderParams
    {
        public uint mMaxChunkVertices;
        public uint mTotalVertices;
        public uint mNumVertices;
        public uint mNumTriangles;
        public float mSplitTolerance;
    }

    // A sculpt dab. mCenter is the world (x, z); mRadius in world units; mShape 0 round, 1 square;
    // mFallOff 0..100 as for paint; mBrushId a sculpt brush (WorldTerrainWrap.GetBrushID) that raises,
    // lowers, smooths or flattens; mStrength 0..1: raising and lowering move heights by up to mStrength
    // times the brush's rate per dab, smoothing and flattening that fraction of the way;
    // mTargetHeight the height flattening brushes level to.
    public struct HeightMapBrushParameters
    {
        public Vector2 mCenter;
        public float mRadius;
        public uint mShape;
        public uint mFallOff;
        public uint mBrushId;
        public float mStrength;
        public float mTargetHeight;
    }

    // A new lot: mPosition is its corner, mRotation (radians about y) turns its x side, mWidth along its
    // x side and mHeight along its z side in world units; mLotSubtype is a Residential or Commercial
    // sub-type after the lot type.
    public struct tNewLotDescription
    {
        public LotType mLotType;
        public Vector3 mPosition;
        public float mRotation;
        public uint mWidth;
        public uint mHeight;
        public float mAdditionalPropertyValue;
        public float mBeautifulVistaBuf;
        public uint mLotSubtype;
    }
}

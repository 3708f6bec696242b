// Stand-in for the engine's water (Sims3.CSHost.SeaWrap, PondWrap): the sea is a level; a pond is the
// water at a level over the terrain vertices reached by flooding from a seed vertex.
using System;
using System.Collections.Generic;

namespace Sims3.CSHost
{
    public class SeaWrap
    {
        internal float mLevel;

        public float GetSeaLevel()
        {
            return mLevel;
        }

        public void SetSeaLevel(float level)
        {
            mLevel = level;
        }

        // Drawing only: the water geometry is not built.
        public void BeginEditMode()
        {
        }

        public void EndEditMode(bool wholeWorld, int left, int top, int right, int bottom)
        {
        }

        public void RebuildWaterGeometry(int left, int top, int right, int bottom)
        {
        }
    }

    public class PondWrap : IDisposable
    {
        // A pond floods at most this many vertices; more would be a lake, not a pond.
        private const int kMaxVertices = 65536;

        private WorldWrap mWorld;
        internal int mSeedX;
        internal int mSeedZ;
        internal float mLevel;
        internal HashSet<int> mVertices = new HashSet<int>();

        internal PondWrap(WorldWrap world)
        {
            mWorld = world;
        }

        // Floods from the vertex at world (x, z): false if nothing there is below the level, or the water
        // would run off the terrain, into the sea or past kMaxVertices.
        public bool Init(int seedX, int seedZ, float level)
        {
            bool vanished = false;
            return SetWaterLevel(seedX, seedZ, level, ref vanished) && !vanished;
        }

        public float GetWaterLevel()
        {
            return mLevel;
        }

        // Floods again at the new level; a pond with no vertex under the level vanishes.
        public bool SetWaterLevel(int seedX, int seedZ, float level, ref bool vanished)
        {
            WorldTerrainWrap terrain = mWorld.mTerrain;
            int i, j;
            if (!terrain.ToVertex(seedX, seedZ, out i, out j))
            {
                return false;
            }
            HashSet<int> flooded = new HashSet<int>();
            Stack<int> open = new Stack<int>();
            open.Push(j * terrain.mSizeX + i);
            while (open.Count > 0)
            {
                int k = open.Pop();
                if (flooded.Contains(k) || terrain.mHeights[k] >= level)
                {
                    continue;
                }
                int vi = k % terrain.mSizeX;
                int vj = k / terrain.mSizeX;
                if (vi == 0 || vj == 0 || vi == terrain.mSizeX - 1 || vj == terrain.mSizeZ - 1
                    || terrain.mHeights[k] <= mWorld.GetSea().GetSeaLevel() || flooded.Count >= kMaxVertices)
                {
                    return false;
                }
                flooded.Add(k);
                open.Push(k - 1);
                open.Push(k + 1);
                open.Push(k - terrain.mSizeX);
                open.Push(k + terrain.mSizeX);
            }
            mSeedX = seedX;
            mSeedZ = seedZ;
            mLevel = level;
            mVertices = flooded;
            vanished = flooded.Count == 0;
            return true;
        }

        public void Shutdown()
        {
        }

        // Releases this handle only.
        public void Dispose()
        {
        }
    }
}

/*
 * Flattens a lot's terrain to one height as an undoable command. Execute reads and saves the
 * current height of each lot grid point, then calls Redo, which writes the new height to every
 * saved point; Undo writes the saved heights back. Each method looks up the lot afresh and
 * disposes it when done, so Redo and Undo depend only on the list that Execute filled.
 */
using System.Collections;
using CSHost = Sims3.CSHost;

namespace WorldBuilderCS
{
    internal sealed class CmdFlattenLot : CSHost.BaseLotCommand
    {
        /// <summary>
        /// Holds boxed LotCellData values and stays empty until Execute runs, so a Redo or Undo
        /// before that changes no terrain.
        /// </summary>
        private ArrayList mLotCellDataList = new ArrayList();
        private float mNewHeight;
        
        private struct LotCellData
        {
            public int mX;
            public int mZ;
            public float mOldHeight;

            public LotCellData(int x, int z, float oldHeight)
            {
                mX = x;
                mZ = z;
                mOldHeight = oldHeight;
            }
        }

        internal CmdFlattenLot(CSHost.Lot lotObj, CSHost.World curWorld, float newHeight, bool groupWithPreviousCommand) : base(lotObj, curWorld, groupWithPreviousCommand)
        {
            mNewHeight = newHeight;
        }

        public override bool Execute()
        {
            if (mWorld == null)
                return false;
            CSHost.Lot lotObjectManager = FindLotObjectManager();
            if (lotObjectManager == null)
            {
                return false;
            }

            int lotSizeX = (int)lotObjectManager.SizeX;
            int lotSizeZ = (int)lotObjectManager.SizeZ;

            // Both bounds are inclusive, so a lot of size 2 by 3 visits 3 × 4 = 12 grid points.
            for (int x = 0; x <= lotSizeX; x++)
            {
                for (int z = 0; z <= lotSizeZ; z++)
                {
                    float height = 0.0f;
                    // Only points whose height read succeeds are recorded, so Redo and Undo touch
                    // only those.
                    if (lotObjectManager.TryTerrainHeight(x, z, ref height))
                    {
                        mLotCellDataList.Add(new LotCellData(x, z, height));
                    }
                }
            }

            // Runs after the whole list is built, so every old height is read before any height
            // changes.
            Redo();
            lotObjectManager.Dispose();

            return true;
        }

        public override void Redo()
        {
            CSHost.Lot lotObjectManager = FindLotObjectManager();
            if (lotObjectManager != null)
            {
                foreach (LotCellData cellData in mLotCellDataList)
                {
                    lotObjectManager.SetTerrainHeight(mNewHeight, cellData.mX, cellData.mZ);
                }
                // Called once after all points are set, not once per point.
                lotObjectManager.FinalizeTerrainHeightChange();
                lotObjectManager.Dispose();
                lotObjectManager = null;
            }
        }

        public override void Undo()
        {
            CSHost.Lot lotObjectManager = FindLotObjectManager();
            if (lotObjectManager != null)
            {
                foreach (LotCellData cellData in mLotCellDataList)
                {
                    lotObjectManager.SetTerrainHeight(cellData.mOldHeight, cellData.mX, cellData.mZ);
                }
                lotObjectManager.FinalizeTerrainHeightChange();
                lotObjectManager.Dispose();
                lotObjectManager = null;
            }
        }
    }
}

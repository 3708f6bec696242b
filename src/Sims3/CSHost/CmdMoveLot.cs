using System.Collections;
using Sims3.CSHost;
using Sims3.Math;
using WorldBuilderCS;
namespace Sims3.CSHost
{
	/// <summary>
	/// Moves and rotates a lot as one undoable step. Execute records the previous placement, the
	/// terrain heights under the lot and every unparented sim standing on it, so Undo can put all
	/// three back.
	/// </summary>
	internal sealed class CmdMoveLot : BaseLotCommand
	{
		/// <summary>
		/// One terrain grid point of the lot and its height before the move.
		/// </summary>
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
		} // struct CellData

		/// <summary>
		/// A sim carried along by the move, with its absolute transform from before the move.
		/// </summary>
		private struct LotSimData
		{
			public GameObject mSim;
			public Matrix44 mOldTrans;

			public LotSimData(GameObject sim, Matrix44 oldPos)
			{
				mSim = sim;
				mOldTrans = oldPos;
			}
		} // struct LotSimData

		private Vector3 mNewPosition;
		private Vector3 mPrevPosition;
		private float mNewRotationDegree;
		private float mPrevRotationDegree;
		private bool mbKeepTerrain;

		// contains CellData entries
		private ArrayList mLotCellDataList = new ArrayList();

		// contains LotSimData entries
		private ArrayList mSimDataList = new ArrayList();


		internal CmdMoveLot(Lot lotObj, World world, Vector3 newPosition, float newRotationDegree,
						    bool bKeepTerrain, bool groupWithPreviousCommand)
			: base(lotObj, world, groupWithPreviousCommand)
		{
			mNewPosition = newPosition;
			mNewRotationDegree = newRotationDegree;
			mbKeepTerrain = bKeepTerrain;
		} // CmdMoveLot


		public override bool Execute()
		{
			if (mWorld == null)
				return false;

			// FindLotObjectManager() asserts if lot not found, but that's ok - that's an error, and we should see it somewhere anywya.
			Lot lotObj = FindLotObjectManager(); 
			if (lotObj == null)
				return false;

			mPrevPosition = lotObj.Position;
			mPrevRotationDegree = lotObj.RotationDegree;

			// Save the old lot terrain height data for undo.
			int lotSizeX = (int)lotObj.SizeX;
			int lotSizeZ = (int)lotObj.SizeZ;

			// Bounds are inclusive because heights are read per grid point: a 20 by 30 lot reads
			// 21 x 31 = 651 points. A point whose read fails, including when the lot cannot be
			// edited, is not recorded, so Undo does not restore it.
			for (int x = 0; x <= lotSizeX; ++x)
			{
				for (int z = 0; z <= lotSizeZ; ++z)
				{
					float height = 0.0f;
					if (lotObj.TryTerrainHeight(x, z, ref height))
					{
						mLotCellDataList.Add(new LotCellData(x, z, height));
					}
				}
			}

			// mNewPosition is passed by ref, so any change MoveLot makes to it is what Redo and
			// the manipulator later use.
			bool moveLotSuccess = mWorld.MoveLot(lotObj, ref mNewPosition, Sims3.Math.Geometry.Radians(mNewRotationDegree), mbKeepTerrain);

			// for all sims that are not currently parented to the lot, check if they are within the area of the lot. 
			// if so, move them along with that lot.
			if (moveLotSuccess)
			{	
				WorldBuilderMainForm mainForm = WorldBuilderMainForm.Instance;
				World world = mainForm.GetCurrentWorld();

				ObjectManager globalObjMgr = world.GetGlobalObjectManager();

                for (uint i = 0; i < globalObjMgr.ObjectCount; i ++)
                {
                    GameObject objToConsider = globalObjMgr.GetObjectAtIndex(i).GameObject;
                    if (objToConsider == null)
                        continue;
				
                    Sim simToConsider = objToConsider.SimComponent;

                    if (simToConsider != null)
                    {
                        TransformComponent transComp = objToConsider.TransformComponent;
					
                        if (transComp == null)
                            continue;
						
                        // Parented sims are skipped; only sims placed by their own absolute
                        // transform are moved here.
                        if (transComp.IsParented)
                            continue;

                        // determine if we want to move the sim or not and then every with that.
                        float lotBoundsSizeX = (float)lotObj.SizeX;
                        float lotBoundsSizeZ = (float)lotObj.SizeZ;

                        // Offset from the old lot origin, un-rotated into lot space. Example:
                        // origin (100, 0, 100), rotation 0, size 20 by 30. A sim at (110, 0, 125)
                        // gives (10, 25) and is inside. A sim at x = 120 gives 20 and is outside,
                        // because the upper bounds are exclusive.
                        Vector3 SimPosDiffInLotSpace = transComp.AbsolutePosition - mPrevPosition;
                        Matrix44 deRot = Matrix44.gIdentity;
                        deRot.SetRotationY(Sims3.Math.Geometry.Radians(-mPrevRotationDegree));	// removes rotation
                        SimPosDiffInLotSpace = deRot.TransformVector(SimPosDiffInLotSpace);
                        if (SimPosDiffInLotSpace.x >= 0.0f && SimPosDiffInLotSpace.x < lotBoundsSizeX &&
                            SimPosDiffInLotSpace.z >= 0.0f && SimPosDiffInLotSpace.z < lotBoundsSizeZ)
                        {
                            // remove any rotation differences
                            Matrix44 reRot = Matrix44.gIdentity;
                            // New position = old origin + offset rotated by the rotation change +
                            // origin shift. With no rotation change and a shift of (5, 0, 0), the
                            // sim above goes to (115, 0, 125). Only the position is set, so the
                            // sim keeps its own facing.
                            reRot.SetRotationY(Sims3.Math.Geometry.Radians(mNewRotationDegree - mPrevRotationDegree));
                            Vector3 PosInLotSpace = transComp.AbsolutePosition - mPrevPosition;
                            PosInLotSpace = reRot.TransformVector(PosInLotSpace);
						
                            // get the absolute difference of the two lots.
                            Vector3 PosOfLotChange = mNewPosition - mPrevPosition;

                            // save state
                            if (!globalObjMgr.TryEdit())
                                break;
                            // The full transform is saved before the move, so Undo restores facing
                            // as well as position.
                            mSimDataList.Add(new LotSimData(objToConsider, transComp.AbsoluteTransform));

                            transComp.AbsolutePosition = mPrevPosition + PosInLotSpace + PosOfLotChange;
                        }
                    }
                }

			}

			lotObj.Dispose();
			return moveLotSuccess;
		} // Execute()


		public override void Redo()
		{
			if (mWorld == null)
				return;

			// FindLotObjectManager() asserts if lot not found, but that's ok - that's an error, and we should see it somewhere anywya.
			Lot lotObj = FindLotObjectManager();
			if (lotObj == null)
				return;

			// Only sims recorded by Execute are moved. Each starts from its current position,
			// which after Undo is the saved one, so it lands where Execute put it.
			foreach (LotSimData lotSimData in mSimDataList)
			{
				if (lotSimData.mSim != null)
				{
					TransformComponent transComp = lotSimData.mSim.TransformComponent;
					if (transComp != null)
					{
						Matrix44 reRot = Matrix44.gIdentity;
						reRot.SetRotationY(Sims3.Math.Geometry.Radians(mNewRotationDegree - mPrevRotationDegree));
						Vector3 PosInLotSpace = transComp.AbsolutePosition - mPrevPosition;
						PosInLotSpace = reRot.TransformVector(PosInLotSpace);
						
						Vector3 PosOfLotChange = mNewPosition - mPrevPosition;

						transComp.AbsolutePosition = mPrevPosition + PosInLotSpace + PosOfLotChange;
					}
				}
			}
			
			// The terrain heights saved by Execute are reused as they are and are not read again
			// here.
			mWorld.MoveLot(lotObj, ref mNewPosition, Sims3.Math.Geometry.Radians(mNewRotationDegree), mbKeepTerrain);
			lotObj.Dispose();
			lotObj = null;
			UpdateManipulatorLocation(mNewPosition, new Vector3(0.0f, Sims3.Math.Geometry.Radians(mNewRotationDegree), 0.0f));
		} // Redo()


		/// <summary>
		/// returns the terrain back to the state it was before moving the lot.
		/// </summary>
		public override void Undo()
		{
			if (mWorld == null)
				return;

			// FindLotObjectManager() automatically asserts if the lot is not found. This is okay, because there is no command object
			//	for an operation that fails to find the lot, which means we should not get here in any case ... so let's get the
			//	error in broad daylight when it's easy to debug.
			Lot lotObj = FindLotObjectManager();
			if (lotObj == null)
				return;

			// The lot goes back first. The saved heights use the lot-relative indices they were
			// read with, so they are written once the lot is at its old place.
			mWorld.MoveLot(lotObj, ref mPrevPosition, Sims3.Math.Geometry.Radians(mPrevRotationDegree), mbKeepTerrain);

			// Now reset all terrain cells ...
			foreach (LotCellData lotCellData in mLotCellDataList)
			{
				lotObj.SetTerrainHeight(lotCellData.mOldHeight, lotCellData.mX, lotCellData.mZ);
			}

			// Finalized once after all cells are written; then objects on level zero follow the
			// restored terrain.
			lotObj.FinalizeTerrainHeightChange();
			lotObj.UpdateLevelZeroObjectsElevation();

			foreach (LotSimData lotSimData in mSimDataList)
			{
				if (lotSimData.mSim != null)
				{
					TransformComponent transComp = lotSimData.mSim.TransformComponent;
					if (transComp != null)
					{
						transComp.AbsoluteTransform = lotSimData.mOldTrans;
					}
				}
			}

			lotObj.Dispose();
			lotObj = null;
			UpdateManipulatorLocation(mPrevPosition, new Vector3(0.0f, Sims3.Math.Geometry.Radians(mPrevRotationDegree),0.0f));
		} // Undo()

		/// <summary>
		/// Updates the active manipulator only when the selected lot is this command's lot. The
		/// move tool gets newPos, and the rotate tool re-reads the lot's transform.
		/// </summary>
		private void UpdateManipulatorLocation(Vector3 newPos, Vector3 newRot)
		{

			Lot objMgr = FindLotObjectManager();
			if (objMgr == null)
				return;

			WorldBuilderMainForm mainForm = WorldBuilderMainForm.Instance;

			// update the manipulator if it's a Lot object
			Lot curLot = mainForm.GetCurrentlySelectedLot();
			if (curLot != null)
			{
				if (curLot.Id == objMgr.Id)	// it is the current lot
				{
					WorldBuilderTool tool = mainForm.GetCurrentTool();
					
					if (tool is MoveManipulatorTool)
						((MoveManipulatorTool)tool).UpdatePosition(newPos);
					else if (tool is RotateManipulatorTool)
						((RotateManipulatorTool)tool).UpdateTransform(typeof(Lot));
				}
			}

			objMgr.Dispose();
		} // UpdateManipulatorLocation()
	}
} // Sims3.CSHost

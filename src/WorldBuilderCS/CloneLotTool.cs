/*
 * Clones a lot by dragging. Pressing the left button over an unmodified lot selects it and records
 * the picked point. Moving the mouse shows a preliminary copy, offset by the drag and snapped to
 * the grid. Releasing the button submits a clone command at the last preview position and selects
 * the new lot, while Escape cancels the drag and reselects the source lot. mLot is the shared drag
 * state: it is set on press and is disposed and cleared on release or Escape.
 */
#region

using System.Windows.Forms;
using Sims3.CSHost;
using Sims3.Math;
using Sims3.SimIFace;
using WorldBuilderCS.Localization;
using Strings = WorldBuilderCS.Localization.Strings;

#endregion

namespace WorldBuilderCS
{
	internal sealed class CloneLotTool : WorldBuilderTool
	{
		#region Member Variables
		private WorldBuilderMainForm mMainForm;
		private World mWorld;
		private Lot mLot;
		/// <summary>
		/// Terrain point picked on press; every drag offset is measured from it.
		/// </summary>
		private Vector3 mStartingPos;
		/// <summary>
		/// Lot position at press; the preview position is this value plus the drag offset.
		/// </summary>
		private Vector3 mSavedPos;
		/// <summary>
		/// Last snapped preview position; the clone command on release uses it.
		/// </summary>
		private Vector3 mCurPosition;
		private float mCurRotationDegree;
		#endregion

		//------------------------------------------------------------------------
		#region Constructor
		public CloneLotTool()
		{
			mMainForm = WorldBuilderMainForm.Instance;
			mWorld = mMainForm.GetCurrentWorld();
			mLot = null;
		} // CloneLotTool()
		#endregion

		//------------------------------------------------------------------------
		#region Accessors / Mutators
		override public eToolID GetID()
		{
			return eToolID.kToolCloneLot;
		} // GetID()

		public override string GetStatusInfo()
		{
			return Strings.kLotTool_CloneStatusString;
		} // GetStatusInfo()
		#endregion

		//------------------------------------------------------------------------
		#region Event Handlers
		public override bool MouseDown(object sender, MouseEventArgs e)
		{
			if (!sbEnabled) // the sims 3 rendering window is not focused
				return false;

			// Non-left buttons are reported as handled but never start a drag.
			if ((e.Button & MouseButtons.Left) == 0x00)
				return true;

			RayCastHit hit = new RayCastHit();

			if (World.Pick(e.X, e.Y, CollisionLayer.Terrain, ref hit))
			{
				Vector3 pos = hit.mPoint;

				Lot lotObj = mWorld.GetLotAtLocation(hit.mPoint.x, hit.mPoint.z);

				if (lotObj != null)
				{
					// Modified lots are refused with a warning, and the handle is disposed because
					// it will not be kept.
					if (lotObj.IsModified())
					{
						MessageBox.Show(Strings.kLotClone_ModifiedWarning,
							Strings.kLotClone_WarningCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);

						lotObj.Dispose();
						return true;
					}

					// The tool now owns this handle until release or Escape disposes it.
					mLot = lotObj;

					mMainForm.SelectLot(mLot);

					mSavedPos = mLot.Position;
					mCurPosition = mSavedPos;
					mCurRotationDegree = mLot.RotationDegree;
					mStartingPos = pos;
				}
			}

			return true;
		} // MouseDown()

		public override bool MouseUp(object sender, MouseEventArgs e, ref bool bRemoveTool)
		{
			if (!sbEnabled) // the sims 3 rendering window is not focused
				return false;

			if ((e.Button & MouseButtons.Left) == 0x00)
				return true;

			if (mLot != null)
			{
				// Falls back to the source id when the command is not accepted, so the source lot
				// stays selected.
				ulong newLotId = mLot.Id;

				CmdCloneLot cmd = new CmdCloneLot(mLot, mWorld, mCurPosition,
					Sims3.Math.Geometry.Radians(mCurRotationDegree), false);

				if (mMainForm.SubmitUndoCommand(cmd))
					newLotId = cmd.ClonedLotId;

				mMainForm.SelectLot(mMainForm.GetLotNodeGivenId(newLotId));

				mLot.EnableDrawPreliminaryLot(false);
				mLot.Dispose();
				mLot = null;

				mMainForm.RefreshPropertyBrowser();
			}

			return true;
		} // MouseUp()

		public override bool MouseMove(object sender, MouseEventArgs e)
		{
			if (!sbEnabled) // the sims 3 rendering window is not focused
				return false;

			// No drag is in progress, so the move is left unhandled.
			if (mLot == null)
				return false;

			RayCastHit hit = new RayCastHit();

			if (World.Pick(e.X, e.Y, CollisionLayer.Terrain, ref hit))
			{
				Vector3 newPosition = new Vector3();
				// Example: with a press at x=10, the lot at x=40 and the pointer now at x=13, this
				// gives 40+(13-10)=43, before the height is set and snapping is applied.
				newPosition = hit.mPoint - mStartingPos;
				newPosition += mSavedPos;

				// Height is taken from the terrain under the new spot rather than the pick, so the
				// preview sits on the ground there.
				newPosition.y = mWorld.GetTerrainHeight(newPosition.x, newPosition.z);

				mMainForm.SnapToGridPosition(ref newPosition);

				mCurPosition = newPosition;

				mLot.EnableDrawPreliminaryLot(true, true);
				mLot.MovePreliminary(ref mCurPosition, mCurRotationDegree);
			}

			return true;
		} // MouseMove()

		public override bool KeyDown(object sender, KeyEventArgs e)
		{
			if (!sbEnabled) // the sims 3 rendering window is not focused
				return false;

			if (e.KeyCode == Keys.Escape)
			{
				if (mLot != null)
				{
					// Reselects the source lot by id before its handle is released.
					mMainForm.SelectLot(mMainForm.GetLotNodeGivenId(mLot.Id));

					mLot.EnableDrawPreliminaryLot(false);
					mLot.Dispose();
					mLot = null;
				}
			}

			// Returns false even when Escape cancelled a drag.
			return false;
		} // KeyDown()

		#endregion Event Handlers
	} // CloneLotTool
} // WorldBuilderCS

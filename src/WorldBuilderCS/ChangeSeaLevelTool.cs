/*
 * A one-shot mouse tool. A left click on the terrain takes the picked point's height as the new
 * sea level and submits it, together with the current level, as an undoable command. Releasing the
 * button then asks for the tool to be removed.
 */
using System;
using System.Windows.Forms;
using Sims3.CSHost;
using Sims3.Math;
using Sims3.SimIFace;

namespace WorldBuilderCS
{	

	public class ChangeSeaLevelTool : WorldBuilderTool
	{
		const float kSeaLevelChangeRate = 0.0003f;

		#region Member Variables
		private WorldBuilderMainForm	mApp;
		/// <summary>
		/// True from the press that submitted a command until the matching release, so one press
		/// submits at most one command.
		/// </summary>
		private bool					mbActive;
		private World					mWorld;
		private Sea						mSea;
		#endregion

		#region Constructor
		public ChangeSeaLevelTool(WorldBuilderMainForm app)
		{
			mApp = app;
			mWorld = mApp.GetCurrentWorld();
			mSea = mWorld.GetSea();
			mbActive = false;
		} // ChangeSeaLevelTool()
		#endregion


		#region Accessors / Mutators
		public override eToolID GetID()
		{
			return eToolID.kToolChangeSeaLevel;
		} // GetID()

		/// <summary>
		/// Generate and return status info for the currently selected tool
		/// </summary>
		public override string GetStatusInfo()
		{
			String statusString = WorldBuilderCS.Localization.Strings.kChangeSeaLevelTool_StatusString;

			return statusString;
		} // GetStatusInfo()
		#endregion


		#region Event Handlers
		public override bool MouseDown(object sender, MouseEventArgs e)
		{
			if (!sbEnabled)	// the sims 3 rendering window is not focused
				return false;

			// Non-left buttons are not handled and return false.
			if ((e.Button & MouseButtons.Left) == 0x00)
				return false;

			if (!mbActive)
			{
				RayCastHit hit = new RayCastHit();

				// A click that misses the terrain leaves the tool inactive, so the release does
				// not remove it.
				if (World.Pick(e.X, e.Y, CollisionLayer.Terrain, ref hit))
				{
					mbActive = true;

					float newWaterLevel = hit.mPoint.y;
					float oldWaterLevel = mSea.GetSeaLevel();

					WorldBuilderMainForm.Instance.SubmitUndoCommand( new SeaLevelCommand(newWaterLevel, oldWaterLevel) );				
				}
			}

			return true;
		}



		public override bool MouseUp(object sender, MouseEventArgs e, ref bool bRemoveTool)
		{
			if (!sbEnabled)			// the sims 3 rendering window is not focused
				return false;

			if ((e.Button & MouseButtons.Left) == 0x00)
				return false;

			if (mbActive)
			{
				mbActive = false;
				// Set only after a command was submitted, so the tool ends after a single sea
				// level change.
				bRemoveTool = true;
			}

			return true;
		} // MouseUp()

		#endregion
	}
}

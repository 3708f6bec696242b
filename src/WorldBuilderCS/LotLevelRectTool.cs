/*
 * Flattens the lot under the cursor when the user left-clicks. MouseDown picks the terrain at the
 * mouse position and looks up the lot at the hit point's x and z. It then submits an undoable
 * flatten command at the terrain height there, or shows a warning if build mode has already
 * modified the lot. The mLot field holds a lot only during that click: MouseDown overwrites it,
 * disposes it and clears it. MouseUp and MouseMove check the enabled flag and do nothing else.
 */
using System.Windows.Forms;

using Sims3.SimIFace;
using WorldBuilderCS.Localization;

namespace WorldBuilderCS
{
    sealed class LotLevelRectTool : WorldBuilderTool
    {
        private WorldBuilderMainForm mApp;
        /// <summary>
        /// Fetched once from the main form in the constructor and reused for every pick and height
        /// lookup.
        /// </summary>
        private Sims3.CSHost.World mWorld;
        private Sims3.CSHost.Lot mLot;

        public LotLevelRectTool(WorldBuilderMainForm app)
        {
            this.mApp = app;
            this.mWorld = this.mApp.GetCurrentWorld();
            this.mLot = null;
        }

        public override eToolID GetID()
        {
            return eToolID.kToolLotLevelRect;
        }

        public override string GetStatusInfo()
        {
            return Strings.kLotLevelRectTool_StatusString;
        }

        public void SetLot(Sims3.CSHost.Lot lotObj)
        {
            mLot = lotObj;
        }

        public override bool MouseDown(object sender, MouseEventArgs e)
        {
            // A disabled tool or a click without the left button returns false without acting; an
            // enabled left click returns true even when the pick hits nothing.
            if (!sbEnabled)
            {
                return false;
            }

            // This is a bit mask test, so a press that includes the left button together with
            // other buttons still counts.
            if ((e.Button & MouseButtons.Left) == 0)
            {
                return false;
            }

            int mouseX = e.X;
            int mouseY = e.Y;

            Sims3.CSHost.RayCastHit hitInfo = new Sims3.CSHost.RayCastHit();

            bool hitSomething = Sims3.CSHost.World.Pick(mouseX, mouseY, CollisionLayer.kCollisionLayerTerrain, ref hitInfo);

            if (hitSomething)
            {
                // This replaces any lot stored earlier by SetLot.
                mLot = mWorld.GetLotAtLocation(hitInfo.mPoint.x, hitInfo.mPoint.z);
                if (mLot != null)
                {
                    if (mLot.ModifiedByBuildMode())
                    {
                        MessageBox.Show(Strings.kLotTool_CanNotReFlatten,
                            Strings.kLotTool_Warning, MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                    }
                    else
                    {
                        // The lot is levelled to the terrain height at the exact clicked point, so
                        // clicking a higher or lower spot on the same lot gives a different target
                        // level.
                        CmdFlattenLot cmdFlattenLot = new CmdFlattenLot(mLot,
                            mWorld, mWorld.GetTerrainHeight(hitInfo.mPoint.x,
                            hitInfo.mPoint.z), false);

                        // The command goes through the main form's undo submission instead of
                        // being run here directly.
                        mApp.SubmitUndoCommand(cmdFlattenLot);
                    }

                    // The lot is disposed on both branches, including the warning path, and then
                    // the field is cleared so it never keeps a disposed object.
                    mLot.Dispose();
                    mLot = null;
                }
            }

            return true;
        }

        public override bool MouseUp(object sender, MouseEventArgs e,
                                     ref bool bRemoveTool)
        {
            if (!sbEnabled)
            {
                return false;
            }

            return false;
        }

        public override bool MouseMove(object sender, MouseEventArgs e)
        {
            if (!sbEnabled)
            {
                return false;
            }

            return false;
        }
    }
}

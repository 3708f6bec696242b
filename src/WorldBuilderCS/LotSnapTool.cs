/*
 * Drags a lot over the terrain as a preliminary outline and commits the move when the mouse is
 * released. Init and Shutdown turn the snap settings form on and off. MouseDown picks the lot
 * under the cursor and records where the drag started, and MouseMove places the outline at that
 * same offset from the cursor through MoveTo. MouseUp moves the real lot only if x or z changed,
 * then releases it and selects it again by id. Escape drops the outline without moving the lot.
 */
using System.Windows.Forms;

using Sims3.CSHost;
using Sims3.Math;
using Sims3.SimIFace;
using WorldBuilderCS.Localization;

namespace WorldBuilderCS
{
    /// <summary>
    /// Drags a lot and snaps it to the nearest lot: within the Snap Lot form's threshold of a lot
    /// found within its search radius, the dragged lot lines up with it. A click without a drag
    /// snaps the lot where it is. The move is one undo step (CmdMoveLot).
    /// </summary>
    internal sealed class LotSnapTool : WorldBuilderTool
    {
        private WorldBuilderMainForm mMainForm;
        private World mWorld;
        private Lot mLot;
        /// <summary>
        /// This is the terrain point under the cursor at mouse-down; the drag offset is measured
        /// from it.
        /// </summary>
        private Vector3 mStartingPos;
        /// <summary>
        /// This is the lot's position at mouse-down; MouseUp compares it with mCurPosition to
        /// decide whether to move the lot.
        /// </summary>
        private Vector3 mSavedPos;
        private Vector3 mCurPosition;
        private float mCurRotationDegree;

        internal LotSnapTool()
        {
            mMainForm = WorldBuilderMainForm.Instance;
            mWorld = mMainForm.GetCurrentWorld();
        }

        public override bool Init()
        {
            mMainForm.EnableSnapLotSettingsForm(true);
            return true;
        }

        public override void Shutdown()
        {
            ReleaseLot();
            mMainForm.EnableSnapLotSettingsForm(false);
        }

        public override eToolID GetID()
        {
            return eToolID.kToolSnapLot;
        }

        public override string GetStatusInfo()
        {
            return Strings.kSnapLotTool_Active;
        }

        public override bool MouseDown(object sender, MouseEventArgs e)
        {
            if (!sbEnabled)
                return false;

            if ((e.Button & MouseButtons.Left) == 0)
                return false;

            RayCastHit hit = new RayCastHit();
            if (World.Pick(e.X, e.Y, CollisionLayer.Terrain, ref hit))
            {
                // Any lot held from an earlier press is released before a new one is picked.
                ReleaseLot();
                mLot = mWorld.GetLotAtLocation(hit.mPoint.x, hit.mPoint.z);
                if (mLot != null)
                {
                    mMainForm.SelectLot(mLot);

                    mStartingPos = hit.mPoint;
                    mSavedPos = mLot.Position;
                    mCurRotationDegree = mLot.RotationDegree;
                    // Showing the snapped outline right away means a click without a drag can
                    // still move the lot, if snapping shifted it.
                    MoveTo(mSavedPos);
                }
            }
            return true;
        }

        public override bool MouseMove(object sender, MouseEventArgs e)
        {
            if (!sbEnabled)
                return false;

            if (mLot == null)
                return false;

            RayCastHit hit = new RayCastHit();
            if (World.Pick(e.X, e.Y, CollisionLayer.Terrain, ref hit))
            {
                // For example, start (10,0,10), saved (100,5,50) and cursor (13,0,8) give
                // (103,5,48); MoveTo then replaces y with the terrain height and snaps the
                // position.
                MoveTo(hit.mPoint - mStartingPos + mSavedPos);
            }
            return true;
        }

        public override bool MouseUp(object sender, MouseEventArgs e, ref bool bRemoveTool)
        {
            if (!sbEnabled)
                return false;

            if ((e.Button & MouseButtons.Left) == 0 || mLot == null)
                return true;

            // The id is read first because ReleaseLot disposes mLot; the lot is then found and
            // selected again by that id.
            ulong lotId = mLot.Id;
            // Only x and z are compared, because y always comes from the terrain height.
            if (mCurPosition.x != mSavedPos.x || mCurPosition.z != mSavedPos.z)
            {
                mLot.Move(ref mCurPosition, mCurRotationDegree);
            }
            ReleaseLot();

            mMainForm.SelectLot(mMainForm.GetLotNodeGivenId(lotId));
            mMainForm.RefreshPropertyBrowser();
            return true;
        }

        public override bool KeyDown(object sender, KeyEventArgs e)
        {
            if (!sbEnabled)
                return false;

            if (e.KeyCode == Keys.Escape && mLot != null)
            {
                ulong lotId = mLot.Id;
                ReleaseLot();
                mMainForm.SelectLot(mMainForm.GetLotNodeGivenId(lotId));
            }
            // This returns false even after Escape has been handled.
            return false;
        }

        // Puts the lot's outline at pos on the terrain, snapped to the nearest lot.
        private void MoveTo(Vector3 pos)
        {
            // The height is taken from the terrain before snapping, so the snap works on a point
            // that lies on the ground.
            pos.y = mWorld.GetTerrainHeight(pos.x, pos.z);
            mMainForm.SnapToClosestLot(mLot, ref pos);
            mCurPosition = pos;

            mLot.EnableDrawPreliminaryLot(true, true);
            mLot.MovePreliminary(ref mCurPosition, mCurRotationDegree);
        }

        private void ReleaseLot()
        {
            if (mLot != null)
            {
                mLot.EnableDrawPreliminaryLot(false);
                // The outline is hidden before disposing, and setting mLot to null stops the mouse
                // handlers from using the released lot.
                mLot.Dispose();
                mLot = null;
            }
        }
    }
}

/*
 * Lets the user drag out a rectangle on the ground and turn it into a new lot, one mouse step at a
 * time. A left press picks and grid-snaps the first corner, and its release moves to the length
 * step, where mouse moves stretch the first side. The next release fixes that side and computes a
 * perpendicular, and moves then sweep the opposite side in the height step. A final release on a
 * valid location puts the corners in a fixed order, computes the rotation, reads lot settings from
 * a dialog and submits a CmdPlaceNewLot undo command. The build step drives the mouse handlers and
 * Draw, and LotRect holds the shared corners, sizes and border colour.
 */
using System;
using System.Windows.Forms;
using CSHost = Sims3.CSHost;
using Math = Sims3.Math;
using SimIFace = Sims3.SimIFace;

namespace WorldBuilderCS
{
    internal sealed class PlaceNewLotTool : WorldBuilderTool
    {
        private WorldBuilderMainForm mMainForm;
        private CSHost.World mWorld;

        /// <summary>
        /// Read once when the type loads; it caps both the length and the height of the rectangle
        /// in whole units.
        /// </summary>
        private static uint sMaxLotSize = CSHost.Lot.GetMaxSize();
        /// <summary>
        /// True while a rectangle is being built; MouseMove and Draw do nothing while it is false.
        /// </summary>
        private bool mbActive;
        private PlaceNewLotTool.LotBuildSteps mBuildSteps;
        private PlaceNewLotTool.LotRect mPendingLotRect = new PlaceNewLotTool.LotRect();
        private Math.Vector3 mMouseHitPoint = new Math.Vector3();

        public PlaceNewLotTool(WorldBuilderMainForm mainForm)
        {
            this.mMainForm = mainForm;
            this.mWorld = this.mMainForm.GetCurrentWorld();
        }

        public override WorldBuilderTool.eToolID GetID()
        {
            return WorldBuilderTool.eToolID.kToolPlaceNewLot;
        }

        public override string GetStatusInfo()
        {
            return Localization.Strings.kNewLotTool_StatusString;
        }

        public override bool MouseDown(object sender, MouseEventArgs e)
        {
            if (!WorldBuilderTool.sbEnabled)
                return false;
            if ((e.Button & MouseButtons.Left) == MouseButtons.None)
                return false;
            // A press while already active does not restart the rectangle; only its release
            // matters, because that advances the build step.
            if (!this.mbActive)
            {
                CSHost.RayCastHit pickPoint = new CSHost.RayCastHit();
                if (CSHost.World.Pick(e.X, e.Y, SimIFace.CollisionLayer.Ground, ref pickPoint))
                {
                    // The snapped hit point goes into both of the first two corners, so the first
                    // side has zero length until the mouse moves.
                    this.mMainForm.SnapToGridPosition(ref pickPoint.mPoint);
                    this.mPendingLotRect = new PlaceNewLotTool.LotRect();
                    this.mPendingLotRect.mPoints[0] = pickPoint.mPoint;
                    this.mPendingLotRect.mPoints[1] = pickPoint.mPoint;
                    this.mMouseHitPoint = pickPoint.mPoint;
                    this.mbActive = true;
                    this.mBuildSteps = PlaceNewLotTool.LotBuildSteps.kStartPoint;
                }
            }
            return true;
        }

        public override bool MouseUp(object sender, MouseEventArgs e, ref bool bRemoveTool)
        {
            if (!WorldBuilderTool.sbEnabled)
                return false;
            if ((e.Button & MouseButtons.Left) == MouseButtons.None || !this.mbActive)
                return false;
            // Placement is abandoned, and the pending rectangle dropped, when the main form
            // reports no object manager available for a lot.
            if (!this.mMainForm.IsObjectManagerAvailableForLot())
            {
                this.RemoveActiveStatus();
                return true;
            }
            switch (this.mBuildSteps)
            {
                // Releasing the very first press only starts the length step; the first side
                // follows the mouse from here on.
                case PlaceNewLotTool.LotBuildSteps.kStartPoint:
                    this.mBuildSteps = PlaceNewLotTool.LotBuildSteps.kLength;
                    break;
                case PlaceNewLotTool.LotBuildSteps.kLength:
                    this.UpdatePendingLotRect(e);
                    // CalculateHeightDir fails for a zero length, which happens when the button is
                    // released on the start corner, and this cancels the whole placement.
                    if (this.mPendingLotRect.CalculateHeightDir())
                    {
                        this.mBuildSteps = PlaceNewLotTool.LotBuildSteps.kHeight;
                        break;
                    }
                    this.RemoveActiveStatus();
                    break;
                case PlaceNewLotTool.LotBuildSteps.kHeight:
                    // On an invalid location the height step stays active, so the user can move to
                    // a valid spot and click again; the red border from UpdateOuterLimitBorder
                    // shows this state.
                    if (this.mWorld.IsValidLotLocation(ref this.mPendingLotRect.mPoints))
                    {
                        // A rectangle with zero length or height ends placement without creating a
                        // lot.
                        if (this.mPendingLotRect.mLength > 0U && this.mPendingLotRect.mHeight != 0U)
                        {
                            Math.Vector3 xAxis = new Math.Vector3(1f, 0.0f, 0.0f);
                            Math.Vector3 zAxis = new Math.Vector3(0.0f, 0.0f, 1f);
                            Math.Vector3 side = this.mPendingLotRect.mPoints[1] - this.mPendingLotRect.mPoints[0];
                            // A dot product scaled by 1000 and truncated counts as zero when its
                            // magnitude is below 0.001. If the first side has no x component it
                            // runs along z, so the rectangle is transposed. Example: a side from
                            // (0,0,0) to (0,0,10) gives a dot product of 0, so corners 1 and 3 and
                            // the length and height are swapped.
                            if ((int)(Math.Vector3.DotProduct(side, xAxis) * 1000f) == 0)
                                this.mPendingLotRect.Transpose();
                            side = this.mPendingLotRect.mPoints[1] - this.mPendingLotRect.mPoints[0];
                            // Swapping corner 0 with 1 and corner 3 with 2 reverses the first
                            // side, so corner 1 ends up on the +x side of corner 0.
                            if ((int)(Math.Vector3.DotProduct(side, xAxis) * 1000f) < 0)
                                this.mPendingLotRect.SwapSides(0U, 3U, 1U, 2U);
                            side = this.mPendingLotRect.mPoints[3] - this.mPendingLotRect.mPoints[0];
                            // Swapping corner 0 with 3 and corner 1 with 2 reverses the second
                            // side, so corner 3 ends up on the +z side of corner 0. After both
                            // checks, corner 0 is the lot position.
                            if ((int)(Math.Vector3.DotProduct(side, zAxis) * 1000f) < 0)
                                this.mPendingLotRect.SwapSides(0U, 1U, 3U, 2U);
                            CSHost.tNewLotDescription info = new CSHost.tNewLotDescription();
                            info.mPosition = this.mPendingLotRect.mPoints[0];
                            info.mWidth = this.mPendingLotRect.mLength;
                            info.mHeight = this.mPendingLotRect.mHeight;
                            info.mAdditionalPropertyValue = 0.0f;
                            // These defaults are kept, and the lot is still submitted, if the
                            // dialog is not confirmed with OK.
                            info.mBeautifulVistaBuf = 50f;
                            info.mLotSubtype = 0U;
                            side = this.mPendingLotRect.mPoints[1] - this.mPendingLotRect.mPoints[0];
                            // The side is flattened onto the ground plane before the angle to the
                            // x axis is measured. The sign then comes from its z component: a side
                            // leaning toward +z, or lying on the x axis, gets the negated angle.
                            side.y = 0.0f;
                            side.Normalize();
                            info.mRotation = Math.Vector3.ComputeAngle(side, xAxis);
                            if ((int)(Math.Vector3.DotProduct(side, zAxis) * 1000f) >= 0)
                                info.mRotation = -info.mRotation;
                            NewLotInfoDialog newLotInfoDialog = new NewLotInfoDialog();
                            if (newLotInfoDialog.ShowDialog() == DialogResult.OK)
                            {
                                info.mLotType = newLotInfoDialog.LotType;
                                info.mAdditionalPropertyValue = newLotInfoDialog.LotAdditionalPropertyValue;
                                info.mBeautifulVistaBuf = newLotInfoDialog.BeautifulVistaBuf;
                                info.mLotSubtype = newLotInfoDialog.LotSubType;
                            }
                            this.mMainForm.SubmitUndoCommand(new CmdPlaceNewLot(this.mWorld, info, false));
                        }
                        // After a valid release the tool always goes inactive, whether or not a
                        // lot was submitted.
                        this.RemoveActiveStatus();
                        break;
                    }
                    break;
            }
            return true;
        }

        public override bool MouseMove(object sender, MouseEventArgs e)
        {
            if (!WorldBuilderTool.sbEnabled)
                return false;
            if (this.mbActive)
                this.UpdatePendingLotRect(e);
            return true;
        }

        public override void Draw()
        {
            if (!this.mbActive)
                return;
            switch (this.mBuildSteps)
            {
                // The length step shows only the first side; the height step shows the whole
                // rectangle.
                case PlaceNewLotTool.LotBuildSteps.kLength:
                    this.mPendingLotRect.Draw(false);
                    break;
                case PlaceNewLotTool.LotBuildSteps.kHeight:
                    this.mPendingLotRect.Draw(true);
                    break;
            }
        }

        private void RemoveActiveStatus()
        {
            this.mbActive = false;
            this.mBuildSteps = PlaceNewLotTool.LotBuildSteps.kNone;
            // Clears the coordinate readout that UpdatePendingLotRect writes on each move.
            this.mMainForm.UpdatableStatusInfo = string.Empty;
        }

        /// <summary>
        /// If the pick misses, the last hit point is reused. The method returns false, without
        /// updating the status text, when the terrain height at a computed corner is NaN; those
        /// corners are then left as they were.
        /// </summary>
        private bool UpdatePendingLotRect(MouseEventArgs e)
        {
            CSHost.RayCastHit pickPoint = new CSHost.RayCastHit();
            if (CSHost.World.Pick(e.X, e.Y, SimIFace.CollisionLayer.Ground, ref pickPoint))
                this.mMouseHitPoint = pickPoint.mPoint;
            Math.Vector3 offset = new Math.Vector3();
            switch (this.mBuildSteps)
            {
                case PlaceNewLotTool.LotBuildSteps.kLength:
                    // Snapping overwrites the stored hit point itself, so later steps see the
                    // snapped value.
                    this.mMainForm.SnapToGridPosition(ref this.mMouseHitPoint);
                    offset.Set(this.mMouseHitPoint.x - this.mPendingLotRect.mPoints[0].x, 0.0f, this.mMouseHitPoint.z - this.mPendingLotRect.mPoints[0].z);
                    // The distance is rounded to the nearest whole unit and clamped to the maximum
                    // lot size, then the direction is scaled to that length. Example: an offset of
                    // (3,0,4.4) has length 5.43, so (uint)5.93 gives 5, and corner 1 lands exactly
                    // 5 units from corner 0 toward the mouse.
                    uint length = System.Math.Min((uint)(offset.Length() + 0.5f), sMaxLotSize);
                    offset.Normalize();
                    offset *= length;
                    float x = offset.x + this.mPendingLotRect.mPoints[0].x;
                    float z = offset.z + this.mPendingLotRect.mPoints[0].z;
                    // Corner 1 takes its y from the terrain so the drawn line sits on the ground.
                    float terrainHeight = this.mWorld.GetTerrainHeight(x, z);
                    if (float.IsNaN(terrainHeight))
                        return false;
                    this.mPendingLotRect.mPoints[1].Set(x, terrainHeight, z);
                    this.mPendingLotRect.mLength = length;
                    break;
                case PlaceNewLotTool.LotBuildSteps.kHeight:
                    offset.Set(this.mMouseHitPoint.x - this.mPendingLotRect.mPoints[0].x, 0.0f, this.mMouseHitPoint.z - this.mPendingLotRect.mPoints[0].z);
                    // The mouse offset is projected onto the perpendicular and rounded away from
                    // zero, then clamped to plus or minus the maximum size. Example: a projection
                    // of -2.6 gives (int)(-3.1) = -3, so the height is 3 and the far corners are
                    // placed on the negative side of the first side; 2.4 gives (int)2.9 = 2.
                    float projection = Math.Vector3.DotProduct(offset, this.mPendingLotRect.mHeightDir);
                    int height = projection < 0.0f ? System.Math.Max((int)(projection - 0.5f), -(int)sMaxLotSize) : System.Math.Min((int)(projection + 0.5f), (int)sMaxLotSize);
                    this.mPendingLotRect.mHeight = (uint)System.Math.Abs(height);
                    if (this.mPendingLotRect.mHeight != 0U)
                    {
                        Math.Vector3 heightOffset = this.mPendingLotRect.mHeightDir * height;
                        Math.Vector3 farCorner = this.mPendingLotRect.mPoints[1] + heightOffset;
                        Math.Vector3 nearCorner = this.mPendingLotRect.mPoints[0] + heightOffset;
                        float farHeight = this.mWorld.GetTerrainHeight(farCorner.x, farCorner.z);
                        float nearHeight = this.mWorld.GetTerrainHeight(nearCorner.x, nearCorner.z);
                        if (float.IsNaN(farHeight) || float.IsNaN(nearHeight))
                            return false;
                        this.mPendingLotRect.mPoints[2].Set(farCorner.x, farHeight, farCorner.z);
                        this.mPendingLotRect.mPoints[3].Set(nearCorner.x, nearHeight, nearCorner.z);
                    }
                    else
                    {
                        // With zero height the far side collapses onto the first side, so the
                        // border check sees a degenerate rectangle rather than stale corners.
                        this.mPendingLotRect.mPoints[2] = this.mPendingLotRect.mPoints[1];
                        this.mPendingLotRect.mPoints[3] = this.mPendingLotRect.mPoints[0];
                    }
                    // The border colour is recomputed on every move, so validity is visible before
                    // the click.
                    this.mPendingLotRect.UpdateOuterLimitBorder(this.mWorld);
                    break;
            }
            // Shows corner 0 to two decimals and the current length x height.
            this.mMainForm.UpdatableStatusInfo = string.Format("x:{0:0.00} y:{1:0.00} z:{2:0.00}; {3}x{4}", this.mPendingLotRect.mPoints[0].x, this.mPendingLotRect.mPoints[0].y, this.mPendingLotRect.mPoints[0].z, this.mPendingLotRect.mLength, this.mPendingLotRect.mHeight);
            return true;
        }

        private enum LotBuildSteps
        {
            kNone,
            kStartPoint,
            kLength,
            kHeight,
        }

        private sealed class LotRect
        {
            /// <summary>
            /// The border starts in the normal colour; UpdateOuterLimitBorder switches between the
            /// two constants below depending on whether the location is valid.
            /// </summary>
            private uint mColor = kBorderColor;
            private const uint kBorderColor = 4278190335U;
            private const uint kRestrictedPlacementColor = 4294901760U;
            /// <summary>
            /// Corner order: 0 is the start, 1 is the end of the first side, 2 lies beyond 1 and 3
            /// lies beyond 0 along the perpendicular direction.
            /// </summary>
            public Math.Vector3[] mPoints = new Math.Vector3[4];
            public uint mLength;
            public uint mHeight;
            public Math.Vector3 mHeightDir = new Math.Vector3();

            /// <summary>
            /// The perpendicular on the ground plane is (z0 - z1, 0, x1 - x0). Example: a side from
            /// (0,0,0) to (10,0,0) gives (0,0,10), normalized to (0,0,1). A zero length is
            /// rejected, which is the case where corners 0 and 1 coincide.
            /// </summary>
            public bool CalculateHeightDir()
            {
                if (this.mLength == 0U)
                    return false;
                this.mHeightDir.Set(this.mPoints[0].z - this.mPoints[1].z, 0.0f, this.mPoints[1].x - this.mPoints[0].x);
                this.mHeightDir.Normalize();
                return true;
            }

            /// <summary>
            /// Swaps two corner pairs at once and returns false, changing nothing, if any index is
            /// outside 0 to 3.
            /// </summary>
            public bool SwapSides(uint srcSideStartIdx, uint srcSideEndIdx, uint targetSideStartIdx, uint targetSideEndIdx)
            {
                if (srcSideStartIdx >= 4U || srcSideEndIdx >= 4U || targetSideStartIdx >= 4U || targetSideEndIdx >= 4U)
                    return false;
                Math.Vector3 temp = this.mPoints[srcSideStartIdx];
                this.mPoints[srcSideStartIdx] = this.mPoints[targetSideStartIdx];
                this.mPoints[targetSideStartIdx] = temp;
                temp = this.mPoints[srcSideEndIdx];
                this.mPoints[srcSideEndIdx] = this.mPoints[targetSideEndIdx];
                this.mPoints[targetSideEndIdx] = temp;
                return true;
            }

            /// <summary>
            /// Swaps the roles of the two sides, then recomputes the perpendicular from the new
            /// first side, 0 to 1.
            /// </summary>
            public void Transpose()
            {
                Math.Vector3 temp = this.mPoints[1];
                this.mPoints[1] = this.mPoints[3];
                this.mPoints[3] = temp;
                uint length = this.mLength;
                this.mLength = this.mHeight;
                this.mHeight = length;
                this.CalculateHeightDir();
            }

            public void UpdateOuterLimitBorder(CSHost.World curWorld)
            {
                this.mColor = curWorld.IsValidLotLocation(ref this.mPoints) ? kBorderColor : kRestrictedPlacementColor;
            }

            /// <summary>
            /// Nothing is drawn at zero length. The three remaining edges are drawn only for a full
            /// rectangle with a nonzero height.
            /// </summary>
            public void Draw(bool bFullRect)
            {
                if (this.mLength == 0U)
                    return;
                Math.Matrix44 identity = Math.Matrix44.gIdentity;
                CSHost.GraphicsUtil.DrawClampedLine(ref this.mPoints[0], ref this.mPoints[1], ref identity, this.mColor);
                if (!bFullRect || this.mHeight == 0U)
                    return;
                CSHost.GraphicsUtil.DrawClampedLine(ref this.mPoints[1], ref this.mPoints[2], ref identity, this.mColor);
                CSHost.GraphicsUtil.DrawClampedLine(ref this.mPoints[2], ref this.mPoints[3], ref identity, this.mColor);
                CSHost.GraphicsUtil.DrawClampedLine(ref this.mPoints[3], ref this.mPoints[0], ref identity, this.mColor);
            }
        }
    }
}

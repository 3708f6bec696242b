/*
 * Regrades the terrain under roads. A left click on a road spline or intersection runs the
 * selected grading operation on it, up to RepeatCount times, and records the change as one
 * undoable SculptingBrushCmd. The mode, edge width, repeat count and grade limit are public
 * properties, and Init resets them before passing the tool to the main form's road grading form.
 * The dirty rectangle is state shared across calls: MouseDown sets it to an inverted empty
 * rectangle, the road operations receive it by reference, it is widened by one on each side, and
 * it is zeroed once the command is submitted.
 */
using System.Windows.Forms;
using CSHost = Sims3.CSHost;
using Math = Sims3.Math;
using SimIFace = Sims3.SimIFace;

namespace WorldBuilderCS
{
    public class RoadGradingTool : WorldBuilderTool
    {
        private WorldBuilderMainForm mApp;
        private CSHost.World mWorld;
        private CSHost.WorldTerrain mWorldTerrain;

        private RoadGradingTool.ToolModes mToolMode;
        private RoadGradingTool.ApplyModes mApplyMode;
        private RoadGradingTool.EdgeSculptingModes mEdgeSculptingMode;
        /// <summary>
        /// Passed to every flatten call and to the grade limit, along with the sculpting mode.
        /// </summary>
        private float mEdgeWidth;
        /// <summary>
        /// Number of passes of the chosen operation per click; limit-grade mode ignores it.
        /// </summary>
        private int mRepeatCount;
        /// <summary>
        /// Used only by limit-grade mode on splines.
        /// </summary>
        private int mGradeLimit;
        private const float kDefaultEdgeWidth = 3f;
        private const int kDefaultRepeatCount = 3;
        /// <summary>
        /// Heightmap bounds handed to the road calls by reference; all four sides are zero between
        /// clicks.
        /// </summary>
        private CSHost.HeightMapUpdateRect mDirtyRect;

        public RoadGradingTool.ToolModes ToolMode
        {
            get
            {
                return this.mToolMode;
            }
            set
            {
                this.mToolMode = value;
            }
        }

        public RoadGradingTool.ApplyModes ApplyMode
        {
            get
            {
                return this.mApplyMode;
            }
            set
            {
                this.mApplyMode = value;
            }
        }

        public RoadGradingTool.EdgeSculptingModes EdgeSculptingMode
        {
            get
            {
                return this.mEdgeSculptingMode;
            }
            set
            {
                this.mEdgeSculptingMode = value;
            }
        }

        public float EdgeWidth
        {
            get
            {
                return this.mEdgeWidth;
            }
            set
            {
                this.mEdgeWidth = value;
            }
        }

        public int RepeatCount
        {
            get
            {
                return this.mRepeatCount;
            }
            set
            {
                this.mRepeatCount = value;
            }
        }

        public int GradeLimit
        {
            get
            {
                return this.mGradeLimit;
            }
            set
            {
                this.mGradeLimit = value;
            }
        }

        public RoadGradingTool(WorldBuilderMainForm app)
        {
            this.mApp = app;
            this.mWorld = this.mApp.GetCurrentWorld();
            this.mWorldTerrain = this.mWorld.GetTerrain();
        }

        public override WorldBuilderTool.eToolID GetID()
        {
            return WorldBuilderTool.eToolID.kToolRoadGrading;
        }

        public override string GetStatusInfo()
        {
            return Localization.Strings.kGradingRoadTool_StatusString;
        }

        /// <summary>
        /// Defaults for each activation: flatten slope on the clicked segment only, no edge
        /// smoothing, edge width 3 and three passes.
        /// </summary>
        public override bool Init()
        {
            this.mToolMode = RoadGradingTool.ToolModes.kFlattenSlope;
            this.mApplyMode = RoadGradingTool.ApplyModes.kApplyToSegment;
            this.mEdgeSculptingMode = RoadGradingTool.EdgeSculptingModes.kNone;
            this.mEdgeWidth = kDefaultEdgeWidth;
            this.mRepeatCount = kDefaultRepeatCount;
            this.mGradeLimit = 0;
            this.ClearDirtyRect();
            this.mApp.ShowRoadGradingToolForm(this);
            return true;
        }

        public override void Shutdown()
        {
            this.mApp.HideRoadGradingToolForm();
        }

        /// <summary>
        /// The ground pick supplies the reference point for flatten-road mode, and PickRoadObject
        /// separately finds which road object is under the cursor. Clicking ground with no road
        /// object clears the road selection. Object types other than the four listed below change
        /// nothing but still return true.
        /// </summary>
        public override bool MouseDown(object sender, MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) == MouseButtons.None)
                return false;
            CSHost.RayCastHit pickPoint = new CSHost.RayCastHit();
            if (!CSHost.World.Pick(e.X, e.Y, SimIFace.CollisionLayer.Ground, ref pickPoint))
                return false;
            int hitPart = -1;
            bool bHitGround;
            CSHost.RoadObject pObject;
            Math.Vector3 vHitPoint;
            this.mWorldTerrain.PickRoadObject(e.X, e.Y, out bHitGround, out pObject, out vHitPoint, out hitPart);
            if (!bHitGround)
                return false;
            if (pObject == null)
            {
                this.mApp.DeselectAllRoadObjects();
                return false;
            }
            switch (pObject.GetObjectType())
            {
                case CSHost.RoadObject.Type.kRoadVertex:
                case CSHost.RoadObject.Type.kRoadLine:
                    this.InitDirtyRect();
                    // The command is built before the terrain is modified and submitted
                    // afterwards, with the dirty rectangle grown in between.
                    SculptingBrushCmd splineBrushCmd = new SculptingBrushCmd(this.mWorldTerrain, this.mDirtyRect, false);
                    this.ModifyRoadSpline(pObject as CSHost.RoadSpline, pickPoint.mPoint);
                    this.InflateDirtyRect();
                    this.mApp.SubmitUndoCommand(splineBrushCmd);
                    this.ClearDirtyRect();
                    break;
                case CSHost.RoadObject.Type.kIntersectionVertex:
                case CSHost.RoadObject.Type.kIntersectionSegment:
                    this.InitDirtyRect();
                    SculptingBrushCmd intersectionBrushCmd = new SculptingBrushCmd(this.mWorldTerrain, this.mDirtyRect, false);
                    this.ModifyRoadIntersection(pObject as CSHost.RoadIntersection, pickPoint.mPoint);
                    this.InflateDirtyRect();
                    this.mApp.SubmitUndoCommand(intersectionBrushCmd);
                    this.ClearDirtyRect();
                    break;
            }
            return true;
        }

        private void ModifyRoadSpline(CSHost.RoadSpline roadSpline, Math.Vector3 hitPoint)
        {
            // Example: RepeatCount 3 in flatten-slope mode calls FlattenRoadSlope three times.
            // Limit-grade returns after its first call, so it runs once whatever the count is.
            for (int index = 0; index < this.mRepeatCount; ++index)
            {
                switch (this.mToolMode)
                {
                    case RoadGradingTool.ToolModes.kFlattenRoad:
                        // The height at the clicked point is sampled again on each pass and used
                        // as the target for flattening.
                        float terrainHeight = this.mWorld.GetTerrainHeight(hitPoint.x, hitPoint.z);
                        roadSpline.FlattenRoad(terrainHeight, this.mEdgeWidth, (uint)this.mEdgeSculptingMode, (uint)this.mApplyMode, ref this.mDirtyRect);
                        break;
                    case RoadGradingTool.ToolModes.kFlattenSlope:
                        roadSpline.FlattenRoadSlope(this.mEdgeWidth, (uint)this.mEdgeSculptingMode, (uint)this.mApplyMode, ref this.mDirtyRect);
                        break;
                    case RoadGradingTool.ToolModes.kLimitRoadGrade:
                        roadSpline.LimitRoadGrade(this.mEdgeWidth, this.mGradeLimit, ref this.mDirtyRect);
                        return;
                }
            }
        }

        private void ModifyRoadIntersection(CSHost.RoadIntersection roadIntersection, Math.Vector3 hitPoint)
        {
            for (int index = 0; index < this.mRepeatCount; ++index)
            {
                switch (this.mToolMode)
                {
                    case RoadGradingTool.ToolModes.kFlattenRoad:
                        float terrainHeight = this.mWorld.GetTerrainHeight(hitPoint.x, hitPoint.z);
                        roadIntersection.Flatten(terrainHeight, this.mEdgeWidth, (uint)this.mEdgeSculptingMode, (uint)this.mApplyMode, ref this.mDirtyRect);
                        break;
                    case RoadGradingTool.ToolModes.kFlattenSlope:
                        roadIntersection.FlattenSlope(this.mEdgeWidth, (uint)this.mEdgeSculptingMode, (uint)this.mApplyMode, ref this.mDirtyRect);
                        break;
                    case RoadGradingTool.ToolModes.kLimitRoadGrade:
                        // Grade limiting is not offered on intersections. A message is shown and
                        // the method returns without changing the terrain, but MouseDown still
                        // submits the command.
                        MessageBox.Show(Localization.Strings.kRoadGradingTool_GradeLimitOnIntersection, Localization.Strings.kRoadGradingTool_MessageCaption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return;
                }
            }
        }

        private void ClearDirtyRect()
        {
            this.mDirtyRect.mLeft = this.mDirtyRect.mTop = this.mDirtyRect.mRight = this.mDirtyRect.mBottom = 0;
        }

        private void InitDirtyRect()
        {
            // Inverted bounds, with left and top at the largest int and right and bottom at the
            // smallest, form the empty state the road calls start from.
            this.mDirtyRect.mLeft = this.mDirtyRect.mTop = int.MaxValue;
            this.mDirtyRect.mRight = this.mDirtyRect.mBottom = int.MinValue;
        }

        /// <summary>
        /// Widens each side by one unless it is already at the int limit it moves toward, so
        /// nothing wraps around. A rectangle no call touched stays inverted; for example, left
        /// becomes int.MaxValue - 1 and right becomes int.MinValue + 1.
        /// </summary>
        private void InflateDirtyRect()
        {
            if (this.mDirtyRect.mLeft > int.MinValue)
            {
                --this.mDirtyRect.mLeft;
            }
            if (this.mDirtyRect.mTop > int.MinValue)
            {
                --this.mDirtyRect.mTop;
            }
            if (this.mDirtyRect.mRight < int.MaxValue)
            {
                ++this.mDirtyRect.mRight;
            }
            if (this.mDirtyRect.mBottom >= int.MaxValue)
                return;
            ++this.mDirtyRect.mBottom;
        }

        /// <summary>
        /// These values are cast to uint and passed straight to the road calls, so reordering the
        /// members changes what those calls receive.
        /// </summary>
        public enum ToolModes : uint
        {
            kFlattenRoad,
            kFlattenSlope,
            kLimitRoadGrade,
        }

        public enum ApplyModes : uint
        {
            kApplyToSegment,
            kApplyToConnectedRoads,
        }

        public enum EdgeSculptingModes : uint
        {
            kNone,
            kSmooth,
        }
    }
}

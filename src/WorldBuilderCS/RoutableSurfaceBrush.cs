using Sims3.CSHost;
using Sims3.Math;

namespace WorldBuilderCS
{
    /// <summary>
    /// Paints the routable surface: where sims may walk and the camera may go, or erases both.
    /// The surface type comes from the TerrainBrushForm's list (PaintTerrainTool.RoutableSurfaceType).
    /// </summary>
    public class RoutableSurfaceBrush : TerrainBrushBase
    {
        private TerrainPaintBrushParams mPaintBrushParams;

        public RoutableSurfaceBrush(PaintTerrainTool curTool) : base(curTool)
        {
        }

        public override bool BeginApply(Vector2 posXZ, Vector2 mousePt, TerrainBrushesManager.Brush brush)
        {
            // Stays kErase unless the form reports a selection; with no form or no selection the
            // stroke does not start.
            int surfaceType = (int)PaintTerrainTool.RoutableSurfaceType.kErase;
            TerrainBrushForm form = mTool.ToolForm;
            if (form == null || !form.GetSelectedRoutableSurface(ref surfaceType))
            {
                return false;
            }

            // The form is checked before the base null-brush check, and a failure here returns
            // before any paint session is opened.
            if (!base.BeginApply(posXZ, mousePt, brush))
            {
                return false;
            }

            // Opacity and falloff are off for this mode: the surface is painted fully inside the brush.
            mPaintBrushParams.mCurPt = posXZ;
            mPaintBrushParams.mShape = (uint)brush.shape;
            mPaintBrushParams.mSize = brush.size;
            mPaintBrushParams.mOpacity = 100;
            mPaintBrushParams.mFallOff = 0;
            mPaintBrushParams.mColor = (uint)surfaceType;

            // The session must be open before the first dab. The press point is painted at once,
            // and FinishApply closes the session.
            mTool.CurWorld.StartRoutableSurfacePaint();
            mTool.CurWorld.ApplyRoutableSurfacePaint(ref mPaintBrushParams);
            return true;
        }

        public override void Apply(Vector2 posXZ)
        {
            mPaintBrushParams.mCurPt = posXZ;
            mTool.CurWorld.ApplyRoutableSurfacePaint(ref mPaintBrushParams);
        }

        public override void FinishApply()
        {
            mTool.CurWorld.FinishRoutableSurfacePaint();
            // The undo command is submitted only after the paint session is finished.
            mTool.CurApp.SubmitUndoCommand(new ApplyBrushCommand());

            base.FinishApply();
        }
    }
}

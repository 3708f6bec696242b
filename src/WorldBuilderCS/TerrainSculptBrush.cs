using Sims3.CSHost;
using Sims3.Math;

namespace WorldBuilderCS
{
    /// <summary>
    /// Sculpts the height map with the sculpting modifier selected in the TerrainBrushForm
    /// (hill, valley, smoothen, level, ...). A stroke is one undo step.
    /// </summary>
    public class TerrainSculptBrush : TerrainBrushBase
    {
        private HeightMapBrushParameters mBrushParams;
        private SculptingBrushCmd mCommand;

        public TerrainSculptBrush(PaintTerrainTool curTool) : base(curTool)
        {
        }

        /// <summary>
        /// Returns false, so no stroke begins and no undo command is made, when no sculpting
        /// modifier is selected or the base refuses.
        /// </summary>
        public override bool BeginApply(Vector2 posXZ, Vector2 mousePt, TerrainBrushesManager.Brush brush)
        {
            int modifierId = (int)PaintTerrainTool.SculptModifier.kNothingSelected;
            TerrainBrushForm form = mTool.ToolForm;
            if (form == null || !form.GetSelectedSculptingModifier(ref modifierId) ||
                modifierId == (int)PaintTerrainTool.SculptModifier.kNothingSelected)
            {
                return false;
            }

            if (!base.BeginApply(posXZ, mousePt, brush))
            {
                return false;
            }

            // The brush size is the radius when sculpting (PaintTerrainTool.SetBrushVisualSize).
            mBrushParams.mBrushId = (uint)modifierId;
            mBrushParams.mCenter = posXZ;
            mBrushParams.mRadius = brush.size;
            mBrushParams.mShape = (uint)brush.shape;
            mBrushParams.mFallOff = brush.fallOff;
            // Opacity is a percentage, scaled to 0..1, e.g. 40 -> 0.4.
            mBrushParams.mStrength = brush.opacity / 100.0f;
            // Sampled once at the stroke's start point and kept for the whole stroke, since Apply
            // changes only the center.
            mBrushParams.mTargetHeight = mTool.CurWorld.GetTerrainHeight(posXZ.x, posXZ.y);

            // Backs up the height map before the first dab.
            mCommand = new SculptingBrushCmd(mTool.CurWorldTerrain, new HeightMapUpdateRect(), false);

            // Must come after the command is created, so the backup holds the heights from before
            // this dab.
            mTool.CurWorldTerrain.ApplyBrush(ref mBrushParams);
            return true;
        }

        public override void Apply(Vector2 posXZ)
        {
            // Only the center moves between dabs. Every other parameter stays as set in
            // BeginApply.
            mBrushParams.mCenter = posXZ;
            mTool.CurWorldTerrain.ApplyBrush(ref mBrushParams);
        }

        public override void FinishApply()
        {
            // Null when BeginApply failed or the stroke was already submitted. Clearing it stops a
            // second FinishApply from submitting twice.
            if (mCommand != null)
            {
                mTool.CurApp.SubmitUndoCommand(mCommand);
                mCommand = null;
            }

            base.FinishApply();
        }
    }
}

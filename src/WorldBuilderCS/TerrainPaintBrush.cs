/*
 * Paints the selected terrain layer as a stroke of brush dabs. BeginApply needs a selected layer
 * and the base class's consent, then fills mPaintBrushParams from the brush and tool color, starts
 * a layer paint and paints the first dab. Apply moves the point and paints again. FinishApply
 * closes the paint, submits an ApplyBrushCommand and then lets the base finish.
 */
using System;
using Sims3.CSHost;

namespace WorldBuilderCS
{
	public class TerrainPaintBrush : TerrainBrushBase
	{
		/// <summary>
		/// Brush state kept across a stroke. Apply changes only mCurPt, so every dab uses the
		/// settings from BeginApply; TerrainMaskBrush reuses this field.
		/// </summary>
		protected TerrainPaintBrushParams mPaintBrushParams;

        public TerrainPaintBrush(PaintTerrainTool curTool) : base(curTool)
        {
        }

        public override bool BeginApply(Sims3.Math.Vector2 posXZ, Sims3.Math.Vector2 mousePt, TerrainBrushesManager.Brush brush)
        {
                byte layerId = 0;
                if (!GetSelectedLayerId(ref layerId))
                {
                        return false;
                }

                if (!base.BeginApply(posXZ, mousePt, brush))
                {
                        return false;
                }

                mPaintBrushParams.mCurPt = posXZ;
                mPaintBrushParams.mLayerId = layerId;
                mPaintBrushParams.mShape = (uint)brush.shape;
				mPaintBrushParams.mSize = brush.size;
				mPaintBrushParams.mOpacity = brush.opacity;
				mPaintBrushParams.mFallOff = brush.fallOff;
				mPaintBrushParams.mColor = (uint)mTool.Color;

				mTool.CurWorld.StartLayerPaintBrushApply(layerId);
				// BeginApply returns the first dab's result, after the layer paint has already
				// been started.
				return mTool.CurWorld.ApplyLayerPaintBrush(ref mPaintBrushParams, CurPaintModes);
        }

        public override void FinishApply()
        {
			mTool.CurWorld.FinishLayerPaintBrushApply();
			WorldBuilderMainForm.Instance.SubmitUndoCommand(new ApplyBrushCommand());
			
            base.FinishApply();
        }
        
        public override void Apply(Sims3.Math.Vector2 posXZ)
        {
            mPaintBrushParams.mCurPt = posXZ;

            mTool.CurWorld.ApplyLayerPaintBrush(ref mPaintBrushParams, CurPaintModes);
        }
        
        /// <summary>
        /// Derived tools may override this function to provide custom source of selecting the current layer id.
        /// </summary>
        /// <param name="layerId"> outputs the id of the selected layer. </param>
        /// <returns> true when layer is successfully selected. </returns>
        public virtual bool GetSelectedLayerId(ref byte layerId)
        {
			TerrainBrushForm form = mTool.ToolForm;
            // False when the tool has no form.
            return form != null ? form.GetSelectedPaintingLayer(ref layerId) : false;
        }
	}
}

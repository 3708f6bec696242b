using Sims3.CSHost;
using Sims3.Math;

namespace WorldBuilderCS
{
    /// <summary>
    /// Base of the PaintTerrainTool's brushes. The tool makes one brush per stroke:
    /// BeginApply on mouse down, Apply on each drag, FinishApply on mouse up.
    /// </summary>
    public abstract class TerrainBrushBase
    {
        protected PaintTerrainTool mTool;

        protected TerrainBrushBase(PaintTerrainTool tool)
        {
            mTool = tool;
        }

        // Paint modes handed to World.ApplyLayerPaintBrush: none paints the layer over the layers above it.
        protected uint CurPaintModes
        {
            get { return mTool.IndividualPaintMode ? TerrainPaintBrushParams.kPaintModeIndividual : 0; }
        }

        /// <summary>
        /// Starts a stroke at posXZ (terrain) and mousePt (render panel).
        /// </summary>
        /// <returns> false when the stroke cannot start; the tool then drops the brush. </returns>
        public virtual bool BeginApply(Vector2 posXZ, Vector2 mousePt, TerrainBrushesManager.Brush brush)
        {
            // The base only rejects a null brush. Overrides run their own checks first and return
            // false if this does.
            return brush != null;
        }

        /// <summary>
        /// The default ignores drags. RoutableSurfaceBrush repaints at each new point.
        /// </summary>
        public virtual void Apply(Vector2 posXZ)
        {
        }

        /// <summary>
        /// The default has nothing to release. Overrides call it last.
        /// </summary>
        public virtual void FinishApply()
        {
        }
    }
}

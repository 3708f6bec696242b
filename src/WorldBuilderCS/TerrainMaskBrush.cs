/*
 * Paints the world's terrain mask in one of two modes chosen by the tool's IsMaskUseRoads flag. In
 * freehand mode, BeginApply registers the tool for per-frame updates, starts a mask paint and
 * paints the first dab. Each Apply then repaints at the new point with the same parameters, and
 * FinishApply closes the paint, submits an ApplyBrushCommand and unregisters the tool. In road
 * mode the whole mask is built in BeginApply from the road object under the mouse, and Apply and
 * FinishApply do nothing. All three steps of TerrainPaintBrush are replaced, so no painting layer
 * is selected.
 */
using System;
using Sims3.Math;
using Sims3.CSHost;

namespace WorldBuilderCS
{
    public class TerrainMaskBrush : TerrainPaintBrush
    {
        public TerrainMaskBrush(PaintTerrainTool curTool) : base(curTool)
        {
        }
        
        public override bool BeginApply(Vector2 posXZ, Sims3.Math.Vector2 mousePt, TerrainBrushesManager.Brush brush)
        {
            if (!mTool.IsMaskUseRoads)
            {
                return BeginMaskApply(posXZ, mousePt, brush);
            }

            int roadIntersectionIndex = -1;

            bool bPickedObject;
            RoadObject roadObject;
            Vector3 pickedPos;
			// A miss or a null object ends with false before any mask paint starts.
			mTool.CurWorldTerrain.PickRoadObject((int)mousePt.x, (int)mousePt.y, out bPickedObject, out roadObject, out pickedPos, out roadIntersectionIndex);
            if (!bPickedObject || roadObject == null)
            {
                return false;
            }

            // Only size, opacity and falloff are set for road masks; shape, color and point keep
            // the values the last stroke left.
            mPaintBrushParams.mSize = brush.size;
            mPaintBrushParams.mOpacity = brush.opacity;
            mPaintBrushParams.mFallOff = brush.fallOff;

			World world = mTool.CurWorld;
			world.StartMaskPaint();
            
            // Splines receive the brush parameters, while roundabouts and intersections build
            // their mask without them. Any other type still starts and finishes the mask paint and
            // returns true.
            switch (roadObject.GetObjectType())
            {
                case RoadObject.Type.kRoadSpline:
                case RoadObject.Type.kWaterSpline:
                {
                    RoadSpline roadSpline = roadObject as RoadSpline;
                    roadSpline.CreateMask(ref mPaintBrushParams);
                    break;
                }
                
                case RoadObject.Type.kRoundabout:
                case RoadObject.Type.kRoadIntersection:
                {
                    RoadIntersection intersection = roadObject as RoadIntersection;
                    intersection.CreateMask();
                    break;
                }
            }

			world.FinishMaskPaint();
			return true;
        }
        
        public override void Apply(Vector2 posXZ)
        {
            if (!mTool.IsMaskUseRoads)
            {
                ApplyMask(posXZ);
            }
        }

        public override void FinishApply()
        {
            if (!mTool.IsMaskUseRoads)
            {
                FinishMaskApply();
            }
        }

        private bool BeginMaskApply(Vector2 posXZ, Sims3.Math.Vector2 mousePt, TerrainBrushesManager.Brush brush)
        {
            mTool.CurApp.AddPerFrameUpdateTarget(mTool);

            mPaintBrushParams.mCurPt = posXZ;
            mPaintBrushParams.mShape = (uint)brush.shape;
            mPaintBrushParams.mSize = brush.size;
            mPaintBrushParams.mOpacity = brush.opacity;
            mPaintBrushParams.mFallOff = brush.fallOff;
            mPaintBrushParams.mColor = (uint)mTool.Color;

            mTool.CurWorld.StartMaskPaint();
            mTool.CurWorld.ApplyMaskPaint(ref mPaintBrushParams);

            return true;
        }

        private void ApplyMask(Vector2 posXZ)
        {
            mPaintBrushParams.mCurPt = posXZ;
            mTool.CurWorld.ApplyMaskPaint(ref mPaintBrushParams);
        }

        private void FinishMaskApply()
        {
			mTool.CurWorld.FinishMaskPaint();
			WorldBuilderMainForm.Instance.SubmitUndoCommand(new ApplyBrushCommand());
            mTool.CurApp.RemovePerFrameUpdateTarget(mTool);
        }
    }
}

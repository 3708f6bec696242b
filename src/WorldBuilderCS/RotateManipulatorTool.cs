/*
 * Rotation manipulator: it draws ring-shaped handles around the selected game object or lot, works
 * out which ring or body the cursor is over, and hands left-button drags to a rotator object that
 * previews and then commits the new orientation. Rebuild fills the ring list from the selected
 * type, while road selections get a RotateRoadTool sub tool instead, which then receives mouse,
 * key and status calls. The overrides for picking, highlighting, drawing and modifier creation
 * work over the shared ring list, and the rotators read CurMoveMode to learn which axis was
 * grabbed. The rotators also call back into UpdateTransform and SnapRotation on the tool that
 * created them. Rebuild clears the list each time, so rings never carry over from one selection to
 * the next.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using WorldBuilderCS.Localization;
using WorldBuilderCS.WorldHost;
using Sims3.CSHost;
using Sims3.Math;
using Sims3.SimIFace;

namespace WorldBuilderCS
{
    /// <summary>
    /// Keeps one ring per rotatable axis of the current selection plus an optional sub tool; when
    /// mSubTool is set it takes over mouse, key and status handling.
    /// </summary>
    internal sealed class RotateManipulatorTool : BaseManipulatorTool
    {
        #region "Local data"
        /// <summary>
        /// Circle instances built by Rebuild; they are drawn, picked and highlighted in list order,
        /// so where rings overlap on screen the earliest added (Y, then Z, then X) wins in Pick.
        /// </summary>
        private ArrayList mCirclesList = new ArrayList();
        /// <summary>
        /// World-space ring radius, passed through GetScaledLength together with the ring centre
        /// before use.
        /// </summary>
        private const float kCircleRadius = 3f;
        /// <summary>
        /// Quarter turn used to tip the base Y-axis ring onto the other two axes.
        /// </summary>
        private const float kHalfPI = (float) Math.PI / 2.0f;
        /// <summary>
        /// Non-null only while a road piece is selected; Rebuild and Escape shut it down before
        /// clearing it.
        /// </summary>
        private WorldBuilderTool mSubTool;
        #endregion // Local data

        public RotateManipulatorTool()
        {
        }

        #region "ManipulatorTool methods and properties."

        /// <summary>
        /// Horizontal dead zone in pixels for lot rotation: shorter drags do not rotate, and longer
        /// ones have it subtracted so rotation starts from zero at the threshold instead of
        /// jumping.
        /// </summary>
        internal const int kDragRotateThreshold = 8;

        /*override*/
        public override WorldBuilderTool.eToolID GetID()
        {
            return WorldBuilderTool.eToolID.kToolRotate;
        }

        /*override*/
        public override string GetStatusInfo()
        {
            // While a road piece is selected, the sub tool's status text replaces this tool's.
            if (mSubTool == null)
            {
                return Strings.kRotateTool_Status;
            }
            return mSubTool.GetStatusInfo();
        }

        /*override*/
        public override void Shutdown()
        {
            // The sub tool gets its own Shutdown call before the base shutdown runs.
            if (mSubTool != null)
            {
                mSubTool.Shutdown();
            }

            base.Shutdown();
        }

        // Mouse_down handling.
        /*override*/
        public override bool MouseDown(object sender, MouseEventArgs e)
        {
            // Every input handler returns false straight away while the shared sbEnabled flag is
            // off, leaving the event unhandled.
            if (!sbEnabled)
            {
                return false;
            }

            // Only left-button presses are handled; other buttons are reported as not handled.
            if ((e.Button & MouseButtons.Left) == 0)
            {
                return false;
            }

            // Without a sub tool the base class handles the press; with one, only the road tool
            // sees the event.
            if (mSubTool == null)
            {
                return base.MouseDown(sender, e);
            }
            else
            {
                return mSubTool.MouseDown(sender, e);
            }
        }

        // Mouse_up handling.
        /*override*/
        public override bool MouseUp(object sender, MouseEventArgs e, ref bool bRemoveTool)
        {
            if (!sbEnabled)
            {
                return false;
            }

            if ((e.Button & MouseButtons.Left) == 0)
            {
                return false;
            }

            if (mSubTool == null)
            {
                return base.MouseUp(sender, e, ref bRemoveTool);
            }
            else
            {
                return mSubTool.MouseUp(sender, e, ref bRemoveTool);
            }
        }

        // Mouse_move handling.
        /*override*/
        public override bool MouseMove(object sender, MouseEventArgs e)
        {
            if (!sbEnabled)
            {
                return false;
            }

            // With no left button held the move is a hover: rings under the cursor are highlighted
            // and the event is reported unhandled.
            if ((e.Button & MouseButtons.Left) == 0)
            {
                Highlight(e.X, e.Y);
                return false;
            }

            if (mSubTool == null)
            {
                return base.MouseMove(sender, e);
            }
            else
            {
                return mSubTool.MouseMove(sender, e);
            }
        }

        // Key handling.
        /*override*/
        public override bool KeyDown(object sender, KeyEventArgs e)
        {
            if (!sbEnabled)
            {
                return false;
            }

            // Is escape key.
            if (e.KeyCode == Keys.Escape)
            {
                // Escape leaves road rotation by discarding the sub tool and restoring this tool's
                // status text; with no sub tool, Escape falls through to the base handler below.
                if (mSubTool != null)
                {
                    mSubTool.Shutdown();
                    mSubTool = null;

                    // Update status info in bottom of the main form.
                    WorldBuilderMainForm.Instance.StatusInfo = GetStatusInfo();
                    return true;
                }
            }
            else
            {
                // Other keys go to the sub tool when one exists and its answer is returned,
                // skipping the base handler.
                if (mSubTool != null)
                {
                    return mSubTool.KeyDown(sender, e);
                }
            }

            return base.KeyDown(sender, e);
        }
        #endregion // ManipulatorTool methods and properties.

        #region "BaseManipulatorTool methods and properties."

        /*override*/
        protected override BaseModifier CreateModifier(object curObject, Type objectType, int curCursorX, int curCursorY)
        {
            // Types are matched exactly, so subclasses of RCSGameObject or Lot get no rotator and
            // null is returned, as for any other type.
            if (objectType == typeof(RCSGameObject))
            {
                return new GameObjectRotator(curObject as RCSGameObject, this, curCursorX, curCursorY);
            }
            else if (objectType == typeof(Lot))
            {
                return new LotRotator(curObject as Lot, this, curCursorX, curCursorY);
            }

            return null;
        }

        // Rebuild rotation circles.
        /*override*/
        protected override void Rebuild(Type selObjectType)
        {
            // The list is emptied and any sub tool discarded first, so nothing from the previous
            // selection survives; since UpdateTransform also calls this, a road sub tool is
            // recreated on each such call.
            mCirclesList.Clear();

            if (mSubTool != null)
            {
                mSubTool.Shutdown();
                mSubTool = null;
            }

            // Road pieces get no rings; the road tool takes over and its status text is shown at
            // once.
            if (selObjectType == typeof(RoadObject) || selObjectType == typeof(RoadSpline) ||
                selObjectType == typeof(RoadIntersection))
            {
                mSubTool = new RotateRoadTool(WorldBuilderMainForm.Instance);
                WorldBuilderMainForm.Instance.StatusInfo = mSubTool.GetStatusInfo();
                return;
            }

            WorldBuilderMainForm mainForm = WorldBuilderMainForm.Instance;
            // A lot gets a single Y-axis ring at its position with no rotation, so it can only be
            // turned about the vertical, and its color does not follow CurMoveMode.
            if (selObjectType == typeof(Lot))
            {
                Lot pCurLot = mainForm.GetCurrentlySelectedLot();
                if (pCurLot != null)
                {
                    Matrix44 transform = Matrix44.gIdentity;
                    transform.pos = pCurLot.Position.ToVector4();
                    float fRadius = GetScaledLength(pCurLot.Position, kCircleRadius);
                    mCirclesList.Add(new Circle(transform, fRadius, kYAxisColor, MoveMode.kYAxis));
                }

                return;
            }
 
            if (selObjectType == typeof(RCSGameObject))
            {
                RCSGameObject pCurObj = WorldBuilderMainForm.Instance.GetCurrentlySelectedObject();
                if (pCurObj != null)
                {
                    // Objects without a transform component get no rings at all.
                    if (pCurObj.TransformComponent != null)
                    {
                        Matrix44 objTransform = pCurObj.TransformComponent.Transform;

                        Vector4 objPos = pCurObj.TransformComponent.Transform.pos;
                        float fRadius = GetScaledLength(objPos.ToVector3(), kCircleRadius);

                        // Y axis circle.
                        uint circleColor = (CurMoveMode == MoveMode.kYAxis ? kSelectionColor : kYAxisColor);
                        // The ring grabbed in the current drag (CurMoveMode) is drawn in the
                        // selection color; the Y ring uses the object's own transform, so it
                        // follows the object's rotation.
                        Circle curCircle
                            = new Circle(objTransform, fRadius, circleColor, MoveMode.kYAxis);

                        mCirclesList.Add(curCircle);

                        // Z axis circle. Don't rotate around Z and X axis for trees.
                        if (pCurObj.TreeComponent != null)
                        {
                            // Trees stop after the Y ring, and trellis plants below do the same,
                            // so Pick can never return kXAxis or kZAxis for them.
                            return;
                        }

                        // Do not rotate around Z and X axis for trellis plant.
                        GameObject catalogObject = pCurObj.GameObject;
                        if (catalogObject != null && catalogObject.HasCatalogProductTypeFlag(
                            CatalogProductObject.eTypeFlag.kUseTerrainHeightForTrellisPlants))
                        {
                            return;
                        }


                        // A quarter turn about X tips the base ring from the XZ plane into the XY
                        // plane, making it the ring for rotation about Z; combining it with
                        // objTransform keeps it in the object's frame.
                        Matrix44 curTransform = Matrix44.gIdentity;
                        curTransform.SetRotationX(kHalfPI);
                        circleColor = (CurMoveMode == MoveMode.kZAxis ? kSelectionColor : kZAxisColor);
                        curCircle =
                            new Circle(curTransform * objTransform, fRadius, circleColor, MoveMode.kZAxis);

                        mCirclesList.Add(curCircle);

                        // X axis circle.
                        curTransform = Matrix44.gIdentity;
                        // A quarter turn about Z tips the base ring into the YZ plane, giving the
                        // ring for rotation about X.
                        curTransform.SetRotationZ(kHalfPI);
                        circleColor = (CurMoveMode == MoveMode.kXAxis ? kSelectionColor : kXAxisColor);
                        curCircle =
                            new Circle(curTransform * objTransform, fRadius, circleColor, MoveMode.kXAxis);

                        mCirclesList.Add(curCircle);
                    }

                    return;
                }
            }
        }

        // Unhighlight all circles.
        /*override*/
        protected override void ResetColor()
        {
            // Restores every ring to its axis color regardless of hover; any mode that is neither
            // kXAxis nor kYAxis gets the Z color.
            foreach (Circle curCircle in mCirclesList)
            {
                curCircle.mColor = ((curCircle.mRotationType == MoveMode.kXAxis) ? kXAxisColor
                    : ((curCircle.mRotationType == MoveMode.kYAxis) ? kYAxisColor : kZAxisColor));
            }
        }

        // Return circle where the mouse is on.
        /*override*/
        protected override MoveMode Pick(int screenX, int screenY)
        {
            WorldBuilderMainForm pForm = WorldBuilderMainForm.Instance;
            // Rings are tested first and the first hit wins; Circle.Pick also recolors the hit
            // ring as a side effect.
            foreach (Circle curCircle in mCirclesList)
            {
                if (curCircle.Pick(screenX, screenY))
                {
                    // While snap-to-grid is active a ring hit still counts, but as a whole-object
                    // grab rather than a single axis.
                    if (pForm.SnapToGridToolActive)
                    {
                        return MoveMode.kEntireObject;
                    }
                    return curCircle.mRotationType;
                }
            }

            // Check if the mouse is on object other than the one selected now.
            RCSGameObject curObj = PickGameObject(screenX, screenY);
            // Clicking the selected object's body (same ObjectId) is a whole-object grab; clicking
            // any other object falls through to the lot check.
            if (curObj != null)
            {
                RCSGameObject pCurSelObject = pForm.GetCurrentlySelectedObject();
                if (pCurSelObject != null && 
                    pCurSelObject.ObjectId == curObj.ObjectId)
                {
                    return MoveMode.kEntireObject;
                }
            }

            // The picked lot is disposed on both paths once its Id has been compared, so it is not
            // kept beyond this call.
            Lot curLot = PickLot(screenX, screenY);
            if (curLot != null)
            {
                Lot pCurSelLot = pForm.GetCurrentlySelectedLot();
                if (pCurSelLot != null && pCurSelLot.Id == curLot.Id)
                {
                    curLot.Dispose();
                    return MoveMode.kEntireObject;
                }
                curLot.Dispose();
            }

            // Nothing relevant is under the cursor, so no rotation mode is chosen.
            return MoveMode.kNoMove;
        }

        // Highlight circle if mouse is on top of it.
        /*override*/
        protected override void Highlight(int screenX, int screenY)
        {
            // Only rings still showing the selection color are reverted, so leaving a ring
            // restores its axis color while other rings keep theirs.
            foreach (Circle curCircle in mCirclesList)
            {
                if (curCircle.Pick(screenX, screenY))
                {
                    curCircle.mColor = kSelectionColor;
                }
                else
                {
                    if (curCircle.mColor == kSelectionColor)
                    {
                        curCircle.mColor = ((curCircle.mRotationType == MoveMode.kXAxis) ? kXAxisColor
                            : ((curCircle.mRotationType == MoveMode.kYAxis) ? kYAxisColor : kZAxisColor));
                    }
                }
            }
        }

        // Main draw entry.
        /*override*/
        protected override void DrawPrimitive()
        {
            UpdateManipulator();
            foreach (Circle curCircle in mCirclesList)
            {
                curCircle.Draw();
            }
        }

        // Update circles to next frame. Used when moving camera and selected objects do not change.
        internal void UpdateTransform(Type selObjectType)
        {
            // Delegates to Rebuild, so it also resets any sub tool; GameObjectRotator calls it on
            // each preview step so the rings follow the object.
            Rebuild(selObjectType);
        }

        // If shift key is holded snap rotation to 15 degree rotation.
        internal bool SnapRotation()
        {
            // Reads the current global modifier state, so it reflects Shift at call time rather
            // than at drag start; only LotRotator uses it.
            return (Control.ModifierKeys & Keys.Shift) == 0 ? false : true;
        }

        #endregion // BaseManipulatorTool methods and properties.

        #region "Rotation circle."

        // Group of lines organized to make a circle.
        private sealed class Circle
        {
            /// <summary>
            /// 33 points give 32 segments; with a step of PI/16 the last point lands at angle 2*PI,
            /// closing the ring on its first point.
            /// </summary>
            private const uint kNumPoints = 33;
            private ArrayList mLines = new ArrayList();

            /// <summary>
            /// Written by the tool's Highlight and ResetColor and by Circle.Pick, and read on every
            /// Draw.
            /// </summary>
            internal uint mColor;
            /// <summary>
            /// Axis this ring rotates about, returned by the tool's Pick when the ring is hit.
            /// </summary>
            internal MoveMode mRotationType;

            internal Circle(Matrix44 transform, float radius, uint color, MoveMode rotationType)
            {
                mColor = color;
                mRotationType = rotationType;
                Rebuild(transform, radius);
            }

            internal void Rebuild(Matrix44 transform, float radius)
            {
                mLines.Clear();
                float fIncrement = (float)Math.PI / 16.0f;
                // The ring starts at angle 0, the local point (0,0,1) scaled by the radius; points
                // are (sin a, 0, cos a), so the unrotated ring lies in the XZ plane around the
                // local Y axis.
                Vector3 vEndPt = new Vector3(0.0f, 0.0f, 1.0f);
                vEndPt *= radius;
                // The translation is added separately from pos after TransformVector maps the
                // point.
                vEndPt = transform.TransformVector(vEndPt) + transform.pos.ToVector3();
                // Each step reuses the previous end as the new start, so segments join; for
                // example i = 8 gives angle PI/2, the local +X point.
                for (uint i = 1; i < kNumPoints; i++)
                {
                    Vector3 vStartPt = vEndPt;

                    vEndPt.Set((float)Math.Sin((double)((float)i * fIncrement)), 
                                0.0f, (float)Math.Cos((double)((float)i * fIncrement)));
                    vEndPt *= radius;
                    vEndPt = transform.TransformVector(vEndPt) + transform.pos.ToVector3();
                
                    mLines.Add(new Line(vStartPt, vEndPt));
                }
            }

            internal void Draw()
            {
                foreach (Line curLine in mLines)
                {
                    curLine.Draw(mColor);
                }
            }

            // Is screen coordinates inside this circle?
            internal bool Pick(int screenX, int screenY)
            {
                // Hit testing is done per segment with PickLine against the screen position; the
                // first hitting segment ends the search and leaves the ring in the selection
                // color.
                foreach (Line curLine in mLines)
                {
                    if (PickLine(curLine.mStartPt, curLine.mEndPt, new Vector2((float)screenX, (float)screenY)))
                    {
                        mColor = kSelectionColor;
                        return true;
                    }
                }

                return false;
            }
        }
        
        // Piece that makes a circle.
        private sealed class Line
        {
            internal Vector3 mStartPt;
            internal Vector3 mEndPt;

            internal Line(Vector3 startPt, Vector3 endPt)
            {
                mStartPt = startPt;
                mEndPt   = endPt;
            }

            internal void Draw(uint color)
            {
                GraphicsUtil.DrawWorldLine(ref mStartPt, ref mEndPt, color, true);
            }
        }

        #endregion // Rotation circle.


        #region "Modifiers"

        // Rotator for RCSGameObject.
        private sealed class GameObjectRotator : GameObjectModifier
        {
            /// <summary>
            /// Tool that created this rotator; read for CurMoveMode and told to rebuild its rings
            /// on each preview step.
            /// </summary>
            private RotateManipulatorTool mRotateTool;
            /// <summary>
            /// Position at drag start; it is the screen-space pivot for the angle and is passed
            /// unchanged to Move when finalizing.
            /// </summary>
            private Vector3 mObjectInitialPos = new Vector3();
            private Vector3 mObjectInitialRot = new Vector3();
            /// <summary>
            /// Cursor position where the drag began; the angle is always measured from this point
            /// around the projected pivot, not accumulated step by step.
            /// </summary>
            private Vector2 mRotationAnchor = new Vector2();
            private Vector2 mPrevMousePt = new Vector2();    // Previous mouse location.
            /// <summary>
            /// Mouse movement of the previous step, compared with the current step to detect a
            /// reversal in direction.
            /// </summary>
            private Vector2 mPrevMouseOffset = Vector2.gZero;
            private bool mbInvertAngle = false;     // When mouse location goes past mass center, object should rotate in
                                                    // opposite direction.

            private World mWorld;
            private WorldBuilderMainForm mMainForm;

            /// <summary>
            /// mPrevMousePt starts at the anchor and mPrevMouseOffset at zero, so the first step's
            /// movement is measured from the click point and cannot flip the direction.
            /// </summary>
            internal GameObjectRotator(RCSGameObject gameObject, RotateManipulatorTool rotateTool, int curCursorX, int curCursorY)
            {
                mMainForm = WorldBuilderMainForm.Instance;
                mWorld = mMainForm.GetCurrentWorld();

                mGameObject = gameObject;
                mRotateTool = rotateTool;

                mObjectInitialPos = gameObject.Position;
                mObjectInitialRot = gameObject.Rotation;

                mRotationAnchor.Set(curCursorX, curCursorY);
                mPrevMousePt = mRotationAnchor;
            }

            internal override bool PreliminaryMod(int screenX, int screenY)
            {
                if (mGameObject == null) 
                {
                    return false;
                }

                // Owned by lot, probably decorations.
                if (mGameObject.Manager != null && mGameObject.Manager is Lot)
                {
                    return false;
                }

                Vector2 curMousePt = new Vector2(screenX, screenY);
                // Only one component of initRot is set; for kNoMove or any other mode the zero
                // vector is previewed.
                Vector3 initRot = Vector3.gZero;
                MoveMode curRotMode = mRotateTool.CurMoveMode;

                // Allow object to rotate around its own Y axis even mouse is delected on other circle.
                if (curRotMode == MoveMode.kEntireObject || curRotMode == MoveMode.kYAxis)
                {
                    initRot.y = CalculateRotationAngleByCircle(curMousePt);
                }
                else if (curRotMode == MoveMode.kXAxis)
                {
                    initRot.x = CalculateRotationAngleByCircle(curMousePt);
                }
                else if (curRotMode == MoveMode.kZAxis)
                {
                    initRot.z = CalculateRotationAngleByCircle(curMousePt);
                }

                // Save curMousePt information and calculate offset for this time.
                mPrevMouseOffset = curMousePt - mPrevMousePt;
                // This update has to follow CalculateRotationAngleByCircle, which reads the
                // previous point and offset; updating first would compare this step with itself.
                mPrevMousePt = curMousePt;

                mGameObject.SetPreliminaryRotation(ref initRot);
                
                // If control key is being pressed move current trees onto terrain.
                if (Control.ModifierKeys == Keys.Control)
                {
                    // The check is equality, so Ctrl combined with Shift or Alt does not snap the
                    // trees.
                    TreeComponent treeComponent = mGameObject.TreeComponent;
                    if (treeComponent != null)
                    {
                        treeComponent.SnapTreesInClusterToTerrain();
                    }

                }

                // Rebuilds the rings so they follow the previewed orientation.
                mRotateTool.UpdateTransform(typeof(RCSGameObject));

                return true;
            }

            internal override bool FinalizeMod(int screenX, int screenY)
            {
                // Clearing the reversal flag means a later drag with this rotator starts
                // unreversed.
                mbInvertAngle = false;

                if (mGameObject == null)
                {
                    return false;
                }

                // Position stays at its drag-start value while the current rotation becomes the
                // new one, with the start position and rotation also passed in.
                mGameObject.Move(mObjectInitialPos, mGameObject.Rotation, mObjectInitialPos, mObjectInitialRot, false);
                mMainForm.RefreshPropertyBrowser();

                return true;
            }

            // Calculate rotation angle around current center of World Builder.
            private float CalculateRotationAngleByCircle(Vector2 curMousePt)
            {
                Vector2 initialPos = new Vector2();
                // If the start position cannot be projected to the screen, this step applies no
                // rotation.
                if (!World.GetScreenCoordinates(ref mObjectInitialPos, ref initialPos))
                {
                    return 0.0f;
                }
                // Both offsets are taken from the projected pivot, so the angle is the one swept
                // around the object on screen.
                Vector2 initialOffset = mRotationAnchor - initialPos;
                Vector2 curMouseOffset = curMousePt - initialPos;
                float fRotateAngle = Vector2.ComputeAngle(initialOffset, curMouseOffset);
                fRotateAngle /= 10.0f;      // Adjust degree selected to fit better.

                // Detect mouse move direction.
                Vector2 vOffset = curMousePt - mPrevMousePt;
                // A negative dot product means this step moved against the previous one and flips
                // mbInvertAngle; for example, previous (5,0) and now (-3,0) give -15.
                float fResult = Vector2.DotProduct(vOffset, mPrevMouseOffset);
                if (fResult < 0.0f)
                {
                    mbInvertAngle = !mbInvertAngle;
                }

                if (!mbInvertAngle)
                {
                    return fRotateAngle;
                }
                else
                {
                    return -fRotateAngle;
                }
            }
        }

        // Rotator for selected lot.
        private sealed class LotRotator : LotModifier
        {
            private RotateManipulatorTool mRotateTool;
            /// <summary>
            /// Lot position at drag start; both preview and commit reuse it, so the lot turns in
            /// place.
            /// </summary>
            private Vector3 mLotPos = new Vector3();
            /// <summary>
            /// Rotation in degrees at drag start, added to the drag angle in
            /// CalculateRotationAngle.
            /// </summary>
            private float mLotStartRotationDegree;
            /// <summary>
            /// Latest preview rotation in degrees, committed by FinalizeMod; modes other than Y or
            /// whole-object leave it at its last value.
            /// </summary>
            private float mLotCurRotationDegree;
            /// <summary>
            /// Only the X coordinate of the click is kept, since lot rotation depends on horizontal
            /// drag alone.
            /// </summary>
            private int mRotationAnchorX;

            private World mWorld;
            private WorldBuilderMainForm mMainForm;

            internal LotRotator(Lot lot, RotateManipulatorTool rotateTool, int curCursorX, int curCursorY)
            {
                mMainForm = WorldBuilderMainForm.Instance;
                mWorld = mMainForm.GetCurrentWorld();

                mLot = lot;
                mLot.KeepTerrain = KeepTerrain();
                mRotateTool = rotateTool;

                mLotPos = mLot.Position;
                mLotCurRotationDegree = mLotStartRotationDegree = mLot.RotationDegree;
                mRotationAnchorX = curCursorX;
            }

            internal override bool PreliminaryMod(int screenX, int screenY)
            {
                if (mLot == null)
                {
                    return false;
                }

                MoveMode curRotMode = mRotateTool.CurMoveMode;
                if (curRotMode == MoveMode.kEntireObject || curRotMode == MoveMode.kYAxis)
                {
                    // CalculateRotationAngle returns radians, converted here to degrees for
                    // MovePreliminary and Move.
                    mLotCurRotationDegree =
                        Geometry.Degrees(CalculateRotationAngle(screenX, mRotationAnchorX));
                }

                // Preliminary drawing is switched on at each step and off again in FinalizeMod.
                mLot.EnableDrawPreliminaryLot(true);

                mLot.MovePreliminary(ref mLotPos, mLotCurRotationDegree);

                return true;
            }

            internal override bool FinalizeMod(int screenX, int screenY)
            {
                if (mLot == null)
                {
                    return false;
                }
                mLot.Move(ref mLotPos, mLotCurRotationDegree);
                mLot.EnableDrawPreliminaryLot(false);
                // Clearing mLot makes any later PreliminaryMod or FinalizeMod on this rotator
                // return false.
                mLot = null;
                mMainForm.RefreshPropertyBrowser();

                return true;
            }

            // Calculate rotation angle around current camera center.
            private float CalculateRotationAngle(int screenX, int rotationAnchorX)
            {
                // Shift is sampled on each call, so snapping can switch on or off mid-drag.
                bool bIsSnapRotation = mRotateTool.SnapRotation();
                int iOffset = screenX - rotationAnchorX;
                int iOffsetMode = (Math.Abs(iOffset) % 152); // One full rotation around Y axis.
                // The offset wraps every 152 pixels and keeps its sign: -160 becomes -8; after the
                // 8-pixel dead zone, 144 pixels at 2.5 degrees each make 360, one full turn.
                iOffset = (iOffset < 0) ? -iOffsetMode : iOffsetMode;

                // Inside the dead zone rotation is zero and snapping is turned off, so the lot
                // keeps its exact start angle even with Shift held.
                if (Math.Abs(iOffset) < kDragRotateThreshold)
                {
                    iOffset = 0;
                    bIsSnapRotation = false;
                }
                else
                {
                    // Moves the offset 8 pixels toward zero so rotation begins at the threshold:
                    // 30 becomes 22, and -8 becomes 0.
                    iOffset += (iOffset > 0) ? -RotateManipulatorTool.kDragRotateThreshold
                                             : RotateManipulatorTool.kDragRotateThreshold;
                }

                float fRotationAngle = iOffset;
                float fRotatePerDegree = Geometry.Radians(2.5f); // 2.5 degree rotates for every 1 degree mouse moves.
                float fRotateAngle = fRotationAngle * fRotatePerDegree;
                // The start rotation is added before snapping, so the snap applies to the absolute
                // angle: 22 pixels give 55 degrees, plus a 10 degree start makes 65, which snaps
                // to 60.
                fRotateAngle += Geometry.Radians(mLotStartRotationDegree);

                if (bIsSnapRotation)
                {
                    float fSnapAngle = Geometry.Radians(15);    // 15 degree rotation limit.
                    // The int cast truncates toward zero, so snapping moves negative angles toward
                    // zero as well: -20 degrees becomes -15.
                    int iMultipler = (int)(fRotateAngle / fSnapAngle);
                    fRotateAngle = iMultipler * fSnapAngle;
                }

                return fRotateAngle;
            }

        }

        #endregion  // Modifiers
    }
}

/*
 * Base for manipulator tools. It adds a mode with three states to the select tool: nothing
 * selected, selected, or moving. Drawing, handle hit tests and the actual edits are left to
 * subclass hooks. With nothing selected, a press goes to SelectTool; once something is selected,
 * RebuildManipulator builds handles for that kind of selection. A press that Pick maps to a handle
 * starts a drag and obtains a BaseModifier from CreateModifier. Moves then go to PreliminaryMod
 * and the release goes to FinalizeMod. UpdateManipulator rebuilds the handles when the camera
 * moves, and PickLine and GetScaledLength are screen-space helpers for subclasses.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Sims3.CSHost;
using Sims3.Math;
using Sims3.SimIFace;

using WorldBuilderCS.WorldHost;


namespace WorldBuilderCS
{
    internal abstract class BaseManipulatorTool : SelectTool
    {
        /// <summary>
        /// Packed 32-bit colors for subclasses that draw the axis handles and the highlighted
        /// handle; nothing in this class reads them.
        /// </summary>
        protected const uint kXAxisColor = 0xffff0000;
        protected const uint kYAxisColor = 0xff00ff00;
        protected const uint kZAxisColor = 0xff0000ff;
        protected const uint kSelectionColor = 0xffffff00;

        /// <summary>
        /// Largest excess, in screen pixels, of the mouse's summed distances to a segment's ends
        /// over the segment's length that PickLine still counts as a hit.
        /// </summary>
        const float kPickThreshold = 1.0f;

        /// <summary>
        /// Tool state; it starts at kSelectionEmpty, the enum default, until a selection exists.
        /// </summary>
        private enum Mode
        {
            kSelectionEmpty,
            kObjectSelected,
            kObjectMoving
        }

        /// <summary>
        /// Which handle a press grabbed, as returned by Pick; kNoMove means the press missed every
        /// handle.
        /// </summary>
        internal enum MoveMode
        { 
            kNoMove,
            kEntireObject,
            kXAxis,
            kYAxis,
            kZAxis
        }



        /// <summary>
        /// Camera transform the handles were last built for; starting at identity makes the first
        /// UpdateManipulator call rebuild, unless the camera sits exactly at identity.
        /// </summary>
        private Matrix44 mCameraTransform = Matrix44.gIdentity;

        private Mode mMode;
        private MoveMode mMoveMode;

        /// <summary>
        /// Edit in progress for the current drag, cleared on release or when the selection changes.
        /// </summary>
        private BaseModifier mModifier;
        private WorldBuilderMainForm mMainForm;

        internal MoveMode CurMoveMode
        {
            get { return mMoveMode; }
        }

        // ----------------------------------------------------------------------------------
        internal BaseManipulatorTool()
        {
            // Built against any existing selection, so opening the tool with something already
            // selected goes straight to kObjectSelected.
            mMainForm = WorldBuilderMainForm.Instance;

            RebuildManipulator();
        }
        // ----------------------------------------------------------------------------------
        internal bool RebuildManipulator()
        {
            return RebuildManipulator(true);
        }
        // ----------------------------------------------------------------------------------
        internal bool RebuildManipulator(bool resetMode)
        {
            // Game objects are checked before lots and lots before road objects, so only the first
            // selected kind gets handles. With resetMode false, as in UpdateManipulator, a running
            // drag keeps kObjectMoving while its handles are rebuilt.
            if (mMainForm.IsGameObjectSelected())
            {
                if (resetMode)
                {
                    mMode = Mode.kObjectSelected;
                }
                Rebuild(typeof(RCSGameObject));
                return true;
            }
            else if (mMainForm.IsLotSelected())
            {
                if (resetMode)
                {
                    mMode = Mode.kObjectSelected;
                }
                Rebuild(typeof(Lot));
                 return true;
            }
            else if (mMainForm.IsRoadObjectSelected())
            {
                if (resetMode)
                {
                    mMode = Mode.kObjectSelected;
                }
                Rebuild(typeof(RoadObject));
                return true;
            }

            // With nothing selected, the mode and handles stay as they were.
            return false;
        }
        // ----------------------------------------------------------------------------------
        protected bool GetCurrentSelectionPos(out Vector3 pos)
        {
            // Zeroed so callers get a defined value on false; a selected game object wins over a
            // lot, and road objects give no position.
            pos = new Vector3();

            RCSGameObject selGameObj = mMainForm.GetCurrentlySelectedObject();
            Lot selLot = mMainForm.GetCurrentlySelectedLot();

            if (selGameObj != null)
            {
                pos = selGameObj.Position;
                return true;
            }
            else if (selLot != null)
            {
                pos = selLot.Position;
                return true;
            }

            return false;
        }
        // ----------------------------------------------------------------------------------
        internal static bool PickLine(Vector3 startPt, Vector3 endPt, Vector2 mouseScreenPt)
        {
            // Both ends must project to the screen, and the mouse must lie in the segment's screen
            // box padded by 32 pixels. The mouse's distances to the two ends may exceed the
            // segment length by at most kPickThreshold. For ends (0,0) and (100,0), mouse (50,3)
            // gives 50.09 + 50.09 - 100 = 0.18, a hit, while mouse (50,10) gives 1.98, a miss.
            bool bHit = false;

            Vector2 startScreenPt = new Vector2();
            Vector2 endScreenPt = new Vector2();

            if (World.GetScreenCoordinates(ref startPt, ref startScreenPt) && World.GetScreenCoordinates(ref endPt, ref endScreenPt))
            {
                Vector2 bBoxMin = Vector2.Min(startScreenPt, endScreenPt) - 32;
                Vector2 bBoxMax = Vector2.Max(startScreenPt, endScreenPt) + 32;

                if (mouseScreenPt.x >= Math.Floor(bBoxMin.x) && mouseScreenPt.x <= Math.Ceiling(bBoxMax.x) && mouseScreenPt.y >= Math.Floor(bBoxMin.y) && mouseScreenPt.y <= Math.Ceiling(bBoxMax.y))
                {
                    Vector2 lineSeg = endScreenPt - startScreenPt;
                    Vector2 sM = startScreenPt - mouseScreenPt;
                    Vector2 eM = endScreenPt - mouseScreenPt;

                    if (Math.Abs(sM.Length() + eM.Length() - lineSeg.Length()) <= BaseManipulatorTool.kPickThreshold)
                    {
                        bHit = true;
                    }
                }
            }
            return bHit;
        }
        // ----------------------------------------------------------------------------------
        protected static float GetScaledLength(Vector3 manipulatorPos, float baseLength)
        {
            // Get distance to camera
            Camera cam = WorldBuilderMainForm.Instance.SceneManager.MainCamera;

            Vector4 cameraPos = cam.Transform.pos;
            Vector3 camPos = cameraPos.ToVector3();

            float distance = (manipulatorPos - camPos).Length();

            // Something like 0.05f is a range of the scaling factor that'll be applied to the
            // manipulator, where the scaled manipulator basically has same size in the
            // screen as it goes far or close to the camera.
            float kBaseDistanceForBaseLength = baseLength / 20f;

            // Scale the original length based on this scaling factor
            float scaledLength = distance * kBaseDistanceForBaseLength;

            // For baseLength 2 and a camera 50 units away this returns 50 * 0.1 = 5; doubling the
            // distance doubles the length.
            return scaledLength;
        }
        // ----------------------------------------------------------------------------------
        private class TransformComparer : System.Collections.Generic.Comparer<Matrix44>
        {
            static TransformComparer sInstance;
            public static TransformComparer Instance
            { 
                get
                {
                    if (sInstance == null)
                        sInstance = new TransformComparer();
                    return sInstance;
                }
            }

            /// <summary>
            /// Orders transforms by position, then right, up and at rows, with MathUtils.IsSimilar
            /// per component, so tiny float noise counts as equal; UpdateManipulator only tests the
            /// result for zero.
            /// </summary>
            public override int Compare(Matrix44 x, Matrix44 y)
	        {
                int vectorDiff = Compare(x.pos, y.pos);
                if (vectorDiff != 0)
                    return vectorDiff;

                vectorDiff = Compare(x.right, y.right);
                if (vectorDiff != 0)
                    return vectorDiff;

                vectorDiff = Compare(x.up, y.up);
                if (vectorDiff != 0)
                    return vectorDiff;

                vectorDiff = Compare(x.at, y.at);
                if (vectorDiff != 0)
                    return vectorDiff;

                return 0;
	        }

            /// <summary>
            /// Sign of the first component, x through w, that is not similar; 0 when all four are.
            /// </summary>
            int Compare(Vector4 v1, Vector4 v2)
            {
                if (!MathUtils.IsSimilar(v1.x, v2.x))
                    return (v1.x > v2.x) ? 1 : -1;

                if (!MathUtils.IsSimilar(v1.y, v2.y))
                    return (v1.y > v2.y) ? 1 : -1;

                if (!MathUtils.IsSimilar(v1.z, v2.z))
                    return (v1.z > v2.z) ? 1 : -1;

                if (!MathUtils.IsSimilar(v1.w, v2.w))
                    return (v1.w > v2.w) ? 1 : -1;

                return 0;
            }
        }
        // ----------------------------------------------------------------------------------

        // ----------------------------------------------------------------------------------
        protected void UpdateManipulator()
        {
            // Rebuilding is skipped while the camera transform is unchanged within the comparer's
            // tolerance.
            Matrix44 cameraTransform = WorldBuilderMainForm.Instance.SceneManager.MainCamera.Transform;

            if (TransformComparer.Instance.Compare(mCameraTransform, cameraTransform) != 0)
            {
                mCameraTransform = cameraTransform;
                RebuildManipulator(false);
            }
        }

        // ----------------------------------------------------------------------------------
        protected abstract BaseManipulatorTool.BaseModifier CreateModifier(object curObject, Type objectType, int curCursorX, int curCursorY);

        // ----------------------------------------------------------------------------------
        protected virtual void Rebuild(Type selObjectType)
        {
        }
        // ----------------------------------------------------------------------------------
        protected virtual void ResetColor()
        {
        }
        // ----------------------------------------------------------------------------------
        protected virtual void DrawPrimitive()
        {
        }
        // ----------------------------------------------------------------------------------
        protected virtual MoveMode Pick(int screenX, int screenY)
        {
            // Default reports no handle hit, so without an override no drag ever starts and
            // presses on a selection go to the select tool.
            return MoveMode.kNoMove;
        }
        // ----------------------------------------------------------------------------------
        protected virtual void Highlight(int screenX, int screenY)
        {
        }
        #region Mouse events

        /// <summary>
        /// Returns true only when a press with nothing selected selects something and handles get
        /// built; starting a drag or reselecting still returns false.
        /// </summary>
        public override bool MouseDown(object sender, MouseEventArgs e)
        {
            if (!WorldBuilderTool.sbEnabled)
            {
                return false;
            }

            // First allow base select tool to select objects
            if (mMode == Mode.kSelectionEmpty && base.MouseDown(sender, e))
            {
                if (RebuildManipulator())
                {
                    return true;
                }
            }
            else
            {
                // With a selection, a press on a handle starts a drag; any other press is offered
                // to the select tool to change the selection.
                if (mMode == Mode.kObjectSelected)
                {
                    MoveMode type = Pick(e.X, e.Y);
                    if (type != MoveMode.kNoMove)
                    {
                        mMoveMode = type;
                        mMode = Mode.kObjectMoving;

                        // A modifier is created only for a selected game object or lot; for other
                        // selections mModifier is left as it was.
                        RCSGameObject curObj = mMainForm.GetCurrentlySelectedObject();
                        Lot curLot = mMainForm.GetCurrentlySelectedLot();
                        if (curObj != null)
                        { 
                            mModifier = CreateModifier(curObj, typeof(RCSGameObject), e.X, e.Y);
                        }
                        else if (curLot != null)
                        {
                            mModifier = CreateModifier(curLot, typeof(Lot), e.X, e.Y);
                        }
                    }
                    else
                    {
                        // A new selection keeps kObjectSelected, drops any stale modifier and
                        // rebuilds handles for the new kind, in the same priority as
                        // RebuildManipulator.
                        if (base.MouseDown(sender, e))
                        {
                            if (mMainForm.IsGameObjectSelected())
                            {
                                if (mModifier != null)
                                {
                                    mModifier = null;
                                }
                                Rebuild(typeof(RCSGameObject));
                            }
                            else if (mMainForm.IsLotSelected())
                            {
                                if (mModifier != null)
                                {
                                    mModifier = null;
                                }
                                Rebuild(typeof(Lot));
                            }
                            else if (mMainForm.IsRoadObjectSelected())
                            {
                                if (mModifier != null)
                                {
                                    mModifier = null;
                                }
                                Rebuild(typeof(RoadObject));
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Ends a drag: the modifier commits at the release position, handle colors are reset and
        /// the tool goes back to kObjectSelected; a release never removes the tool.
        /// </summary>
        public override bool MouseUp(object sender, MouseEventArgs e, ref bool bRemoveTool)
        {
            if (!WorldBuilderTool.sbEnabled)
            {
                return false;
            }

            bRemoveTool = false;

            if (mMode == Mode.kObjectMoving)
            {
                if (mModifier != null)
                {
                    mModifier.FinalizeMod(e.X, e.Y);
                    mModifier = null;
                }
                ResetColor();
                mMoveMode = MoveMode.kNoMove;
                mMode = Mode.kObjectSelected;

                return true;
            }

            return false;
        }

        /// <summary>
        /// During a drag, moves go to PreliminaryMod and its result is returned; otherwise the
        /// subclass highlights the handle under the cursor.
        /// </summary>
        public override bool MouseMove(object sender, MouseEventArgs e)
        {
            if (!WorldBuilderTool.sbEnabled)
            {
                return false;
            }

            if (mModifier != null)
            {
                return mModifier.PreliminaryMod(e.X, e.Y);
            }
            else
            {
                Highlight(e.X, e.Y);
            }

            return false;
        }

        /// <summary>
        /// Handles are drawn only once something has been selected.
        /// </summary>
        public override void Draw()
        {
            if (mMode != Mode.kSelectionEmpty)
            {
                DrawPrimitive();
            }
        }

        // ----------------------------------------------------------------------------------
        public override bool KeyDown(object sender, KeyEventArgs e)
        {
            // Escape goes to the select tool, which clears the selection, yet is reported
            // unhandled. If the select tool handles another key, such as Delete, and nothing
            // remains selected, the tool shuts down.
            if (!WorldBuilderTool.sbEnabled)
            {
                return false;
            }

            Keys key = e.KeyCode;

            // Pass the escape key to the base tool
            if (key == Keys.Escape)
            {
                base.KeyDown(sender, e);
                return false;
            }

            if (base.KeyDown(sender, e))
            {
                if (!mMainForm.IsGameObjectSelected() && !mMainForm.IsLotSelected() && !mMainForm.IsRoadObjectSelected())
                {
                    Shutdown();
                }

                return true;
            }

            return false;
        }
        #endregion
        // ----------------------------------------------------------------------------------
        protected abstract class BaseModifier
        {
            /// <summary>
            /// Receives every mouse move of a drag through PreliminaryMod and the release through
            /// FinalizeMod, after which the tool drops it.
            /// </summary>
            internal abstract bool PreliminaryMod(int screenX, int screenY);
            internal abstract bool FinalizeMod(int screenX, int screenY);
        }
        // ----------------------------------------------------------------------------------
        protected abstract class GameObjectModifier : BaseModifier
        {
            protected RCSGameObject mGameObject;
        }
        // ----------------------------------------------------------------------------------
        protected abstract class LotModifier : BaseModifier
        {
            protected Lot mLot;

            /// <summary>
            /// True unless Alt is held.
            /// </summary>
            protected bool KeepTerrain()
            {
                return ((Form.ModifierKeys & Keys.Alt) == 0);
            }
        }
        // ----------------------------------------------------------------------------------
    }
    // ----------------------------------------------------------------------------------
}

using System;
using System.Windows.Forms;
using System.Collections;

using Sims3.SimIFace;
using Sims3.Metadata;
using Sims3.Math;
using WorldBuilderCS.WorldHost;
using CSHost = Sims3.CSHost;

namespace WorldBuilderCS
{
    /// <summary>
    /// Tool used for moving the user lot and the rcs game object
    /// </summary>
    internal sealed class MoveManipulatorTool : BaseManipulatorTool
    {
        #region Private Constants
        //The length of the axis
        private const float kAxisLength = 5.0f;
        #endregion

        #region Private Classes
        /// <summary>
        /// Describes our axis
        /// </summary>
        private sealed class Axis
        {
            //Scale - Length of this axis should be inserted here
            internal Vector3 mStartPt;
            internal Vector3 mEndPt;
            internal uint mColor;
            //Move mode - XAxis, YAxis, ZAxis
            internal BaseManipulatorTool.MoveMode mMoveMode;

            internal Axis(Vector3 startPt, Vector3 endPt, uint color, BaseManipulatorTool.MoveMode moveMode)
            {
                mStartPt = startPt;
                mEndPt = endPt;
                mColor = color;
                mMoveMode = moveMode;
            }

            /// <summary>
            /// Draws a single axis
            /// </summary>
            internal void Draw()
            {
                CSHost.GraphicsUtil.DrawWorldLine(ref mStartPt, ref mEndPt, mColor, true);
            }
        }


        /// <summary>
        /// The RCS gameobject modifier
        /// </summary>
        private sealed class GameObjectMover : GameObjectModifier
        {
            private MoveManipulatorTool mMoveTool;
            /// <summary>
            /// Screen position from the previous call, used to turn mouse motion into axis shifts.
            /// </summary>
            private Vector2 mLastScreenPos = new Vector2();
            private Vector3 mObjectStartPos = new Vector3();
            private Vector3 mObjectRot = new Vector3();
            private Sims3.CSHost.World mWorld;
            Vector3 mSavedWorldOffset = new Vector3();
            WorldBuilderMainForm mMainForm;

            internal GameObjectMover(RCSGameObject gameObject, MoveManipulatorTool moveTool, int curCursorX, int curCursorY)
            {
                mMainForm = WorldBuilderMainForm.Instance;
                mWorld = mMainForm.GetCurrentWorld();
                mGameObject = gameObject;
                mMoveTool = moveTool;
                mObjectStartPos = gameObject.Position;
                mObjectRot = gameObject.Rotation;

                mLastScreenPos.Set(curCursorX, curCursorY);

                CSHost.RayCastHit rayCastHit = new CSHost.RayCastHit();
                if (CSHost.World.Pick(curCursorX, curCursorY, CollisionLayer.Terrain, ref rayCastHit, true) == false)
                {
                    return;
                }
                // Offset from the object to the grab point: grabbing at (12,3,20) on an object at
                // (10,3,18) gives (2,0,2). It stays zero if the pick above missed.
                mSavedWorldOffset = rayCastHit.mPoint - mObjectStartPos;
            }

            internal override bool PreliminaryMod(int screenX, int screenY)
            {
                if (mGameObject == null)
                {
                    return false;
                }

                //This stops us from moving objects attached to a lot that short circuits events that aren't stored on the gameobject, like trees
                if( mGameObject.Manager != null &&
                    mGameObject.Manager is CSHost.Lot )
                {
                    return false;
                }

                // This is the mouse delta since the last call. It is taken on every call,
                // whole-object drags included, so a later axis drag starts from the current
                // cursor.
                Vector2 curMpos = new Vector2(screenX, screenY);
                curMpos -= mLastScreenPos;
                mLastScreenPos.Set(screenX, screenY);

                Vector3 shiftPosition = mGameObject.Position;

                MoveMode curMode = mMoveTool.CurMoveMode;

                // Only whole-object drags set this; it forces the ground placement below, Control
                // or not.
                bool usingMousePosOverride = false;
                if (curMode == MoveMode.kEntireObject)
                {
                    CSHost.RayCastHit rayCastHit = new CSHost.RayCastHit();
                    if (CSHost.World.Pick(screenX, screenY, CollisionLayer.Terrain, ref rayCastHit, true) == false)
                    {
                        return false;
                    }

                    Vector3 newMousePosOnTerrain = new Vector3();
                    newMousePosOnTerrain = rayCastHit.mPoint;

                    newMousePosOnTerrain = rayCastHit.mPoint - mSavedWorldOffset;

                    // The offset-corrected point goes back to screen space and is picked again, so
                    // the object lands on the terrain surface seen at that spot. Any failed step
                    // drops this move.
                    Vector2 newScreenPos = new Vector2();
                    if (CSHost.World.GetScreenCoordinates(ref newMousePosOnTerrain, ref newScreenPos) == false)
                    {
                        return false;
                    }
                    CSHost.RayCastHit rayCastHit2 = new CSHost.RayCastHit();
                    if (CSHost.World.Pick((int)newScreenPos.x, (int)newScreenPos.y,
                        CollisionLayer.Terrain, ref rayCastHit2, true) == false)
                    {
                        return false;
                    }
                    usingMousePosOverride = true;
                    shiftPosition = rayCastHit2.mPoint;

                    mGameObject.ApplyTreeVerticalOffset(ref shiftPosition);
                }
                else if (curMode == MoveMode.kXAxis)
                {
                    shiftPosition.x += mMoveTool.CalculateAxisAlignedShift(curMpos);
                }
                else if (curMode == MoveMode.kYAxis)
                {
                    shiftPosition.y += mMoveTool.CalculateAxisAlignedShift(curMpos);
                }
                else if (curMode == MoveMode.kZAxis)
                {
                    shiftPosition.z += mMoveTool.CalculateAxisAlignedShift(curMpos);
                }

                // Objects may not be placed on a lot. A step that ends on any lot is dropped, and
                // the object keeps its last preliminary position.
                if (mWorld.IsWorldPosOnAnyLot(shiftPosition.x, shiftPosition.z))
                {
                    return false;
                }

                mMainForm.SnapToCenterPosition(ref shiftPosition);

                // Control alone, or a whole-object drag, puts y on the ground: the higher of
                // terrain and sea level. Terrain at 1.5 under a sea at 2.0 gives 2.0. The check is
                // an exact match, so Ctrl+Shift does not count.
                if (Control.ModifierKeys == Keys.Control || usingMousePosOverride == true)
                {
                    float terrainHeight = mWorld.GetTerrainHeight(shiftPosition.x, shiftPosition.z);
                    Sims3.CSHost.Sea sea = mWorld.GetSea();
                    if (sea != null)
                    {
                        shiftPosition.y = System.Math.Max(terrainHeight, sea.GetSeaLevel());
                    }
                    else
                    {
                        shiftPosition.y = terrainHeight;
                    }

                    mGameObject.ApplyTreeVerticalOffset(ref shiftPosition);
                }

                mGameObject.SetPreliminaryPosition(ref shiftPosition);

                if (Control.ModifierKeys == Keys.Control || usingMousePosOverride == true)
                {
                    // The tree cluster is snapped after the object's preliminary position is set.
                    Sims3.CSHost.TreeComponent treeComp = mGameObject.TreeComponent;
                    if( treeComp != null )
                    {
                        treeComp.SnapTreesInClusterToTerrain();
                    }
                }

                // The axes follow the preliminary position while dragging.
                mMoveTool.UpdatePosition(shiftPosition);

                return true;
            }

            internal override bool FinalizeMod(int screenX, int screenY)
            {
                if (mGameObject == null)
                {
                    return false;
                }

                // The move is committed from the preliminary position, with the start position as
                // the old one. Rotation is passed as both new and old, so only position changes.
                mGameObject.Move(mGameObject.Position, mObjectRot, mObjectStartPos, mObjectRot, false);

                mMainForm.RefreshPropertyBrowser();

                return true;
            }

        }

        /// <summary>
        /// The lot modifier
        /// </summary>
        private sealed class LotMover : LotModifier 
        {
            private MoveManipulatorTool mMoveTool;
            private Vector3 mLotStartPos = new Vector3();
            private Vector3 mLotCurPos = new Vector3();
            private float mLotRotationDegree;
            private Vector2 mLastScreenPos = new Vector2();
            private Vector3 mStartMousePick = new Vector3();
            private Sims3.CSHost.World mWorld;
            WorldBuilderMainForm mMainForm;

            internal LotMover(Sims3.CSHost.Lot lot, MoveManipulatorTool moveTool, int curCursorX, int curCursorY )
            {
                mMainForm = WorldBuilderMainForm.Instance;
                mWorld = mMainForm.GetCurrentWorld();
                mLot = lot;
                mLot.KeepTerrain = KeepTerrain();
                mMoveTool = moveTool;
                mLotStartPos = mLot.Position;
                mLotCurPos = mLotStartPos;
                mLotRotationDegree = mLot.RotationDegree;
                mLastScreenPos.Set(curCursorX, curCursorY);
                CSHost.RayCastHit rayCastHit = new CSHost.RayCastHit();
                if (CSHost.World.Pick(curCursorX, curCursorY, CollisionLayer.Terrain, ref rayCastHit))
                {
                    mStartMousePick = rayCastHit.mPoint;
                }
            }

            //Works great.  A bit jumpy if you are dragging an axis and the pick hits terrain instead.
            internal override bool PreliminaryMod(int screenX, int screenY)
            {
                if (mLot == null)
                {
                    return false;
                }

                // The shift starts from the preliminary position, not mLot.Position, because the
                // lot itself is not moved until FinalizeMod.
                Vector3 shiftPosition = mLotCurPos;

                Vector2 curMpos = new Vector2(screenX, screenY);
                curMpos -= mLastScreenPos;
                mLastScreenPos.Set(screenX, screenY);

                MoveMode curMode = mMoveTool.CurMoveMode;

                if (curMode == MoveMode.kEntireObject)
                {
                    //Pick right now because if we pick in RebuildSelection() the terrain will obscure the first pick
                    CSHost.RayCastHit rayCastHit = new CSHost.RayCastHit();
                    if (CSHost.World.Pick(screenX, screenY, CollisionLayer.Terrain, ref rayCastHit))
                    {
                        // With the first pick at (10,0,10), the lot start at (4,0,4) and the mouse
                        // at (13,0,12), the lot goes to (7,0,6). If this pick misses, the lot
                        // keeps its current preliminary position.
                        shiftPosition = rayCastHit.mPoint - mStartMousePick; //Subtract where we first picked
                        shiftPosition += mLotStartPos; //Add back in the saved lot position, otherwise we will be using the previous position only
                    }
                }
                else if (curMode == MoveMode.kXAxis)
                {
                    shiftPosition.x += mMoveTool.CalculateAxisAlignedShift(curMpos);
                }
                else if (curMode == MoveMode.kZAxis)
                {
                    shiftPosition.z += mMoveTool.CalculateAxisAlignedShift(curMpos);
                }

                // Lots always sit on the terrain, so y is taken from it in every mode and there is
                // no Y-axis case here.
                shiftPosition.y = mWorld.GetTerrainHeight(shiftPosition.x, shiftPosition.z);

                mMainForm.SnapToGridPosition(ref shiftPosition);

                mLotCurPos = shiftPosition;

                mLot.EnableDrawPreliminaryLot(true);
                mLot.MovePreliminary(ref mLotCurPos, mLotRotationDegree);
                mMoveTool.UpdatePosition(shiftPosition);

                return true;
            }

            internal override bool FinalizeMod(int screenX, int screenY)
            {
                if (mLot == null)
                {
                    return false;
                }

                // After the commit the axes follow the lot's actual position. mLot is cleared, so
                // a repeated finalize returns false.
                mLot.Move(ref mLotCurPos, mLotRotationDegree);
                mLot.EnableDrawPreliminaryLot(false);
                mMoveTool.UpdatePosition(mLot.Position);
                mLot = null;

                mMainForm.RefreshPropertyBrowser();
                return true;
            }

        }
        #endregion

        #region Private Members
        //contains a list of Axis objects, which contain our start and end points for our axis
        private ArrayList mAxisList = new ArrayList();

        /// <summary>
        /// While set, mouse and key events go to this tool instead; Rebuild sets it for road
        /// pieces.
        /// </summary>
        private WorldBuilderTool mSubTool = null;
        #endregion

        #region Move Tool overrides
        public override WorldBuilderTool.eToolID GetID()
        {
            return WorldBuilderTool.eToolID.kToolMove;
        }

        public override string GetStatusInfo()
        {
            if (mSubTool == null)
            {
                return Localization.Strings.kMoveTool_Status;
            }
            else
            {
                return mSubTool.GetStatusInfo();
            }
        }

        /// <summary>
        /// The axes and any sub tool are cleared before the base shuts down.
        /// </summary>
        public override void Shutdown()
        {
            mAxisList.Clear();
            RemoveSubTool();

            base.Shutdown();
        }

        public override bool MouseDown(object sender, MouseEventArgs e)
        {
            if (sbEnabled == false)
            {
                return false;
            }

            if ((e.Button & MouseButtons.Left) == 0)
            {
                return false;
            }

            if (mSubTool == null)
            {
                return base.MouseDown(sender, e);
            }
            else
            {
                return mSubTool.MouseDown(sender, e);
            }
        }

        public override bool MouseUp(object sender, MouseEventArgs e, ref bool bRemoveTool)
        {
            if (sbEnabled == false)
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

        public override bool MouseMove(object sender, MouseEventArgs e)
        {
            if (sbEnabled == false)
            {
                return false;
            }

            // Hovering without the left button only updates axis highlights and is not treated as
            // handled.
            if ((e.Button & MouseButtons.Left) == 0)
            {
                //mouse moved when we're not dragging so we need to highlight arrows.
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

        public override bool KeyDown(object sender, KeyEventArgs e)
        {
            if (sbEnabled == false)
            {
                return false;
            }

            // Escape ends a sub tool and restores this tool's status text. Without a sub tool,
            // Escape goes to the base.
            if (e.KeyCode == Keys.Escape)
            {
                if (mSubTool != null)
                {
                    RemoveSubTool();

                    WorldBuilderMainForm.Instance.StatusInfo = GetStatusInfo();

                    return true;
                }
            }
            else
            {
                if (mSubTool != null)
                {
                    return mSubTool.KeyDown(sender, e);
                }
            }

            return base.KeyDown(sender, e);
        }
        #endregion

        #region BaseManipulatorTool (VIRTUAL) overrides

        /// <summary>
        /// Create either a gameobjectmover or lotmover depending on what we picked.
        /// </summary>
        /// <param name="curObject">The currently selected object (WorldBuilderCS.WorldHost.RCSGameObject or Sims3.CSHost.Lot)</param>
        /// <param name="objectType">The object type (WorldBuilderCS.WorldHost.RCSGameObject or Sims3.CSHost.Lot</param>
        /// <returns>Custom modifier object we will use to move the picked type for.</returns>
        /// <param name="curCursorX">Current cursor position x</param>
        /// <param name="curCursorY">Current cursor position y</param>
        protected override BaseModifier CreateModifier(object curObject, Type objectType, int curCursorX, int curCursorY)
        {
            // Types are compared exactly, so only these two types get a modifier; any other gives
            // null.
            if (objectType == typeof(WorldBuilderCS.WorldHost.RCSGameObject))
            {
                return new GameObjectMover(curObject as WorldBuilderCS.WorldHost.RCSGameObject, this, curCursorX, curCursorY);
            }
            else if (objectType == typeof(Sims3.CSHost.Lot))
            {
                return new LotMover(curObject as Sims3.CSHost.Lot, this, curCursorX, curCursorY);
            }

            return null;
        }

        /// <summary>
        /// Rebuilds the axes around the current selection, or hands road pieces over to the road edit tool.
        /// </summary>
        /// <param name="selObjectType">The currently selected object type</param>
        protected override void Rebuild(Type selObjectType)
        {
            // Axes and any sub tool are always cleared first, so a new selection never keeps a
            // stale sub tool or stale axes.
            mAxisList.Clear();

            //Road pieces are moved with the road edit tool
            if (selObjectType == typeof(Sims3.CSHost.RoadObject) ||
                selObjectType == typeof(Sims3.CSHost.RoadSpline) ||
                selObjectType == typeof(Sims3.CSHost.RoadIntersection))
            {
                RemoveSubTool();
                mSubTool = new EditRoadTool(WorldBuilderMainForm.Instance);
                WorldBuilderMainForm.Instance.StatusInfo = mSubTool.GetStatusInfo();
            }
            else
            {
                RemoveSubTool();
                Vector3 selectionPos;
                if (GetCurrentSelectionPos(out selectionPos))
                {
                    // All axes share one length, scaled from kAxisLength for the selection's
                    // position.
                    float scaledLength = GetScaledLength(selectionPos, kAxisLength);
                    mAxisList.Add(new Axis(selectionPos, new Vector3(selectionPos.x + scaledLength, selectionPos.y, selectionPos.z), kXAxisColor, MoveMode.kXAxis));
                    mAxisList.Add(new Axis(selectionPos, new Vector3(selectionPos.x, selectionPos.y, selectionPos.z + scaledLength), kZAxisColor, MoveMode.kZAxis));

                    //Lots only move along the ground, so they get no vertical axis
                    if (selObjectType != typeof(Sims3.CSHost.Lot))
                    {
                        mAxisList.Add(new Axis(selectionPos, new Vector3(selectionPos.x, selectionPos.y + scaledLength, selectionPos.z), kYAxisColor, MoveMode.kYAxis));
                    }
                }
            }
        }

        /// <summary>
        /// Sets every axis back to its default color.
        /// </summary>
        protected override void ResetColor()
        {
            foreach (Axis axis in mAxisList)
            {
                // Any axis that is neither X nor Y gets the Z color.
                axis.mColor = axis.mMoveMode == BaseManipulatorTool.MoveMode.kXAxis ? kXAxisColor :
                    axis.mMoveMode == BaseManipulatorTool.MoveMode.kYAxis ? kYAxisColor : kZAxisColor;
            }
        }

        /// <summary>
        /// Picks the intersection of an axis with the mouse position, sets it to highlighted if it finds one.
        /// </summary>
        /// <param name="screenX">Current mouse x position</param>
        /// <param name="screenY">Current mouse y position</param>
        protected override MoveMode Pick(int screenX, int screenY)
        {
            WorldBuilderMainForm worldBuilderMainForm = WorldBuilderMainForm.Instance;

            Vector2 mouseScreenPos = new Vector2(screenX, screenY);
            MoveMode pickedMode;

            //Pick manipulator to see if we need to move any axis or move the entire object around
            foreach (Axis axis in mAxisList)
            {
                //PickAxis makes sure we can pick an axis anywhere reasonably.  If it is tiny it is okay.
                if (PickLine(axis.mStartPt, axis.mEndPt, mouseScreenPos))
                {
                    axis.mColor = kSelectionColor;

                    //If we are snapping to grid, only allow entire object moves.
                    if (worldBuilderMainForm.SnapToGridToolActive)
                    {
                        pickedMode = MoveMode.kEntireObject;
                    }
                    else
                    {
                        pickedMode = axis.mMoveMode;
                    }
                   
                    return pickedMode;
                }
            }

            //Pick the game object for object
            RCSGameObject hitGameObject = PickGameObject(screenX, screenY);

            if (hitGameObject != null)
            {
                //Get the currently selected object
                RCSGameObject gameObjectCurSelection = worldBuilderMainForm.GetCurrentlySelectedObject();

                //If it is not empty, compare what we selected with what we selected last
                if (gameObjectCurSelection != null)
                {
                    //Yes, we selected the same object twice
                    if (gameObjectCurSelection.ObjectId == hitGameObject.ObjectId)
                    {
                        return MoveMode.kEntireObject;
                    }
                }
            }
            else
            {
                //The mouse might be on terrain or water.  We cant move terrain, just bail.
            }

            //Pick the lot for object
            Sims3.CSHost.Lot hitLot = PickLot(screenX, screenY);

            if (hitLot != null )
            {
                //Get the currently selected object
                Sims3.CSHost.Lot CSLot = worldBuilderMainForm.GetCurrentlySelectedLot();

                //If it is not empty, compare what we selected with what we selected last
                if (CSLot != null)
                {
                    //Yes, we selected the same object twice
                    if (CSLot.Id == hitLot.Id)
                    {
                        hitLot.Dispose();

                        return MoveMode.kEntireObject;
                    }
                }
                hitLot.Dispose();
            }

            return MoveMode.kNoMove;
        }

        /// <summary>
        /// Sets the color of the piece the mouse is highlighting, causes it to refresh color, so needs to be called
        /// on mouse move.
        /// </summary>
        /// <param name="screenX">Current mouse x position</param>
        /// <param name="screenY">Current mouse y position</param>
        protected override void Highlight(int screenX, int screenY)
        {
            Vector2 mouseScreenPos = new Vector2(screenX, screenY);

            foreach (Axis axis in mAxisList)
            {
                if (PickLine(axis.mStartPt, axis.mEndPt, mouseScreenPos))
                {
                    axis.mColor = kSelectionColor;

                }
                else
                {
                    // Only axes still showing the selection color are reset; others keep their
                    // color.
                    if (axis.mColor == kSelectionColor)
                    {
                        //Default the colors back to the appropriate axis color (XAxis, YAxis, ZAxis)
                        axis.mColor = axis.mMoveMode == BaseManipulatorTool.MoveMode.kXAxis ? kXAxisColor :
                            axis.mMoveMode == BaseManipulatorTool.MoveMode.kYAxis ? kYAxisColor : kZAxisColor;
                    }
                }
            }
        }

        /// <summary>
        /// Primitives get drawn.
        /// </summary>
        protected override void DrawPrimitive()
        {
            // UpdateManipulator runs before the axes are drawn.
            UpdateManipulator();
            
            foreach (Axis axis in mAxisList)
            {
                axis.Draw();
            }
        }
        #endregion

        #region Public Methods


        /// <summary>
        /// Moves the tool's axis to the new position of the object.
        /// </summary>
        /// <param name="newPosition">Where to move the axis</param>
        internal void UpdatePosition(Vector3 newPosition)
        {
            foreach (Axis axis in mAxisList)
            {
                // Each axis restarts at the new position, and its length is recomputed there
                // because it depends on that position.
                axis.mStartPt = newPosition;

                // Squash the length if it's too close to the camera so it
                // doesn't block the view.
                float scaledLength = GetScaledLength(newPosition, kAxisLength);

                if (axis.mMoveMode == MoveMode.kXAxis)
                {
                    axis.mEndPt = new Vector3(newPosition.x + scaledLength, newPosition.y, newPosition.z);

                }
                else if (axis.mMoveMode == MoveMode.kYAxis)
                {
                    axis.mEndPt = new Vector3(newPosition.x, newPosition.y + scaledLength, newPosition.z);
                }
                else if (axis.mMoveMode == MoveMode.kZAxis)
                {
                    axis.mEndPt = new Vector3(newPosition.x, newPosition.y, newPosition.z + scaledLength);
                }
            }
        }

        //Calculate the shift if we are using an axis.
        //Returns along what axis we want to move.
        internal float CalculateAxisAlignedShift(Vector2 mouseDir)
        {
            float moveAmt = 0.0f;

            foreach (Axis axis in mAxisList)
            {
                // Only the axis for the current move mode is used; with no matching axis the shift
                // is 0.
                if (axis.mMoveMode == CurMoveMode)
                {
                    //Get the 3D line along this axis
                    Vector3 startToEnd3D = axis.mEndPt - axis.mStartPt;

                    //Convert it to 2D for screen space comparison
                    Vector2 startPt2D = new Vector2();
                    // If either end of the axis cannot be put on screen, there is no shift.
                    if (Sims3.CSHost.World.GetScreenCoordinates(ref axis.mStartPt, ref startPt2D) == false)
                    {
                        return moveAmt;
                    }
                    Vector2 endPt2D = new Vector2();
                    if (Sims3.CSHost.World.GetScreenCoordinates(ref axis.mEndPt, ref endPt2D) == true)
                    {
                        Vector2 startToEnd2D = endPt2D - startPt2D;

                        // Don't normalize, might be backwards.
                        float length2D = startToEnd2D.Length();

                        // An axis pointing at the camera has no length on screen to drag along.
                        if (MathUtils.IsSimilar(length2D, 0.0f))
                        {
                            return moveAmt;
                        }

                        // length = (mouseDir dot startToEnd1) * start3Dto3D / start3Dto3D
                        float lengthProjectedOntoNormalized2DLine = Vector2.DotProduct(mouseDir, startToEnd2D) / length2D;
                        float newLength3D = lengthProjectedOntoNormalized2DLine * startToEnd3D.Length() / length2D;

                        return newLength3D;
                    }
                    return moveAmt;
                }
            }
            return moveAmt;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Removes a sub tool if it exits.
        /// </summary>
        private void RemoveSubTool()
        {
            // Shutdown runs before the reference is dropped, so the sub tool can release what it
            // holds.
            if (mSubTool != null)
            {
                mSubTool.Shutdown();
                mSubTool = null;
            }
        }
        #endregion

        #region Constructors
        public MoveManipulatorTool()
        {
        }
        #endregion
    }
}

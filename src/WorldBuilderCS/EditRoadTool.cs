using System;
using System.Windows.Forms;
using Sims3;
using Sims3.CSHost;
using Sims3.Math;
using Sims3.SimIFace;

namespace WorldBuilderCS
{
    /// <summary>
    /// Moves road pieces (the move tool's sub-tool for roads). Dragging near a knot of a road
    /// spline moves that knot (an end knot takes its tangent knot along), dragging elsewhere
    /// moves the whole piece; an intersection takes the ends of its splines along. Ends that
    /// are moved away from their port are disconnected, and connect again to the empty port
    /// in range where they are dropped. A drag is one undo step.
    /// </summary>
    public class EditRoadTool : WorldBuilderTool
    {
        /// <summary>
        /// A knot is picked when it lies within this distance of the picked point on the ground
        /// plane.
        /// </summary>
        const float kKnotPickRadius = 3.0f;

        WorldBuilderMainForm mApp;
        World mWorld;
        WorldTerrain mWorldTerrain;

        /// <summary>
        /// mbActive is set from a MouseDown that picked a piece until MouseUp. mbMoved becomes true
        /// once any command of the drag was accepted; later commands group with it, so the drag is
        /// one undo step.
        /// </summary>
        bool mbActive;
        bool mbMoved;
        RoadObject mPickedObj;
        int mPickedKnot = -1;
        Vector2 mLastPos;

        public EditRoadTool(WorldBuilderMainForm app)
        {
            mApp = app;
            mWorld = mApp.GetCurrentWorld();
            mWorldTerrain = mWorld.GetTerrain();
        }

        public override eToolID GetID()
        {
            return eToolID.kToolEditRoad;
        }

        public override String GetStatusInfo()
        {
            return Localization.Strings.kEditRoadTool_StatusString;
        }

        public override bool MouseDown(object sender, MouseEventArgs e)
        {
            if (false == sbEnabled)
                return false;

            if ((e.Button & MouseButtons.Left) == 0)
                return false;

            if (false == mWorld.TryEdit())
                return false;

            bool bPicked;
            Vector3 pickedPos;
            int pickedPart;
            mWorldTerrain.PickRoadObject(e.X, e.Y, out bPicked, out mPickedObj, out pickedPos, out pickedPart);

            if (false == bPicked)
                return false;

            if (null == mPickedObj)
            {
                mApp.DeselectAllRoadObjects();
                return false;
            }

            // A bridge's spline moves with its bridge object
            RoadSpline spline = mPickedObj as RoadSpline;
            if (null != spline && spline.IsRoadBridge)
                return false;

            // Pressing on an already selected object keeps the rest of the selection.
            if (false == mApp.IsSelected(mPickedObj))
            {
                mApp.DeselectAllRoadObjects();
                mApp.SelectRoadObject(mPickedObj);
            }

            // Knots and deltas lie on the ground plane: world x and z become the vector's x and y.
            mLastPos = new Vector2(pickedPos.x, pickedPos.z);
            // -1 means the whole piece moves, which is always the case for pieces that are not
            // splines.
            mPickedKnot = (null != spline) ? PickKnot(spline, mLastPos) : -1;
            mbActive = true;
            mbMoved = false;
            return true;
        }

        public override bool MouseMove(object sender, MouseEventArgs e)
        {
            if (false == sbEnabled)
                return false;

            if ((e.Button & MouseButtons.Left) == 0 || false == mbActive)
                return false;

            RayCastHit hit = new RayCastHit();
            // Off the terrain nothing moves and mLastPos stays, so the next hit's delta covers the
            // whole way.
            if (false == World.Pick(e.X, e.Y, CollisionLayer.Terrain, ref hit))
                return false;

            Vector2 pos = new Vector2(hit.mPoint.x, hit.mPoint.z);
            Vector2 delta = pos - mLastPos;
            // A zero step submits nothing, not even the disconnects.
            if (delta.x == 0.0f && delta.y == 0.0f)
                return true;
            mLastPos = pos;

            // The first step disconnects the ends that leave their ports
            if (false == mbMoved)
            {
                // Runs before the first move, so a submitted disconnect sets mbMoved and the move
                // command groups with it.
                DisconnectMovedPorts();
            }

            RoadSpline spline = mPickedObj as RoadSpline;
            if (mPickedKnot >= 0)
            {
                CmdTranslateSplineKnots moveCmd = new CmdTranslateSplineKnots(mbMoved);
                moveCmd.AddMove(spline, mPickedKnot, delta);
                // An end knot (0 or 3) takes its tangent knot (1 or 2) along by the same delta. An
                // inner knot moves alone.
                if (0 == mPickedKnot || 3 == mPickedKnot)
                {
                    moveCmd.AddMove(spline, (0 == mPickedKnot) ? 1 : 2, delta);
                }
                // |= keeps mbMoved set when a later command is not accepted.
                mbMoved |= mApp.SubmitUndoCommand(moveCmd);
            }
            else
            {
                CompoundCommand compound = new CompoundCommand(mbMoved, "MoveRoadObjectAndConnectedSplines");
                compound.Add(new CmdTranslateRoadObjects(false, delta, new RoadObject[] { mPickedObj }));

                // The splines still connected to the piece keep their ends on its ports
                CmdTranslateSplineKnots followCmd = new CmdTranslateSplineKnots(false);
                for (uint i = 0; i < mPickedObj.GetNumPorts(); ++i)
                {
                    RoadSpline connected = mPickedObj.GetConnectedObject(i) as RoadSpline;
                    if (null != connected)
                    {
                        // Port 0 of a spline is its start. Example: with delta (1,0), a spline
                        // connected by its start has knots 0 and 1 moved by (1,0), and one
                        // connected by its end has knots 3 and 2 moved.
                        bool bStart = (0 == mPickedObj.GetConnectedPort(i));
                        followCmd.AddMove(connected, bStart ? 0 : 3, delta);
                        followCmd.AddMove(connected, bStart ? 1 : 2, delta);
                    }
                }
                compound.Add(followCmd);
                mbMoved |= mApp.SubmitUndoCommand(compound);
            }

            return true;
        }

        public override bool MouseUp(object sender, MouseEventArgs e, ref bool bRemoveTool)
        {
            if (false == sbEnabled)
                return false;

            if ((e.Button & MouseButtons.Left) == 0 || false == mbActive)
                return false;

            // A press without a drag leaves connections alone.
            if (mbMoved)
            {
                for (uint i = 0; i < mPickedObj.GetNumPorts(); ++i)
                {
                    if (IsPortMoved(i))
                    {
                        NewRoadTool.SnapToEmptyPort(mApp, mWorldTerrain, mPickedObj, i);
                    }
                }
            }

            // mPickedKnot is not reset; MouseDown sets it again before the next drag.
            mbActive = false;
            mbMoved = false;
            mPickedObj = null;
            return true;
        }

        public override bool KeyDown(object sender, KeyEventArgs e)
        {
            if (false == sbEnabled)
                return false;

            if (e.KeyCode == Keys.Delete)
            {
                mApp.DeleteAllSelectedRoadObjects();
                return true;
            }

            return false;
        }

        // The knot of the spline within reach of the position, or -1
        int PickKnot(RoadSpline spline, Vector2 pos)
        {
            Vector2[] knots = spline.GetKnotArray();
            int picked = -1;
            float bestDist = kKnotPickRadius;
            for (int i = 0; i < knots.Length; ++i)
            {
                // Distances are measured on the ground plane only.
                float dist = (knots[i] - pos).Length();
                // With <=, a knot at exactly the radius can be picked, and of two knots at equal
                // distance the later one wins.
                if (dist <= bestDist)
                {
                    bestDist = dist;
                    picked = i;
                }
            }
            return picked;
        }

        // Whether the drag moves the port away from what it is connected to: a spline's end
        // when its end knot or the whole spline moves; another piece's ports that connect to
        // no spline (splines follow it).
        bool IsPortMoved(uint port)
        {
            if (mPickedObj is RoadSpline)
            {
                // Port 0 of a spline is its start knot 0; any other port is end knot 3. Dragging
                // the whole spline moves both ends.
                return (mPickedKnot < 0) || (mPickedKnot == ((0 == port) ? 0 : 3));
            }
            // Empty ports also count as moved, so MouseUp tries to snap them; DisconnectMovedPorts
            // skips them.
            return false == (mPickedObj.GetConnectedObject(port) is RoadSpline);
        }

        void DisconnectMovedPorts()
        {
            for (uint i = 0; i < mPickedObj.GetNumPorts(); ++i)
            {
                if (null != mPickedObj.GetConnectedObject(i) && IsPortMoved(i))
                {
                    // The first disconnect starts the undo step of the drag, because mbMoved is
                    // still false for it.
                    mbMoved |= mApp.SubmitUndoCommand(new CmdDisconnectRoadPorts(mbMoved, mPickedObj, i));
                }
            }
        }
    }
}

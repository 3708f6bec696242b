/*
 * Lets the user rotate one selected road square by dragging horizontally with the left button, or
 * in 90-degree steps with the arrow keys, and deletes the selected road objects on Delete.
 * MouseDown picks and selects a road object. It enters Rotate mode only when the app reports a
 * single selected road square, and it records that square's rotation as the drag baseline.
 * MouseMove turns the horizontal distance from the press point into a target angle and submits
 * undo commands. MouseUp returns to Select mode. For intersections, connected splines get their
 * end knots moved onto the rotated ports, and keyboard rotation re-links connections to shifted
 * port indices.
 */
using System;
using Sims3;
using Sims3.CSHost;
using Sims3.Math;
using Sims3.SimIFace;

namespace WorldBuilderCS
{
    public class RotateRoadTool : WorldBuilderTool
    {
        enum Mode
        {
            Select,
            Rotate
        };

        WorldBuilderMainForm mApp;
        Mode mMode;
        bool mbActive;

        World mWorld;
        WorldTerrain mWorldTerrain;

        RoadObject mPickedObj;
        /// <summary>
        /// Stays -1 until the first pick writes the picked part index through the out argument.
        /// </summary>
        int mPickedPart = -1;

        /// <summary>
        /// Drag baseline captured on mouse down; MouseMove measures from it rather than from the
        /// previous move, so each move yields an absolute angle.
        /// </summary>
        int mMouseDragStartPosX;
        float mOrigRot;

        public RotateRoadTool(WorldBuilderMainForm app)
        {
            mApp = app;
            mbActive = false;
            mWorld = mApp.GetCurrentWorld();
            mWorldTerrain = mWorld.GetTerrain();
            mMode = Mode.Select;
        }

        public override eToolID GetID()
        {
            return eToolID.kToolRotateRoad;
        }

        public override String GetStatusInfo()
        {
            return Localization.Strings.kRotateRoadTool_StatusString;
        }

        public override bool MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (false == sbEnabled)
                return false;

            if ((e.Button & System.Windows.Forms.MouseButtons.Left) == 0)
                return false;

            // If the world refuses editing, nothing is picked and the press is not consumed.
            if (false == mWorld.TryEdit())
                return false;

            bool bPicked;
            Vector3 pickedPos;
            mWorldTerrain.PickRoadObject(e.X, e.Y, out bPicked, out mPickedObj, out pickedPos, out mPickedPart);

            if (false == bPicked)
                return false;

            // A hit with no road object clears the selection.
            if(null == mPickedObj)
            {
                mApp.DeselectAllRoadObjects();
                return false;
            }

            // Bridge splines cannot be rotated by this tool.
            if (mPickedObj is RoadSpline && (mPickedObj as RoadSpline).IsRoadBridge)
                return false;

            mbActive = true;
            mMouseDragStartPosX = e.X;

            // Clicking an object that is already selected keeps the existing selection; if that
            // selection is not a single road square, the mode stays Select and drags do nothing.
            if (false == mApp.IsSelected(mPickedObj))
            {
                mApp.DeselectAllRoadObjects();
                mApp.SelectRoadObject(mPickedObj);
            }

            RoadSquare obj = mApp.GetSingleSelectedRoadSquare();
            if (null != obj)
            {
                mMode = Mode.Rotate;
                mOrigRot = obj.Rotation;
            }

            return true;
        }

        public override bool MouseUp(object sender, System.Windows.Forms.MouseEventArgs e, ref bool bRemoveTool)
        {
            if (false == sbEnabled)
                return false;

            if ((e.Button & System.Windows.Forms.MouseButtons.Left) == 0)
                return false;

            if (mbActive)
            {
                // Clearing the flag means later moves are ignored until a new press sets a fresh
                // baseline.
                mMode = Mode.Select;
                mbActive = false;
                return true;
            }

            return false;
        }

        public override bool MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (false == sbEnabled)
                return false;

            if ((e.Button & System.Windows.Forms.MouseButtons.Left) == 0)
                return false;

            if (mbActive == false)
                return false;

            if (mMode == Mode.Rotate)
            {
                RoadSquare squareObj = mApp.GetSingleSelectedRoadSquare();
                if (null == squareObj)
                    return false;

                RayCastHit hit = new RayCastHit();
                // Moves are ignored while the cursor is not over terrain.
                if (false == World.Pick(e.X, e.Y, CollisionLayer.Terrain, ref hit))
                    return false;

                // Calculate new rotation
                float distX = e.X - mMouseDragStartPosX;
                float maxValue = 2.0f;
                // Dragging the full form width gives 2 × 1 × 2π = 4π, two full turns; a quarter
                // width to the left gives -π.
                float rotDelta = maxValue * (distX / mApp.Width) * 6.2831855f;
                float newRot = mOrigRot + rotDelta;
                // Only Shift with no other modifier snaps to the nearest 15° multiple; e.g. 0.3
                // rad / 0.2618 ≈ 1.15 rounds to 1, giving 0.2618 rad.
                if (System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Shift)
                {
                    float rotationStep = Geometry.Radians(15f);
                    newRot = (float)System.Math.Round(newRot / rotationStep) * rotationStep;
                }

                RoadIntersection intersection = squareObj as RoadIntersection;
                if (null == intersection)
                {
                    // The command takes a delta, so the absolute target is converted relative to
                    // the square's current rotation.
                    mApp.SubmitUndoCommand(new CmdRotateRoadSquare(false, squareObj, newRot - squareObj.Rotation));
                }
                else
                {
                    CompoundCommand compound = new CompoundCommand(false, "RotateIntersectionAndConnectedSplines");

                    float origRot = intersection.Rotation;
                    float deltaRot = newRot - origRot;

                    compound.Add(new CmdRotateRoadSquare(false, intersection, deltaRot));
                    // Rotating the intersection now makes the port positions and normals read
                    // below reflect the new angle.
                    intersection.Rotate(deltaRot, false);

                    for (uint i = 0; i < intersection.GetNumPorts(); ++i)
                    {
                        RoadSpline spline = intersection.GetConnectedObject(i) as RoadSpline;
                        if (null != spline)
                        {
                            Vector2[] knots = spline.GetKnotArray();

                            Vector2 portPos = intersection.GetPortPosition(i);
                            Vector2 portNormal = intersection.GetPortNormal(i);

                            CmdTranslateSplineKnots moveCmd = new CmdTranslateSplineKnots(true);
                            // Port 0 means the spline starts here: knot 0 goes onto the port, and
                            // knot 1 is placed along the port normal at its old distance from knot
                            // 0; e.g. 5 units apart stays 5 units. Otherwise the same is done at
                            // the end, using knots 3 and 2.
                            if (0 == intersection.GetConnectedPort(i))
                            {
                                moveCmd.AddSet(spline, 0, portPos);
                                moveCmd.AddSet(spline, 1, portPos + (knots[1] - knots[0]).Length() * portNormal);
                            }
                            else
                            {
                                moveCmd.AddSet(spline, 2, portPos + (knots[2] - knots[3]).Length() * portNormal);
                                moveCmd.AddSet(spline, 3, portPos);
                            }
                            
                            compound.Add(moveCmd);
                        }
                    }

                    // Undoes the temporary rotation, so the rotation applied by the submitted
                    // compound is not added on top of it.
                    intersection.Rotate(origRot - intersection.Rotation, false);
                    mApp.SubmitUndoCommand(compound);
                }

                return true;
            }

            return false;
        }

        public override bool KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (false == sbEnabled)
                return false;

            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.Left:
                    RotateInPlace(false);
                    return true;
                case System.Windows.Forms.Keys.Right:
                    RotateInPlace(true);
                    return true;
                case System.Windows.Forms.Keys.Delete:
                    mApp.DeleteAllSelectedRoadObjects();
                    return true;
            }

            return false;
        }

        void RotateInPlace(bool turnRight)
        {
            RoadSquare squareObj = mApp.GetSingleSelectedRoadSquare();
            if (null == squareObj)
                return;

            // Fixed quarter turn, clockwise or counter-clockwise by key.
            float deltaRot = turnRight ? Geometry.Radians(90f) : Geometry.Radians(-90f);
            mApp.SubmitUndoCommand(new CmdRotateRoadSquare(false, squareObj, deltaRot));

            RoadIntersection intersection = squareObj as RoadIntersection;
            if (null != intersection)
            {
                int portDir = turnRight ? 1 : -1;

                uint numPorts = intersection.GetNumPorts();

                RoadObject[] connectedObjects = new RoadObject[numPorts];
                uint[] connectedPortIndices = new uint[numPorts];

                // Store connections and disconnect
                for (uint i = 0; i < numPorts; ++i)
                {
                    // All connections are recorded and removed before any reconnect, so each
                    // target port is free when it is relinked.
                    connectedObjects[i] = intersection.GetConnectedObject(i);
                    if (null != connectedObjects[i])
                    {
                        connectedPortIndices[i] = intersection.GetConnectedPort(i);

                        mApp.SubmitUndoCommand(new CmdDisconnectRoadPorts(true, intersection, i));
                    }
                }

                // Reconnect in new order
                for (uint i = 0; i < numPorts; ++i)
                {
                    if (null != connectedObjects[i])
                    {
                        // Adding numPorts keeps the index non-negative when turning left; with 4
                        // ports, left from port 0 gives (4+0-1)%4 = 3, and right from port 3 gives
                        // (4+3+1)%4 = 0.
                        uint portIndex = (uint)((numPorts + i + portDir) % numPorts);
                        mApp.SubmitUndoCommand(new CmdConnectRoadPorts(true, intersection, portIndex, 
                                                                        connectedObjects[i], connectedPortIndices[i]));
                    }
                }
            }
        }
    }
}

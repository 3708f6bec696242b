/*
 * Draws a road one straight spline per left click on the terrain, chaining each new spline's start
 * onto the end of the previous one. The first click only records a start point. While drawing,
 * MouseMove keeps a cursor point that Draw uses for a preview line. A road ends when a spline end
 * snaps onto another road's free port, or on a double-click, right-click or Escape. The static
 * helpers SnapToEmptyPort and AttachSpline are shared with NewIntersectionTool. They move a spline
 * end onto a port and connect the two, which always moves the spline and never the intersection.
 */
using System;
using System.Windows.Forms;
using Sims3;
using Sims3.CSHost;
using Sims3.Math;
using Sims3.SimIFace;

namespace WorldBuilderCS
{
    /// <summary>
    /// Draws a road: each click on the terrain adds a road spline from the previous point,
    /// a double-click, a right-click or Escape ends the road.
    /// </summary>
    public class NewRoadTool : WorldBuilderTool
    {
        /// <summary>
        /// Chooses whether new splines and intersections are created as sidewalks (kSidewalk) or
        /// streets.
        /// </summary>
        public enum Mode
        {
            kStreet,
            kSidewalk
        }

        /// <summary>
        /// Clicks closer than this to the last point, measured in the XZ plane, add no spline.
        /// </summary>
        const float kMinSegmentLength = 1.0f;
        const uint kPreviewColor = 0xffffff00;

        WorldBuilderMainForm mApp;
        World mWorld;
        WorldTerrain mWorldTerrain;
        Mode mMode = Mode.kStreet;

        /// <summary>
        /// While true, a road is being drawn and mLastPoint holds the start of the next spline.
        /// </summary>
        bool mbDrawing;
        Vector3 mLastPoint;
        Vector3 mCursorPoint;
        /// <summary>
        /// The spline added by the previous click, so the next one can be chained to its end. It is
        /// null for the first spline of a road.
        /// </summary>
        RoadSpline mLastSpline;

        public NewRoadTool(WorldBuilderMainForm app)
        {
            mApp = app;
            mWorld = mApp.GetCurrentWorld();
            mWorldTerrain = mWorld.GetTerrain();
        }

        public Mode SplineMode
        {
            set { mMode = value; }
        }

        public override eToolID GetID()
        {
            return eToolID.kToolNewRoad;
        }

        public override String GetStatusInfo()
        {
            return Localization.Strings.kNewRoadTool_StatusString;
        }

        public override bool MouseDown(object sender, MouseEventArgs e)
        {
            if (false == sbEnabled)
                return false;

            if ((e.Button & MouseButtons.Left) == 0)
                return false;

            // The first click of a double-click added the last point
            if (e.Clicks > 1)
            {
                EndRoad();
                return true;
            }

            RayCastHit hit = new RayCastHit();
            if (false == World.Pick(e.X, e.Y, CollisionLayer.Terrain, ref hit))
                return false;

            if (false == mWorld.TryEdit())
                return false;

            // The first click of a road creates nothing and only fixes the start point and the
            // preview's end.
            if (false == mbDrawing)
            {
                mbDrawing = true;
                mLastPoint = mCursorPoint = hit.mPoint;
                return true;
            }

            Vector2 start = new Vector2(mLastPoint.x, mLastPoint.z);
            Vector2 end = new Vector2(hit.mPoint.x, hit.mPoint.z);
            // A click that is too close keeps all state unchanged but still counts as handled.
            if ((end - start).Length() < kMinSegmentLength)
                return true;

            CmdCreateRoadSpline create = new CmdCreateRoadSpline(mWorldTerrain, start, end, mMode == Mode.kSidewalk);
            // If the spline is not created, mLastPoint stays put, so the next click tries again
            // from the same start.
            if (false == mApp.SubmitUndoCommand(create))
                return true;

            RoadSpline spline = create.NewRoadSpline;
            if (null != mLastSpline)
            {
                // The new spline's start (port 0) is moved onto the previous spline's end (port
                // 1), which keeps the road continuous and smooth.
                AttachSpline(mApp, spline, 0, mLastSpline, 1);
            }
            else
            {
                // The first spline of a road may start on a free port of an existing road or
                // intersection.
                SnapToEmptyPort(mApp, mWorldTerrain, spline, 0);
            }

            // The recorded point is the clicked point, not the snapped end, so the preview may
            // start slightly off a snapped end.
            mLastPoint = hit.mPoint;
            mLastSpline = spline;

            // A road that runs into another road ends there
            if (SnapToEmptyPort(mApp, mWorldTerrain, spline, 1))
            {
                EndRoad();
            }

            return true;
        }

        public override bool MouseUp(object sender, MouseEventArgs e, ref bool bRemoveTool)
        {
            if (false == sbEnabled)
                return false;

            // A right-button release ends the road only while drawing; otherwise it is left to
            // other handlers.
            if ((e.Button & MouseButtons.Right) != 0 && mbDrawing)
            {
                EndRoad();
                return true;
            }

            return false;
        }

        public override bool MouseMove(object sender, MouseEventArgs e)
        {
            if (false == sbEnabled || false == mbDrawing)
                return false;

            RayCastHit hit = new RayCastHit();
            if (false == World.Pick(e.X, e.Y, CollisionLayer.Terrain, ref hit))
                return false;

            // Only the preview end moves here; no command is created until the next click.
            mCursorPoint = hit.mPoint;
            return true;
        }

        public override bool KeyDown(object sender, KeyEventArgs e)
        {
            if (false == sbEnabled)
                return false;

            // Escape ends the road being drawn; without one the main form removes the tool
            if (e.KeyCode == Keys.Escape && mbDrawing)
            {
                EndRoad();
                return true;
            }

            return false;
        }

        public override void Draw()
        {
            if (mbDrawing)
            {
                // The preview runs from the last placed point to the terrain point under the
                // cursor.
                GraphicsUtil.DrawWorldLine(ref mLastPoint, ref mCursorPoint, kPreviewColor, true);
            }
        }

        /// <summary>
        /// Only the drawing state is cleared; the splines already created stay in the world.
        /// </summary>
        void EndRoad()
        {
            mbDrawing = false;
            mLastSpline = null;
        }

        /// <summary>
        /// Connects a free port of a road object to the empty port the terrain finds in range,
        /// moving the spline end of the two onto the other's port. Submitted grouped with the
        /// command before it.
        /// </summary>
        /// <returns>true if the port was connected</returns>
        internal static bool SnapToEmptyPort(WorldBuilderMainForm app, WorldTerrain terrain, RoadObject obj, uint port)
        {
            // A port that is already connected, or that has no empty port in range, is not
            // snapped, and false is returned.
            RoadObject foundObj;
            uint foundPort;
            if (null != obj.GetConnectedObject(port) ||
                false == terrain.CanSnapRoadObjectToAnyEmptyPort(obj, port, out foundObj, out foundPort))
                return false;

            // The spline side is the one that moves. If obj is a spline its own end moves;
            // otherwise the found spline's end moves onto obj's port. Two intersections cannot be
            // joined, which yields false.
            if (obj is RoadSpline)
                return AttachSpline(app, (RoadSpline)obj, port, foundObj, foundPort);

            if (foundObj is RoadSpline)
                return AttachSpline(app, (RoadSpline)foundObj, foundPort, obj, port);

            return false;
        }

        /// <summary>
        /// Moves a spline end onto a port of another road object, with its tangent along the
        /// port's direction, and connects the two ports. Submitted grouped with the command before it.
        /// </summary>
        internal static bool AttachSpline(WorldBuilderMainForm app, RoadSpline spline, uint splinePort, RoadObject target, uint targetPort)
        {
            // The four knots form a cubic curve: port 0 is knot 0 with control knot 1, and port 1
            // is knot 3 with control knot 2.
            int endKnot = (0 == splinePort) ? 0 : 3;
            int ctrlKnot = (0 == splinePort) ? 1 : 2;

            Vector2[] knots = spline.GetKnotArray();
            // The current distance from the end knot to its control knot is kept, so snapping
            // changes the tangent's direction but not its strength.
            float handle = (knots[ctrlKnot] - knots[endKnot]).Length();

            Vector2 portPos;
            Vector2 ctrlPos;
            RoadIntersection intersection = target as RoadIntersection;
            RoadSpline targetSpline = target as RoadSpline;
            if (null != intersection)
            {
                portPos = intersection.GetPortPosition(targetPort);
                // The control knot lies on the port's normal at the kept distance. For example, a
                // port at (10,0) with normal (1,0) and a handle of 5 puts the control knot at
                // (15,0).
                ctrlPos = portPos + handle * intersection.GetPortNormal(targetPort);
            }
            else if (null != targetSpline)
            {
                Vector2[] targetKnots = targetSpline.GetKnotArray();
                portPos = targetKnots[(0 == targetPort) ? 0 : 3];
                // The outward direction points from the target's control knot to its end. The new
                // control knot continues that line past the port so the two splines meet with
                // aligned tangents. For example, an end at (10,0), a control at (8,0) and a handle
                // of 5 give (10,0)+2.5*(2,0), which is (15,0).
                Vector2 outward = portPos - targetKnots[(0 == targetPort) ? 1 : 2];
                float length = outward.Length();
                ctrlPos = (length > 0.0f) ? portPos + (handle / length) * outward
                                          : knots[ctrlKnot] + (portPos - knots[endKnot]);
            }
            else
            {
                // Other road object types get no commands at all.
                return false;
            }

            CmdTranslateSplineKnots moveCmd = new CmdTranslateSplineKnots(true);
            moveCmd.AddSet(spline, endKnot, portPos);
            moveCmd.AddSet(spline, ctrlKnot, ctrlPos);
            // Only the connection command's result is returned; the result of the knot move is not
            // checked.
            app.SubmitUndoCommand(moveCmd);

            return app.SubmitUndoCommand(new CmdConnectRoadPorts(true, spline, splinePort, target, targetPort));
        }

        /// <summary>
        /// Creates one straight road spline; undo hides it again.
        /// </summary>
        class CmdCreateRoadSpline : Command
        {
            WorldTerrain mWorldTerrain;
            Vector2 mStart;
            Vector2 mEnd;
            bool mIsSidewalk;
            RoadSpline mNewSpline;

            public RoadSpline NewRoadSpline
            {
                get { return mNewSpline; }
            }

            public CmdCreateRoadSpline(WorldTerrain worldTerrain, Vector2 start, Vector2 end, bool isSidewalk)
                : base(false)
            {
                mWorldTerrain = worldTerrain;
                mStart = start;
                mEnd = end;
                mIsSidewalk = isSidewalk;
            }

            public override bool Execute()
            {
                // Placing the inner knots at one third and two thirds makes a straight, evenly
                // spaced spline. For example, a start at (0,0) and an end at (9,0) give knots at
                // (0,0), (3,0), (6,0) and (9,0).
                Vector2 third = (1.0f / 3.0f) * (mEnd - mStart);
                mNewSpline = mWorldTerrain.CreateRoadSpline(mStart, mStart + third, mEnd - third, mEnd, mIsSidewalk, false, false);
                // Reports failure when the terrain creates no spline, and MouseDown then advances
                // nothing.
                return null != mNewSpline;
            }

            public override void Undo()
            {
                // Undo hides the spline instead of deleting it, so Redo shows the same object
                // again and references held to it stay valid.
                mNewSpline.Visible = false;
            }

            public override void Redo()
            {
                mNewSpline.Visible = true;
            }
        }
    }
}

/*
 * Places a road intersection at the terrain point under a left click. It then offers each of the
 * intersection's ports to NewRoadTool.SnapToEmptyPort, which joins the port to a free road end in
 * range. The mode set through RoadMode decides whether the intersection is made as sidewalk. The
 * creation and every connection go through the main form's undo commands, and the new intersection
 * is left as the only selected road object.
 */
using System;
using System.Windows.Forms;
using Sims3.CSHost;
using Sims3.Math;
using Sims3.SimIFace;

namespace WorldBuilderCS
{
    /// <summary>
    /// Places a road intersection where the terrain is clicked and connects its ports to the
    /// road ends in range.
    /// </summary>
    public class NewIntersectionTool : WorldBuilderTool
    {
        WorldBuilderMainForm mApp;
        World mWorld;
        WorldTerrain mWorldTerrain;
        NewRoadTool.Mode mMode = NewRoadTool.Mode.kStreet;

        public NewIntersectionTool(WorldBuilderMainForm app)
        {
            mApp = app;
            mWorld = mApp.GetCurrentWorld();
            mWorldTerrain = mWorld.GetTerrain();
        }

        public NewRoadTool.Mode RoadMode
        {
            set { mMode = value; }
        }

        public override eToolID GetID()
        {
            return eToolID.kToolNewIntersection;
        }

        public override String GetStatusInfo()
        {
            return Localization.Strings.kNewIntersectionTool_StatusString;
        }

        public override bool MouseDown(object sender, MouseEventArgs e)
        {
            // When tools are disabled the click is reported as unhandled and nothing is created.
            if (false == sbEnabled)
                return false;

            if ((e.Button & MouseButtons.Left) == 0)
                return false;

            RayCastHit hit = new RayCastHit();
            if (false == World.Pick(e.X, e.Y, CollisionLayer.Terrain, ref hit))
                return false;

            // If the world cannot be edited, the click is left unhandled.
            if (false == mWorld.TryEdit())
                return false;

            // Only the picked point's x and z are used; the terrain height is dropped because the
            // intersection is placed in the 2D plane.
            CmdCreateRoadIntersection create = new CmdCreateRoadIntersection(false, mWorldTerrain,
                new Vector2(hit.mPoint.x, hit.mPoint.z), 0.0f, mMode == NewRoadTool.Mode.kSidewalk, false);
            mApp.SubmitUndoCommand(create);

            RoadIntersection intersection = create.NewRoadIntersection;
            // A failed creation still consumes the click, so nothing else reacts to it.
            if (null == intersection)
                return true;

            // Ports that are already connected or have nothing in range are skipped inside
            // SnapToEmptyPort.
            for (uint i = 0; i < intersection.GetNumPorts(); ++i)
            {
                NewRoadTool.SnapToEmptyPort(mApp, mWorldTerrain, intersection, i);
            }

            mApp.DeselectAllRoadObjects();
            mApp.SelectRoadObject(intersection);
            return true;
        }
    }
}

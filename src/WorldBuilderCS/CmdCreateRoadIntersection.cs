/*
 * An undoable command that adds a road intersection to a world terrain. The constructor only
 * stores the placement, and Execute builds the intersection once. Undo and Redo then hide and show
 * that same intersection rather than deleting or recreating it.
 */
using System;
using Sims3.SimIFace;
using WorldBuilderCS.WorldHost;
using Sims3.Metadata;
using Sims3.Math;

namespace WorldBuilderCS
{
    /// <summary>
    /// Commands
    /// </summary>
    public class CmdCreateRoadIntersection : Sims3.Command
    {
        Sims3.Math.Vector2 mPosition;
        float mRotation;
        Sims3.CSHost.RoadIntersection mNewIntersection;
        Sims3.CSHost.WorldTerrain mWorldTerrain;
        bool mIsSidewalk;
        bool mIsDirt;

        public Sims3.CSHost.RoadIntersection NewRoadIntersection
        {
            // Null until Execute has run.
            get { return mNewIntersection; }
        }

        public CmdCreateRoadIntersection(bool groupWithPrev, Sims3.CSHost.WorldTerrain worldTerrain, Sims3.Math.Vector2 position,
            float rotation, bool isSidewalk, bool isDirt)
            : base(groupWithPrev)
        {
            mWorldTerrain = worldTerrain;
            mPosition = position;
            mRotation = rotation;
            mIsSidewalk = isSidewalk;
            mIsDirt = isDirt;
        }

        public override bool Execute()
        {
            // The created intersection is kept so Undo, Redo and NewRoadIntersection can reach it,
            // which means Execute must run before any of them.
            mNewIntersection = mWorldTerrain.CreateRoadIntersection(mPosition, mRotation, mIsSidewalk, mIsDirt);
            return true;
        }

        public override void Undo()
        {
            mNewIntersection.Visible = false;
        }

        public override void Redo()
        {
            mNewIntersection.Visible = true;
        }
    }
}

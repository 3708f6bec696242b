using System;
using Sims3.Gameplay.Core;
using Sims3.Gameplay.Destinations;
using Sims3.Gameplay.Utilities;
using Sims3.Gameplay.RealEstate;
using Sims3.SimIFace;
using Sims3.SimIFace.CAS;
using Sims3.Gameplay.Abstracts;
using Sims3.Gameplay.Interfaces;
using Sims3.Gameplay.ObjectComponents;
using Sims3.Gameplay.Objects.RealEstate;
using Sims3.Gameplay.Objects.Appliances;
using Sims3.Gameplay.Objects.Electronics;
using Sims3.Gameplay.Objects.Gardening;
using Sims3.Gameplay.Objects.Vehicles;
using Sims3.Gameplay.Objects.Plumbing;
using Sims3.Gameplay.Objects.Miscellaneous;
using Sims3.Gameplay.Objects.HobbiesSkills;
using WorldBuilderCS.WorldHost;
using Sims3.SimIFace.Etabs;
using Sims3.UI;
using Sims3.Metadata;
using Sims3.UI.Abstracts;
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

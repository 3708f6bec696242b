using Sims3;
using Sims3.CSHost;
using Sims3.Math;

namespace WorldBuilderCS
{
    /// <summary>
    /// Command for setting the texture atlas entry of a road spline at a point on it
    /// </summary>
    public class CmdSetRoadSplineTextureAtlasEntry : Command
    {
        private RoadSpline mSpline;
        private Vector2 mPosition;
        private uint mNewAtlasEntry;
        private uint[] mOrigAtlasEntries;

        public CmdSetRoadSplineTextureAtlasEntry(bool groupWithPrev, RoadSpline spline, Vector2 position, uint atlasEntryIndexNumber)
            : base(groupWithPrev)
        {
            mSpline = spline;
            mPosition = position;
            mNewAtlasEntry = atlasEntryIndexNumber;
            // The snapshot is taken at construction, so build the command before the spline
            // changes. Undo restores every entry from it, not just the one that changed.
            mOrigAtlasEntries = spline.GetAllAtlasEntries();
        }

        public override bool Execute()
        {
            // Creates a spline point at the position and sets its atlas entry
            mSpline.SetAtlasEntry(mPosition, mNewAtlasEntry);
            return true;
        }

        public override void Undo()
        {
            mSpline.SetAllAtlasEntries(mOrigAtlasEntries);
        }
    }
}

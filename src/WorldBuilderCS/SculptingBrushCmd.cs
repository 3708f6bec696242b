using Sims3;
using Sims3.CSHost;

namespace WorldBuilderCS
{
    /// <summary>
    /// Undo step of a height map edit (a sculpting stroke, a road grading, a height map import).
    /// Made before the edit, which backs up the heights; submitted after it, which backs up the
    /// edited heights. The terrain keeps both to undo and redo the edit.
    /// </summary>
    internal sealed class SculptingBrushCmd : Command
    {
        private WorldTerrain mTerrain;

        /// <param name="dirtyRect"> The height map area the edit is known to touch; the whole
        /// height map is backed up, so it is not needed. </param>
        /// <param name="wholeHeightMap"> The edit replaces the whole height map (an import), not a part
        /// of it (a stroke, a grading); not needed either. Each edit is an undo step of its own. </param>
        internal SculptingBrushCmd(WorldTerrain terrain, HeightMapUpdateRect dirtyRect, bool wholeHeightMap)
            : base(false)
        {
            mTerrain = terrain;
            mTerrain.BackupCurrentHeightData();
        }

        public override bool Execute()
        {
            mTerrain.BackupUpdatedHeightData();
            return true;
        }

        public override void Undo()
        {
            mTerrain.UndoHeightData();
        }

        public override void Redo()
        {
            mTerrain.RedoHeightData();
        }
    }
}

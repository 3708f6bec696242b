/*
 * Undoable command that hands one atlas index to a road object through SetAllAtlasEntriesSame. The
 * constructor captures what GetAllAtlasEntries returns before anything changes. Undo passes that
 * captured array back through SetAllAtlasEntries, so it restores the entries as they were when the
 * command was built, not when it ran.
 */
using Sims3;
using Sims3.CSHost;
using Sims3.CSHost.IO;
using Sims3.SimIFace;


namespace WorldBuilderCS
{
    public class CmdSetAllTextureAtlasEntries : Command
    {
        private RoadObject mRoadObj;
        private uint mNewAtlasEntry;
        private uint[] mOrigAtlasEntries;

        public CmdSetAllTextureAtlasEntries(bool groupWithPrev, RoadObject roadObj, uint atlasEntryIndexNumber)
            : base(groupWithPrev)
        {
            mRoadObj = roadObj;
            mNewAtlasEntry = atlasEntryIndexNumber;
            mOrigAtlasEntries = roadObj.GetAllAtlasEntries(); 
        }

        public override bool Execute()
        {
            mRoadObj.SetAllAtlasEntriesSame(mNewAtlasEntry);
            return true;
        }

        public override void Undo()
        {
            mRoadObj.SetAllAtlasEntries(mOrigAtlasEntries);
        }
    }
}

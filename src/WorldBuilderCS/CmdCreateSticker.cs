/*
 * Creates one terrain sticker on Execute from the stored position, rotation and atlas entry, hides
 * it on Undo and shows it again on Redo. The same sticker instance therefore lives on through undo
 * and redo and is never created a second time.
 */
using System;

using Sims3;
using Sims3.Math;
using Sims3.SimIFace;

using Sims3.CSHost;

namespace WorldBuilderCS
{
    public class CmdCreateSticker : Command
    {
        private Vector2 mPosition;
        private float mRotation;
        private UInt32 mAtlasEntry;
        private Sticker mNewSticker;
        private WorldTerrain mWorldTerrain;

        public Sticker NewSticker
        { get { return mNewSticker; } }

        public CmdCreateSticker(bool groupWithPrev, WorldTerrain worldTerrain, Vector2 position, float rotation, UInt32 atlasEntry)
            : base(groupWithPrev)
        {
            mWorldTerrain = worldTerrain;
            mPosition = position;
            mRotation = rotation;
            mAtlasEntry = atlasEntry;
        }

        // Functions defined in abstract Command class - implement all of them
        public override bool Execute()
        {
            mNewSticker = mWorldTerrain.CreateSticker(mPosition, mRotation, mAtlasEntry);
            return true;
        }

        public override void Undo()
        {
            // Undo only hides the sticker; it stays on the terrain and NewSticker still returns
            // it.
            mNewSticker.Visible = false;
        }

        public override void Redo()
        {
            mNewSticker.Visible = true;
        }
    }
}

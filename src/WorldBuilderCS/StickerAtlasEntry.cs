/*
 * Immutable record of one sticker atlas index number, set in the constructor and exposed only
 * through a read-only property.
 */
using Sims3.CSHost;
using Sims3.SimIFace;
using WorldBuilderCS.Localization;

namespace WorldBuilderCS
{
    public class StickerAtlasEntry
    {
        private uint mIndexNumber;

        public uint IndexNumber
        {
            get { return mIndexNumber; }
        }
        public StickerAtlasEntry(uint indexNumber)
        {
            mIndexNumber = indexNumber;
        }
    }
}

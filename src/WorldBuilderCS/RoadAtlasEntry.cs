/*
 * Holds one unsigned atlas index number, set through the constructor and read through IndexNumber.
 */
namespace WorldBuilderCS
{
    public class RoadAtlasEntry
    {
        private uint mIndexNumber;

        public uint IndexNumber
        {
            get { return mIndexNumber; }
        }

        public RoadAtlasEntry(uint indexNumber)
        {
            mIndexNumber = indexNumber;
        }
    }
}

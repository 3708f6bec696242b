using Sims3.CSHost;

namespace Sims3.CSHost
{
    abstract class BaseLotCommand : Command
    {
        protected ulong mLotId;

        protected World mWorld;

        internal ulong LotId
        {
            get { return mLotId; }
            set { mLotId = value; }
        }

        internal BaseLotCommand(World world, bool groupWithPreviousCommand)
            : base(groupWithPreviousCommand)
        {
            mWorld = world;
        }

        /// <summary>
        /// Constructor for when we have the lot object already instantiated
        /// </summary>
        internal BaseLotCommand(Lot lotObj, World world, bool groupWithPreviousCommand)
            : base(groupWithPreviousCommand)
        {
            // A null lot leaves mLotId at its default, so later lookups use that default id and
            // not an error.
            if (lotObj != null)
            {
                mLotId = lotObj.Id;
            }

            mWorld = world;
        }

        /// <summary>
        /// 
        /// Finds the object manager object for this lot (Lot objects are also object managers)
        /// 
        /// </summary>
        protected Lot FindLotObjectManager()
        {
            return FindLotObjectManager(mLotId);
        }

        /// <summary>
        /// 
        /// Grab the Lot from the world, given the correct ID
        /// 
        /// </summary>
        protected Lot FindLotObjectManager(ulong lotId)
        {
            // Without a world, no lookup can happen; callers get null, the same as for an unknown
            // id.
            if (mWorld == null)
            {
                return null;
            }

            ObjectManager objectManager = mWorld.GetObjectManagerGivenId(lotId);

            if (objectManager == null)
            {
                return null;
            }

            // The id may name an object manager that is not a Lot; the cast then yields null
            // instead of throwing.
            return objectManager as Lot;
        }
    }
}

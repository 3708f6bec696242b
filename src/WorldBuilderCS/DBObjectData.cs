using System;

namespace WorldBuilderCS
{
    /// <summary>
    /// Class that stores all the necessary info on an Object from the database.
    /// </summary>
    internal class DBObjectData
    {
        string mName;
        uint mGroupId;
        uint mId;
        string mCatalogNameStringKey;

        internal uint Id
        {
            get
            {
                return mId;
            }
        }

        internal string StringKey
        {
            get
            {
                return mCatalogNameStringKey;
            }
        }

        /// <summary>
        /// Values are stored as given, without checks. Only the id and the catalog name string key
        /// are readable afterwards.
        /// </summary>
        internal DBObjectData(string name, uint groupId, uint id, string stringKey)
        {
            mName = name;
            mGroupId = groupId;
            mId = id;
            mCatalogNameStringKey = stringKey;
        }
    }
}

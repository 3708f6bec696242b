// Stand-in for the maker's object database client (Sims3.DbDataLayer: DataStore, ItemKey, ItemType,
// Sims3WebService.DBItemInfo) of the internal edition's object browser; no database server is here, so it holds no items.
using System.Xml;

namespace Sims3.DbDataLayer
{
    public enum ItemType { Model, Prototype, Instance }

    /// <summary>Key of a database item.</summary>
    public class ItemKey
    {
        private string mName;
        private long mGroupId;
        private long mResourceType;
        private long mId;
        private ItemType mKeyType;

        public ItemKey(string name, long groupId, long resourceType, long id, ItemType keyType)
        {
            mName = name;
            mGroupId = groupId;
            mResourceType = resourceType;
            mId = id;
            mKeyType = keyType;
        }

        public string Name { get { return mName; } }
        public long GroupId { get { return mGroupId; } }
        public long ResourceType { get { return mResourceType; } }
        public long Id { get { return mId; } }
        public ItemType KeyType { get { return mKeyType; } }

        public override string ToString()
        {
            return mName;
        }
    }

    public class DataStore
    {
        private static DataStore sInstance = new DataStore();
        private bool mbInitialized;
        private XmlDocument mConfig;

        public static DataStore Instance
        {
            get { return sInstance; }
        }

        public bool Initialized
        {
            get { return mbInitialized; }
        }

        public void LoadConfig(XmlDocument config)
        {
            mConfig = config;
        }

        public void Initialize()
        {
            mbInitialized = true;
        }

        public Sims3WebService.DBItemInfo[] GetSKUBasedDatabaseItemTree()
        {
            return new Sims3WebService.DBItemInfo[0];
        }

        public string GetInstanceData(ItemKey instance)
        {
            return "<Instance />";
        }

        public ItemKey GetInstancePrototypeKey(ItemKey instance)
        {
            return instance;
        }

        public long GetClassResourceIdByPrototype(ItemKey prototype)
        {
            return 0;
        }
    }
}

namespace Sims3.DbDataLayer.Sims3WebService
{
    public class DBItemInfo
    {
        public ItemKey thisItem;
        public DBItemInfo[] childrenItems = new DBItemInfo[0];
    }
}

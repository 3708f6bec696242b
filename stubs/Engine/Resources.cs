// Stand-in for the engine's resource manager and object factories (Sims3.CSHost.ResourceMgr,
// GameObjectFactory, SimulationObject, ContentManager): they answer from the game's catalogue file
// (<game>/GameData/Catalog.txt) of objects, trees and effects.
using System;
using System.Collections.Generic;
using System.IO;
using Sims3.Math;

namespace Sims3.CSHost
{
    // One line of the catalogue: "<kind> <name> [<size x> <size y> <size z> <flags> <localized name>]".
    internal sealed class CatalogItem
    {
        public const string kObject = "object";
        public const string kTree = "tree";
        public const string kEffect = "effect";

        public string mKind;
        public string mName;
        public ResourceKey mKey;
        public Vector3 mSize;
        public CatalogProductObject.eTypeFlag mFlags;
        public string mLocalizedName = string.Empty;
    }

    public static class ResourceMgr
    {
        public const uint kObjectType = 0x319E4F1D;
        public const uint kTreeType = 0x00B552EA;
        public const string kCatalogFileName = "Catalog.txt";

        private static List<CatalogItem> sItems;

        internal static List<CatalogItem> Items
        {
            get
            {
                if (sItems == null)
                {
                    sItems = LoadCatalog(Path.Combine(App.BaseGameAssetsPath, kCatalogFileName));
                }
                return sItems;
            }
        }

        private static List<CatalogItem> LoadCatalog(string path)
        {
            List<CatalogItem> items = new List<CatalogItem>();
            if (!File.Exists(path))
            {
                return items;
            }
            foreach (string line in File.ReadAllLines(path))
            {
                string[] fields = line.Trim().Split(new char[] { ' ', '\t' }, 7, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length < 2 || fields[0].StartsWith("#"))
                {
                    continue;
                }
                CatalogItem item = new CatalogItem();
                item.mKind = fields[0];
                item.mName = fields[1];
                uint type = item.mKind == CatalogItem.kTree ? kTreeType : kObjectType;
                item.mKey = new ResourceKey(type, 0, Utils.HashString64(item.mName));
                if (fields.Length >= 5)
                {
                    item.mSize = new Vector3(float.Parse(fields[2], System.Globalization.CultureInfo.InvariantCulture),
                                             float.Parse(fields[3], System.Globalization.CultureInfo.InvariantCulture),
                                             float.Parse(fields[4], System.Globalization.CultureInfo.InvariantCulture));
                    if (fields.Length >= 6 && fields[5] != "-")
                    {
                        item.mFlags = (CatalogProductObject.eTypeFlag)Enum.Parse(typeof(CatalogProductObject.eTypeFlag), fields[5]);
                    }
                }
                if (fields.Length == 7)
                {
                    item.mLocalizedName = fields[6];
                }
                items.Add(item);
            }
            return items;
        }

        // The object or tree whose key has this instance (whatever the key's type).
        internal static CatalogItem FindItem(ResourceKey key)
        {
            foreach (CatalogItem item in Items)
            {
                if (item.mKind != CatalogItem.kEffect && item.mKey.mInstance == key.mInstance)
                {
                    return item;
                }
            }
            return null;
        }

        public static ResourceKey[] GetKeyList(uint unused, uint type, uint group)
        {
            List<ResourceKey> keys = new List<ResourceKey>();
            foreach (CatalogItem item in Items)
            {
                if (item.mKind != CatalogItem.kEffect && item.mKey.mType == type && (group == 0 || item.mKey.mGroup == group))
                {
                    keys.Add(item.mKey);
                }
            }
            return keys.ToArray();
        }

        public static string GetFilenameForKey(ResourceKey key)
        {
            CatalogItem item = FindItem(key);
            return item != null ? item.mName : string.Empty;
        }

        public static string GetCatalogProductLocalizedName(ResourceKey key)
        {
            CatalogItem item = FindItem(key);
            return item != null ? item.mLocalizedName : string.Empty;
        }

        public static ResourceKey CreateKeyFromName(string name, uint type, uint group)
        {
            return new ResourceKey(type, group, Utils.HashString64(name));
        }

        // The game's user data folder, ending with a separator.
        public static string GetUserDataPath()
        {
            return App.UserDataPath + Path.DirectorySeparatorChar;
        }

        public static void FlushCaches()
        {
            sItems = null;
        }
    }

    public static class GameObjectFactory
    {
        public static void Init()
        {
        }

        public static void Shutdown()
        {
        }

        // A non-zero handle for a live object.
        public static IntPtr Find(ulong id)
        {
            return GameObject.Exists(id) ? new IntPtr((long)id) : IntPtr.Zero;
        }

        public static GameObject CreateFromMetadata(ResourceKey key)
        {
            return new GameObject(key, ResourceKey.Zero);
        }
    }

    public static class SimulationObject
    {
        // Creates an object of the catalogue item with the key's instance; kBadObjectId if there is none.
        public static ulong CreateGameObject(ResourceKey key)
        {
            CatalogItem item = ResourceMgr.FindItem(key);
            if (item == null || item.mKind != CatalogItem.kObject)
            {
                return GameObject.kBadObjectId;
            }
            return new GameObject(item.mKey, ResourceKey.Zero).ObjectId;
        }
    }
}

// Replacement for the tool library's recent-items list (ToolUtil.IRecentItems, IsolatedStorageRecentItems): the
// most recently used paths, newest first, kept between runs in the user's isolated storage.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;

namespace ToolUtil
{
    public interface IRecentItems
    {
        /// <summary>Puts a path at the top of the list.</summary>
        void Item(string path);

        string[] Items { get; }
    }

    public class IsolatedStorageRecentItems : IRecentItems
    {
        public const int kMaxItems = 10;

        private string mFileName;

        public IsolatedStorageRecentItems(string appName)
        {
            mFileName = appName + ".recent";
        }

        public string[] Items
        {
            get { return Load().ToArray(); }
        }

        public void Item(string path)
        {
            List<string> items = Load();
            items.RemoveAll(item => string.Equals(item, path, Path.DirectorySeparatorChar == '\\' ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal));
            items.Insert(0, path);
            if (items.Count > kMaxItems)
            {
                items.RemoveRange(kMaxItems, items.Count - kMaxItems);
            }
            try
            {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
                using (StreamWriter writer = new StreamWriter(new IsolatedStorageFileStream(mFileName, FileMode.Create, store)))
                {
                    foreach (string item in items)
                    {
                        writer.WriteLine(item);
                    }
                }
            }
            catch (Exception e)
            {
                Sims3.Log.gWarn("RecentItems", "Cannot save the recent items: {0}", e.Message);
            }
        }

        private List<string> Load()
        {
            List<string> items = new List<string>();
            try
            {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    if (!store.FileExists(mFileName))
                    {
                        return items;
                    }
                    using (StreamReader reader = new StreamReader(new IsolatedStorageFileStream(mFileName, FileMode.Open, store)))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            if (line.Length > 0)
                            {
                                items.Add(line);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Sims3.Log.gWarn("RecentItems", "Cannot read the recent items: {0}", e.Message);
            }
            return items;
        }
    }
}

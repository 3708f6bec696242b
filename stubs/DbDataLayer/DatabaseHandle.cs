// Stand-in for the engine's resource-database handles (Sims3.CSHost.IO: DatabaseHandle, DirectoryDBHandle): a
// directory opened as a database under a numeric id, where the string-table writer puts its files.
using System;
using System.Collections.Generic;
using System.IO;

namespace Sims3.CSHost.IO
{
    public abstract class DatabaseHandle : IDisposable
    {
        private static Dictionary<uint, string> sDirectories = new Dictionary<uint, string>();
        private static uint sNextId = 1;
        private uint mDatabaseId;

        protected DatabaseHandle(string directory)
        {
            lock (sDirectories)
            {
                mDatabaseId = sNextId++;
                sDirectories[mDatabaseId] = directory;
            }
        }

        public uint DatabaseId
        {
            get { return mDatabaseId; }
        }

        /// <summary>The directory of an open database, or null.</summary>
        internal static string GetDirectory(uint databaseId)
        {
            lock (sDirectories)
            {
                string directory;
                return sDirectories.TryGetValue(databaseId, out directory) ? directory : null;
            }
        }

        public void Dispose()
        {
            lock (sDirectories)
            {
                sDirectories.Remove(mDatabaseId);
            }
        }
    }

    public class DirectoryDBHandle : DatabaseHandle
    {
        public DirectoryDBHandle(string directory, FileAccess access) : base(directory)
        {
            if ((access & FileAccess.Write) != 0)
            {
                Directory.CreateDirectory(directory);
            }
        }
    }
}

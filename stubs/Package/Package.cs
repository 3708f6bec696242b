// Replacement for the engine's native package library (Sims3.CSHost.Package): a package file of resources
// keyed by ResourceKey, each with its bytes and a name. Save appends new data and a new index, so what they
// replace stays behind as dead space; Compact rewrites the file without dead space.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Sims3.CSHost
{
    public class Package
    {
        // File layout: "WBPK", int32 entry count, int64 index offset, then the data blobs and the index.
        // Index entry: uint32 type, uint32 group, uint64 instance, int64 offset, int32 size, string name.
        private const string kMagic = "WBPK";
        private const int kHeaderSize = 16;

        private class Entry
        {
            public long mOffset;
            public int mSize;
            public string mName;
            public byte[] mData; // set until saved
        }

        private string mPath;
        private bool mChanged;
        private Dictionary<ResourceKey, Entry> mEntries = new Dictionary<ResourceKey, Entry>();

        // Opens the package at path; a missing file opens empty and is written by Save.
        public static Package Open(string path)
        {
            Package package = new Package();
            package.mPath = path;
            if (!File.Exists(path))
            {
                return package;
            }
            using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
            {
                if (reader.BaseStream.Length < kHeaderSize || Encoding.ASCII.GetString(reader.ReadBytes(4)) != kMagic)
                {
                    throw new IOException(path + " is not a package");
                }
                int count = reader.ReadInt32();
                reader.BaseStream.Seek(reader.ReadInt64(), SeekOrigin.Begin);
                for (int i = 0; i < count; i++)
                {
                    ResourceKey key = new ResourceKey(reader.ReadUInt32(), reader.ReadUInt32(), reader.ReadUInt64());
                    Entry entry = new Entry();
                    entry.mOffset = reader.ReadInt64();
                    entry.mSize = reader.ReadInt32();
                    entry.mName = reader.ReadString();
                    package.mEntries[key] = entry;
                }
            }
            return package;
        }

        // A copy of the keys, so resources can be removed while looping over it.
        public List<ResourceKey> Keys
        {
            get { return new List<ResourceKey>(mEntries.Keys); }
        }

        // The resource's bytes, or null when the package has no such resource.
        public byte[] Get(ResourceKey key)
        {
            Entry entry;
            if (!mEntries.TryGetValue(key, out entry))
            {
                return null;
            }
            if (entry.mData != null)
            {
                return entry.mData;
            }
            using (BinaryReader reader = new BinaryReader(File.OpenRead(mPath)))
            {
                reader.BaseStream.Seek(entry.mOffset, SeekOrigin.Begin);
                return reader.ReadBytes(entry.mSize);
            }
        }

        // The resource's name ("" when it has none), or null when the package has no such resource.
        public string GetName(ResourceKey key)
        {
            Entry entry;
            return mEntries.TryGetValue(key, out entry) ? entry.mName : null;
        }

        // Adds the resource, or replaces the one with the same key.
        public void Put(ResourceKey key, byte[] data, string name)
        {
            Entry entry = new Entry();
            entry.mData = data;
            entry.mSize = data.Length;
            entry.mName = name ?? "";
            mEntries[key] = entry;
            mChanged = true;
        }

        // Removes the resource's index entry; its data stays in the file as dead space until Compact.
        public bool Remove(ResourceKey key)
        {
            bool removed = mEntries.Remove(key);
            mChanged |= removed;
            return removed;
        }

        // Appends the data put since the last save and a new index, then points the header at that index.
        public void Save()
        {
            if (!mChanged && File.Exists(mPath))
            {
                return;
            }
            using (FileStream file = new FileStream(mPath, FileMode.OpenOrCreate))
            using (BinaryWriter writer = new BinaryWriter(file))
            {
                file.Seek(System.Math.Max(file.Length, kHeaderSize), SeekOrigin.Begin);
                foreach (Entry entry in mEntries.Values)
                {
                    if (entry.mData != null)
                    {
                        entry.mOffset = file.Position;
                        writer.Write(entry.mData);
                        entry.mData = null;
                    }
                }
                long index = file.Position;
                foreach (KeyValuePair<ResourceKey, Entry> pair in mEntries)
                {
                    writer.Write(pair.Key.mType);
                    writer.Write(pair.Key.mGroup);
                    writer.Write(pair.Key.mInstance);
                    writer.Write(pair.Value.mOffset);
                    writer.Write(pair.Value.mSize);
                    writer.Write(pair.Value.mName);
                }
                file.Seek(0, SeekOrigin.Begin);
                writer.Write(Encoding.ASCII.GetBytes(kMagic));
                writer.Write(mEntries.Count);
                writer.Write(index);
            }
            mChanged = false;
        }

        // Saves the package into a new file that holds only its resources and index, and puts it in place.
        public void Compact()
        {
            Package compact = new Package();
            compact.mPath = mPath + ".tmp";
            File.Delete(compact.mPath);
            foreach (KeyValuePair<ResourceKey, Entry> pair in mEntries)
            {
                compact.Put(pair.Key, Get(pair.Key), pair.Value.mName);
            }
            compact.Save();
            File.Delete(mPath);
            File.Move(compact.mPath, mPath);
            mEntries = compact.mEntries;
            mChanged = false;
        }
    }
}

// Replacement for the tool library's string-table export (ToolUtil: StringTableLog, IStringTableWriter,
// StringTableDatabase, StringTableExport, WorldStringTableExport): writes the world's strings, one table file per
// language, into a directory database.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Sims3.CSHost.IO;
using Sims3.LDAL;

namespace ToolUtil
{
    public delegate void StringTableLog(string message);

    public interface IStringTableWriter
    {
        void Add(string language, string key, string text);

        /// <summary>Writes the tables; false when they could not be written.</summary>
        bool Save();
    }

    /// <summary>
    /// Writes each language's strings to "tableId_LANGUAGE.txt" in the directory of an open database: one line per
    /// string, "0x" + the key's 64-bit hash, the key and the text (\\, \t and \n escaped), separated by tabs.
    /// </summary>
    public class StringTableDatabase : IStringTableWriter
    {
        private string mDirectory;
        private string mTableId;
        private SortedDictionary<string, SortedDictionary<string, string>> mTables = new SortedDictionary<string, SortedDictionary<string, string>>();

        public StringTableDatabase(uint outputDB, string tableId)
        {
            mDirectory = DatabaseHandle.GetDirectory(outputDB);
            if (mDirectory == null)
            {
                throw new ArgumentException("No open database " + outputDB);
            }
            mTableId = tableId;
        }

        public void Add(string language, string key, string text)
        {
            if (!mTables.ContainsKey(language))
            {
                mTables[language] = new SortedDictionary<string, string>(StringComparer.Ordinal);
            }
            mTables[language][key] = text;
        }

        public bool Save()
        {
            try
            {
                foreach (KeyValuePair<string, SortedDictionary<string, string>> table in mTables)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (KeyValuePair<string, string> entry in table.Value)
                    {
                        string text = entry.Value.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
                        sb.AppendFormat("0x{0:X16}\t{1}\t{2}\n", Sims3.Utils.HashString64(entry.Key), entry.Key, text);
                    }
                    File.WriteAllText(Path.Combine(mDirectory, mTableId + "_" + table.Key + ".txt"), sb.ToString(), new UTF8Encoding(false));
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }
    }

    /// <summary>Copies strings of the string database into a string-table writer.</summary>
    public abstract class StringTableExport
    {
        private string[] mLanguages;

        protected StringTableExport(string[] languages)
        {
            mLanguages = languages;
        }

        /// <summary>
        /// Writes every language's text of the keys; the name's and the description's texts go to names and
        /// descriptions by language.
        /// </summary>
        public bool Export(string[] stringKeys, IStringTableWriter writer, string nameKey, string descriptionKey,
                           ref Dictionary<string, string> names, ref Dictionary<string, string> descriptions, StringTableLog log)
        {
            int count = 0;
            foreach (string language in mLanguages)
            {
                foreach (string key in stringKeys)
                {
                    string text = StringDataSource.Instance.GetString(key, language);
                    if (text == null)
                    {
                        continue;
                    }
                    writer.Add(language, key, text);
                    count++;
                    if (key == nameKey)
                    {
                        names[language] = text;
                    }
                    if (key == descriptionKey)
                    {
                        descriptions[language] = text;
                    }
                }
            }
            bool saved = writer.Save();
            log(string.Format("{0} strings written in {1} languages", count, mLanguages.Length));
            return saved;
        }
    }

    /// <summary>Exports a world's strings in English, or in every language.</summary>
    public class WorldStringTableExport : StringTableExport
    {
        public WorldStringTableExport(bool allLanguages)
            : base(allLanguages ? SharedDotNet.LanguageCodes.HALCodes : new string[] { SharedDotNet.LanguageCodes.HALCodes[0] })
        {
        }
    }
}

// Stand-in for the maker's localized-string database client (Sims3.LDAL: StringDataSource, Platform,
// ProductionStatus, StringQueryResult): the string entries kept in memory, as no string server is here.
using System;
using System.Collections.Generic;
using System.Data;

namespace Sims3.LDAL
{
    public enum Platform { Default }

    public enum ProductionStatus { Default }

    public class StringQueryResult
    {
        public string error = string.Empty;
        public DataTable table;
    }

    /// <summary>String entries (key, locale, text) in one table.</summary>
    public class StringDataSource
    {
        private static StringDataSource sInstance = new StringDataSource();
        private DataTable mTable = new DataTable("Strings");

        private StringDataSource()
        {
            mTable.Columns.Add("StringKey", typeof(string));
            mTable.Columns.Add("Locale", typeof(string));
            mTable.Columns.Add("Text", typeof(string));
        }

        public static StringDataSource Instance
        {
            get { return sInstance; }
        }

        public DataTable Table
        {
            get { return mTable; }
        }

        /// <summary>Finds the keys that start with keyFilter in the given locale.</summary>
        public bool FindAllStringEntries(string keyFilter, string locale, Platform platform,
            ref List<string> filepaths, ref List<string> tablenames, ref List<ProductionStatus> status,
            ref List<int> platforms, ref List<string> stringKeys)
        {
            filepaths = new List<string>();
            tablenames = new List<string>();
            status = new List<ProductionStatus>();
            platforms = new List<int>();
            stringKeys = new List<string>();
            foreach (DataRow row in mTable.Rows)
            {
                string key = (string)row[0];
                if ((string)row[1] == locale && key.StartsWith(keyFilter, StringComparison.OrdinalIgnoreCase))
                {
                    filepaths.Add(string.Empty);
                    tablenames.Add(string.Empty);
                    status.Add(ProductionStatus.Default);
                    platforms.Add((int)platform);
                    stringKeys.Add(key);
                }
            }
            return stringKeys.Count > 0;
        }

        public string GetString(string key, string locale)
        {
            DataRow row = Find(key, locale);
            return row == null ? null : (string)row[2];
        }

        public void SetString(string key, string locale, string text)
        {
            DataRow row = Find(key, locale);
            if (row == null)
            {
                mTable.Rows.Add(key, locale, text);
            }
            else
            {
                row[2] = text;
            }
        }

        private DataRow Find(string key, string locale)
        {
            foreach (DataRow row in mTable.Rows)
            {
                if ((string)row[0] == key && (string)row[1] == locale)
                {
                    return row;
                }
            }
            return null;
        }
    }
}

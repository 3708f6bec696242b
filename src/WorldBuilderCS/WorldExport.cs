/*
 * Writes a world's localized strings to a string table database and defines an XML-serializable
 * record for game-object positions. The file-based overload builds a key filter from the file name
 * when none is given. It then collects the matching English string keys and passes them to the
 * key-array overload, using the file's base name as the world name. That overload writes the
 * strings through the shared StringTableExport pipeline, logs success or failure, and catches
 * exceptions so the caller never sees them.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Sims3;
using Sims3.CSHost;
using Sims3.Metadata;
using Sims3.LDAL;


using ToolUtil;

namespace WorldBuilderCS
{
    /// <summary>
    /// XmlSerializer writes each entry as a GameObject element with id, x, y and z attributes.
    /// </summary>
    [System.Xml.Serialization.XmlType("GameObject")]
    public class WorldGameObjectEntry
    {
        private ulong mId;
        private float mX;
        private float mY;
        private float mZ;

        [System.Xml.Serialization.XmlAttribute("id")]
        public ulong Id
        {
            get { return mId; }
            set { mId = value; }
        }

        [System.Xml.Serialization.XmlAttribute("x")]
        public float X
        {
            get { return mX; }
            set { mX = value; }
        }

        [System.Xml.Serialization.XmlAttribute("y")]
        public float Y
        {
            get { return mY; }
            set { mY = value; }
        }

        [System.Xml.Serialization.XmlAttribute("z")]
        public float Z
        {
            get { return mZ; }
            set { mZ = value; }
        }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to rebuild entries on load.
        /// </summary>
        public WorldGameObjectEntry() { }
        public WorldGameObjectEntry(ulong id)
        {
            mId = id;
        }
    }

    /// <summary>
    /// Export strings for the world.
    /// </summary>
    public sealed class WorldExport
    {
        // simple log console interface
        static ToolUtil.StringTableLog log = new ToolUtil.StringTableLog(LogString);

        /// <summary>
        /// Sink for the static log passed to the exporter; every message goes to the info log under
        /// the export-strings category.
        /// </summary>
        static void LogString(string message)
        {
            Log.gInfo(WorldBuilderCS.Localization.Strings.kCategory_ExportStrings, message);
        }

        public static string StringTablesDirectory
        {
            get 
            {
                return Path.Combine(App.AssetsLocalWorkPath, "WorldStrings");
            }
        }

        public static void ExportStrings(string filename, string nameKey, string detailsKey,
            ref Dictionary<string, string> names, ref Dictionary<string, string> descriptions,
            bool allLanguages, uint outputDB, string filter)
        {
            string name = Path.GetFileNameWithoutExtension(filename);

            // An empty filter becomes the file's base name with spaces turned into underscores
            // plus a slash: "My World.xml" gives "My_World/".
            if (filter == String.Empty)
            {
                // copy string shorthand from source
                string table_name = name.Replace(' ', '_');
                filter = String.Format("{0}/", table_name) ;
            }

            // get all key's that match filter string
            List<string> filepaths = null;
            List<string> tablenames = null;
            List<ProductionStatus> productionStatus = null;
            List<int> platforms = null;
            List<String> stringKeys = null;
            // Only the string keys are used from the lists filled here. When the lookup fails
            // nothing is exported and nothing is logged.
            if (StringDataSource.Instance.FindAllStringEntries(filter, "ENG_US", Platform.Default, ref filepaths, ref tablenames, ref productionStatus, ref platforms, ref stringKeys))
            {
                // The base name, not the filter, becomes the world name, and its hash names the
                // output table.
                ExportStrings(stringKeys.ToArray(), nameKey, detailsKey, 
                    ref names, ref descriptions, 
                    allLanguages, name, outputDB);
            }

        }

        public static void ExportStrings(string[] stringKeys, string nameKey, string detailsKey,
                                         ref Dictionary<string, string> names, ref Dictionary<string, string> descriptions, 
                                         bool allLanguages, string worldName, uint outputDB)
        {
            // The table is named by the decimal text of the world name's 64-bit hash, so the same
            // world name always writes to the same table.
            try
            {
                // setup the database
                IStringTableWriter writer = new StringTableDatabase(outputDB, Sims3.Utils.HashString64(worldName).ToString());

                // create the exporter
                StringTableExport export = new WorldStringTableExport(allLanguages);

                // Do the export
                bool success = export.Export(stringKeys, writer, nameKey, detailsKey, ref names, ref descriptions, log);

                if (success)
                {
                    Log.gInfo(WorldBuilderCS.Localization.Strings.kCategory_ExportStrings, WorldBuilderCS.Localization.Strings.kMessage_ExportComplete);
                }
                else
                {
                    Log.gError(WorldBuilderCS.Localization.Strings.kCategory_ExportStrings, WorldBuilderCS.Localization.Strings.kMessage_ExportFailed);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with its message and swallowed, so callers cannot tell a
                // failed export from a completed one.
                Log.gError(WorldBuilderCS.Localization.Strings.kCategory_ExportStrings, string.Format("{0}: {1}", WorldBuilderCS.Localization.Strings.kMessage_ExportFailed, ex.Message));
            }
        }
    }
}

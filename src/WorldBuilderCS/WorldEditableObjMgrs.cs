using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using Sims3.SimIFace;
using Sims3.CSHost;

using WorldBuilderCS.Localization;


namespace WorldBuilderCS
{
    /// <summary>
    /// Serializes the editable object manager I.D. and optional editable object file name to and from an XML file.
    /// </summary>
    [XmlRoot("WorldEditableObjMgrs")]
    public class WorldEditableObjMgrs
    {
        #region Fields & Properties

        private Dictionary<ulong, WorldEditableObjMgrEntry> mEditableObjMgrs = new Dictionary<ulong, WorldEditableObjMgrEntry>();

        /// <summary>
        /// Used during de/serialization. The editable object managers.
        /// </summary>
        [XmlElement("EditableObjMgr")]
        public WorldEditableObjMgrEntry[] EditableObjMgrs
        {
            get { return GetEditableObjMgrs(); }
            set { SetEditableObjMgrs(value); }
        }

        /// <summary>
        /// Used during de/serialization. The number of editable object manager instances serialized to this file.
        /// </summary>
        [XmlAttribute("count")]
        public int Count
        {
            get
            {
                return mEditableObjMgrs.Count;
            }
            set
            {
                // Do nothing. This property is just for serialization.
            }
        }

        /// <summary>
        /// Used internally. Indexer to get editable object managers by the editable
        /// object manager I.D.
        /// </summary>
        [XmlIgnore]
        public WorldEditableObjMgrEntry this[ulong key]
        {
            get
            {
                // Throws KeyNotFoundException when no manager has this Id.
                return mEditableObjMgrs[key];
            }
            set
            {
                // Adding an existing Id replaces its entry instead of throwing, so AddEntry is
                // also an update.
                if (mEditableObjMgrs.ContainsKey(key))
                {
                    mEditableObjMgrs[key] = value;
                }
                else
                {
                    mEditableObjMgrs.Add(key, value);
                }
            }
        }

        #endregion

        #region Public methods

        public void AddEntry(ulong id)
        {
            this[id] = new WorldEditableObjMgrEntry(id);
        }

        public void AddEntry(ulong id, string fileName)
        {
            this[id] = new WorldEditableObjMgrEntry(id, fileName);
        }

        public void RemoveEntry(ulong id)
        {
            if (mEditableObjMgrs.ContainsKey(id))
            {
                mEditableObjMgrs.Remove(id);
            }
        }

        public void ClearEntries()
        {
            mEditableObjMgrs.Clear();
        }

        private WorldEditableObjMgrEntry[] GetEditableObjMgrs()
        {
            // Returns a new array each time, in dictionary enumeration order, so replacing its
            // elements never changes the map.
            WorldEditableObjMgrEntry[] mgrs = new WorldEditableObjMgrEntry[mEditableObjMgrs.Values.Count];
            mEditableObjMgrs.Values.CopyTo(mgrs, 0);

            return mgrs;
        }

        private void SetEditableObjMgrs(WorldEditableObjMgrEntry[] entries)
        {
            // Clearing first makes a deserialized array replace the current managers instead of
            // merging with them.
            mEditableObjMgrs.Clear();

            for (int i = 0; i < entries.Length; i++)
            {
                WorldEditableObjMgrEntry entry = entries[i];
                // Entries that share an Id collapse to one, and the last one in the array wins.
                this[entry.Id] = entry;
            }
        }

        /// <summary>
        /// Serializes the editable object manager I.D. list to XML.
        /// </summary>
        /// <param name="fileName">The file path to save to.</param>
        internal static void Save(string fileName, WorldEditableObjMgrs objMgrs)
        {
            // An empty path is rejected the same way as null.
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName", Strings.kError_SaveSettingsFileNameNull);
            }

            XmlSerializer serializer = new XmlSerializer(typeof(WorldEditableObjMgrs));

            // Create the input document and root element.
            TextWriter textWriter = new StreamWriter(fileName);

            try
            {
                // Note that serialization does not preserve any white space formatting, and
                // the document root and element names are exactly as these classes
                // define them (with Xml attribute specifiers).
                serializer.Serialize(textWriter, objMgrs);
            }
            catch (Exception ex)
            {
                // End users see only the message, while others get the full exception text with
                // its stack trace.
                string message = WorldBuilderMainForm.IsUserWorldBuilder ? ex.Message : ex.ToString();

                // Failures are shown here and not rethrown, so the caller cannot tell whether the
                // save succeeded.
                MessageBox.Show(message);
            }
            finally
            {
                // Closing in finally flushes and releases the file even when serialization fails.
                textWriter.Close();
            }
        }

        #endregion
    }
}

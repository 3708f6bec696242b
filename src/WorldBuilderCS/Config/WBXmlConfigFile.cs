/*
 * Reads an XML settings file into string and bool fields and exposes them read-only. Init loads
 * the document and pulls each setting from a direct child element of the root, using GetString and
 * GetBool. ProcessConfigData should run only after a successful Init. It rewrites the six user
 * data paths as absolute paths under the documents folder joined with UserDataRelativePath. The
 * Relative* paths and the other settings keep the text read from the file.
 */
using System;
using System.IO;
using System.Xml;

namespace WorldBuilderCS.Config
{
    /// <summary>
    /// The program's XML config file: one element per setting under the root element, e.g.
    /// &lt;HeightMapsDataPath&gt;HeightMaps&lt;/HeightMapsDataPath&gt;. The user data paths may be relative
    /// to the user data folder (UserDataRelativePath under the user's documents folder); the
    /// Relative*Path values are relative to the program folder, where the starting data ships.
    /// </summary>
    public class WBXmlConfigFile
    {
        /// <summary>
        /// Null until Init succeeds; ProcessConfigData checks it so it does nothing for a config
        /// that never loaded.
        /// </summary>
        private XmlDocument mDocument;

        private string mAssetRoot = string.Empty;
        private string mUserDataRelativePath = string.Empty;
        private bool mbEnableRCSControl;
        private bool mbAllowEditingInGame;
        private string mCurrentSKU = string.Empty;
        /// <summary>
        /// Kept as the raw XML node for callers to read; this class does not parse its children.
        /// </summary>
        private XmlNode mSKUDefinitions;

        /// <summary>
        /// These six hold the trimmed file text after Init, and after ProcessConfigData each
        /// non-empty one holds an absolute path.
        /// </summary>
        private string mSourceTexturesPath = string.Empty;
        private string mUserBrushesPath = string.Empty;
        private string mHeightMapsDataPath = string.Empty;
        private string mWorldFilesDataPath = string.Empty;
        private string mTerrainSculptBrushesPath = string.Empty;
        private string mUserLocalWorkPath = string.Empty;

        /// <summary>
        /// These are never rewritten here, so they keep the text from the file.
        /// </summary>
        private string mRelativeSourceTexturesPath = string.Empty;
        private string mRelativeHeightMapsDataPath = string.Empty;
        private string mRelativeWorldFilesDataPath = string.Empty;
        private string mRelativeTerrainSculptBrushesPath = string.Empty;
        private string mRelativeUserLocalWorkPath = string.Empty;

        public XmlDocument Document { get { return mDocument; } }
        public string AssetRoot { get { return mAssetRoot; } }
        public string UserDataRelativePath { get { return mUserDataRelativePath; } }
        public bool EnableRCSControl { get { return mbEnableRCSControl; } }
        public bool AllowEditingInGame { get { return mbAllowEditingInGame; } }
        public string CurrentSKU { get { return mCurrentSKU; } }
        // The <SKUDefinitions> element (null when the file has none).
        public XmlNode SKUDefintions { get { return mSKUDefinitions; } }

        public string SourceTexturesPath { get { return mSourceTexturesPath; } }
        public string UserBrushesPath { get { return mUserBrushesPath; } }
        public string HeightMapsDataPath { get { return mHeightMapsDataPath; } }
        public string WorldFilesDataPath { get { return mWorldFilesDataPath; } }
        public string TerrainSculptBrushesPath { get { return mTerrainSculptBrushesPath; } }
        public string UserLocalWorkPath { get { return mUserLocalWorkPath; } }

        public string RelativeSourceTexturesPath { get { return mRelativeSourceTexturesPath; } }
        public string RelativeHeightMapsDataPath { get { return mRelativeHeightMapsDataPath; } }
        public string RelativeWorldFilesDataPath { get { return mRelativeWorldFilesDataPath; } }
        public string RelativeTerrainSculptBrushesPath { get { return mRelativeTerrainSculptBrushesPath; } }
        public string RelativeUserLocalWorkPath { get { return mRelativeUserLocalWorkPath; } }

        /// Loads the config file; a name that is not found as given is looked up in the program folder.
        public bool Init(string fileName)
        {
            // Returning false here leaves every field as it was before the call.
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            if (!File.Exists(fileName))
            {
                // Path.Combine returns a rooted name unchanged, so only a relative name gets a
                // second chance. For example, "WorldBuilder.xml" missing from the working
                // directory becomes BaseDirectory\WorldBuilder.xml; a missing absolute path still
                // fails in Load.
                fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
            }

            XmlDocument document = new XmlDocument();
            try
            {
                document.Load(fileName);
            }
            catch (Exception e) when (e is IOException || e is XmlException || e is UnauthorizedAccessException)
            {
                // Only I/O, XML parse and access errors become false; any other exception
                // propagates. mDocument and the settings from any earlier load are left as they
                // were.
                return false;
            }

            // This must be assigned before the GetString and GetBool calls below, because they
            // read mDocument.
            mDocument = document;
            mAssetRoot = GetString("AssetRoot");
            mUserDataRelativePath = GetString("UserDataRelativePath");
            // Parsing ignores case and surrounding space, so "true" or " True " give true, while
            // "1", "yes", an empty element or a missing one give false.
            mbEnableRCSControl = GetBool("EnableRCSControl");
            mbAllowEditingInGame = GetBool("AllowEditingInGame");
            mCurrentSKU = GetString("CurrentSKU");
            // The indexer returns the first direct child element with this name, or null when
            // there is none.
            mSKUDefinitions = document.DocumentElement["SKUDefinitions"];

            mSourceTexturesPath = GetString("SourceTexturesPath");
            mUserBrushesPath = GetString("UserBrushesPath");
            mHeightMapsDataPath = GetString("HeightMapsDataPath");
            mWorldFilesDataPath = GetString("WorldFilesDataPath");
            mTerrainSculptBrushesPath = GetString("TerrainSculptBrushesPath");
            mUserLocalWorkPath = GetString("UserLocalWorkPath");

            mRelativeSourceTexturesPath = GetString("RelativeSourceTexturesPath");
            mRelativeHeightMapsDataPath = GetString("RelativeHeightMapsDataPath");
            mRelativeWorldFilesDataPath = GetString("RelativeWorldFilesDataPath");
            mRelativeTerrainSculptBrushesPath = GetString("RelativeTerrainSculptBrushesPath");
            mRelativeUserLocalWorkPath = GetString("RelativeUserLocalWorkPath");
            return true;
        }

        /// Places the user's local world data: each user data path without a root is made
        /// absolute under the user data folder.
        public static void ProcessConfigData(WBXmlConfigFile config)
        {
            if (config == null || config.mDocument == null)
            {
                return;
            }

            // An empty UserDataRelativePath leaves just the documents folder, and a rooted one
            // replaces that folder entirely.
            string userDataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), config.mUserDataRelativePath);
            config.mSourceTexturesPath = UserPath(userDataDir, config.mSourceTexturesPath);
            config.mUserBrushesPath = UserPath(userDataDir, config.mUserBrushesPath);
            config.mHeightMapsDataPath = UserPath(userDataDir, config.mHeightMapsDataPath);
            config.mWorldFilesDataPath = UserPath(userDataDir, config.mWorldFilesDataPath);
            config.mTerrainSculptBrushesPath = UserPath(userDataDir, config.mTerrainSculptBrushesPath);
            config.mUserLocalWorkPath = UserPath(userDataDir, config.mUserLocalWorkPath);
        }

        private static string UserPath(string userDataDir, string path)
        {
            // Empty stays empty, so a missing setting does not turn into the data folder itself.
            // GetFullPath also resolves ".." segments: with userDataDir D:\Docs\WB, "HeightMaps"
            // gives D:\Docs\WB\HeightMaps and "..\Shared" gives D:\Docs\Shared.
            return string.IsNullOrEmpty(path) ? path : Path.GetFullPath(Path.Combine(userDataDir, path));
        }

        private string GetString(string name)
        {
            // Only direct children of the root are searched, and the first match wins.
            XmlElement element = mDocument.DocumentElement[name];
            // Trimming keeps the newlines and indentation around an element's text out of paths
            // and out of bool parsing; a missing element reads as an empty string.
            return element == null ? string.Empty : element.InnerText.Trim();
        }

        private bool GetBool(string name)
        {
            bool value;
            // The && returns false whenever parsing fails, whatever value TryParse leaves behind.
            return bool.TryParse(GetString(name), out value) && value;
        }
    }
}

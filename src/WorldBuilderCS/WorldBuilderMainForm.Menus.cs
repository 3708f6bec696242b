/*
 * Menu and toolbar handlers for the main editor form. Tool buttons switch the active tool through
 * SetCurrentTool, and the help items open the help address, the credits page or the about box. The
 * export item validates a chosen .world file, builds per-language name and description maps, and
 * passes them to World.ExportWorld. sbIsUserWorldBuilder picks between a plain user flow and an
 * admin flow with extra dialogs for content flags, export mode and string keys. CheckP4Consistency
 * compares the files on disk under a world's data folder with those listed by the revision control
 * service, leaving only the unlisted local ones in the caller's list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Sims3.Metadata;
using Sims3.RevisionControl;
using Sims3.SimIFace;
using Sims3.SimIFace.CustomContent;

using Sims3.CSHost;
using Sims3.CSHost.IO;

using WorldBuilderCS.Forms;
using WorldBuilderCS.Forms.Internal;
using WorldBuilderCS.Localization;
using WorldBuilderCS.WorldHost;
using WorldBuilderCS.Config;
using SharedDotNet;

namespace WorldBuilderCS 
{
	public partial class WorldBuilderMainForm : Form
	{

		private static string kGameExeName = "Game_Win32.exe";

		private static string mWorldFileFilter = 
			Strings.kFileFilter_World + " (.world)|*.world";

		/// <summary>
		/// Starts true and selects the user export flow; when false, the export handler shows the
		/// admin dialogs instead.
		/// </summary>
		private static bool sbIsUserWorldBuilder = true;

		internal static readonly string kLogCategory = "WorldBuilder";

		private static readonly string sAssemblyName = Assembly.GetExecutingAssembly().GetName().Name;

		#region P4 methods

		/// <summary>
		/// On success, localFiles ends up holding only the files found on disk for this world that
		/// the depot listing does not contain. Entries the caller put in the list before the call
		/// are filtered the same way. On failure, errMssg carries the combined error; if the depot
		/// listing was the cause, localFiles already holds the unfiltered disk files.
		/// </summary>
		private bool CheckP4Consistency(string saveFilePath, List<string> localFiles, out string errMssg)
		{
			if (string.IsNullOrEmpty(saveFilePath))
			{
				errMssg = Strings.kError_CheckConsistency + Strings.kError_InvalidFilePath;
				return false;
			}

			if (!mRCS.IsRCSAvailable)
			{
				errMssg = Strings.kError_CheckConsistency + Strings.kError_RCSUnavailable;
				return false;
			}

			if (!mRCS.Connected)
			{
				mRCS.Connect();
			}

			if (!mRCS.IsFileUnderCurrentClientSpec(saveFilePath))
			{
				errMssg = Strings.kError_CheckConsistency + Strings.kFileUnderDiffClientSpecError;
				return false;
			}

			// Runs before the disk scan, so the scan sees the files as this call leaves them.
			SyncWorldFiles(new FileInfo(saveFilePath));
			List<string> depotFiles = new List<string>();
			string physicalPath = mRCS.GetPhysicalPath(saveFilePath);
			string dir = Path.GetDirectoryName(physicalPath);
			string name = Path.GetFileNameWithoutExtension(physicalPath);
			// The data folder sits beside the world file and shares its name, so Worlds\Foo.world
			// gives Worlds\Foo.
			dir = Path.Combine(dir, name);

			//add actual files
			localFiles.Add(physicalPath);
			//add all files from individual world data directory
			DirectoryInfo localDir = new DirectoryInfo(dir);
			// The pattern matches files whose extension starts with "l", searching through every
			// subfolder.
			FileInfo[] localFileInfos = localDir.GetFiles("*.l*", SearchOption.AllDirectories);

			foreach (FileInfo fileInfo in localFileInfos)
			{
				localFiles.Add(fileInfo.FullName);
			}

			string[] worldFiles = mRCS.GetFilesUnder(dir);

			// A null or empty listing fails the check rather than reporting every local file as
			// unlisted.
			if ((worldFiles == null) || (worldFiles.Length == 0))
			{
				errMssg = Strings.kError_CheckConsistency + Strings.kError_NoFilesinDepot;
				return false;
			}
			depotFiles.AddRange(worldFiles);
			// we always include the actual .world file
			depotFiles.Add(physicalPath);

			// List.Contains compares strings exactly, so a path drops out only if the depot
			// listing spells it with the same case and form.
			localFiles.RemoveAll(match => depotFiles.Contains(match));

			errMssg = string.Empty;
			return true;
		}
		#endregion P4 methods

		#region Event handler functions

		private void SnapLotButtonClick(object sender, EventArgs e)
		{
			SetCurrentTool(WorldBuilderTool.eToolID.kToolSnapLot);
		}

		private void ConformEdgesButtonClick(object sender, EventArgs e)
		{
			SetCurrentTool(WorldBuilderTool.eToolID.kToolLotConformEdges);
		}

		#endregion Event handler functions

		#region Helper functions

		/// <summary>
		/// Puts a line break between items and none after the last: {"a","b","c"} gives "a",
		/// newline, "b", newline, "c". A single item is returned unchanged, and null or empty input
		/// returns an empty string.
		/// </summary>
		internal static String GetStringArrayAsString(String[] strings)
		{
			if ((null == strings) || (1 > strings.Length))
			{
				return string.Empty;
			}
			int count = strings.Length - 1;
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < count; i++)
			{
				sb.Append(strings[i]);
				sb.AppendLine();
			}
			sb.Append(strings[count]);
			return sb.ToString();
		}

		#endregion "Helper functions"

		#region Menu Item Event Handlers


		void mRebuildRoutingDataMenuItem_Click(object sender, EventArgs e)
		{
			mWorld.RebuildRoutingData();
		}

		private void mSelectButton_Click(object sender, EventArgs e)
		{
			SetCurrentTool(WorldBuilderTool.eToolID.kToolSelect);
		}

		private void mMoveButton_Click(object sender, EventArgs e)
		{
			SetCurrentTool(WorldBuilderTool.eToolID.kToolMove);
		}

		private void mRotateButton_Click(object sender, EventArgs e)
		{
			SetCurrentTool(WorldBuilderTool.eToolID.kToolRotate);
		}
        #endregion Menu Item Event Handlers

        #region World file menu click events
        /// <summary>
        /// Both checkout handlers hand the work entirely to the world layers control.
        /// </summary>
        private void OnCheckOutAllLayers(object sender, EventArgs e)
        {
            mWorldLayersControl.CheckoutAllLayers(); 
        }

        private void OnCheckOutAllLots(object sender, EventArgs e)
        {
            mWorldLayersControl.CheckoutAllLots();
        }


        private void OnExportWorldClick(object sender, System.EventArgs e)
        {
            // Ignores calls from any sender other than the export menu item.
            if (!mExportWorldMenu.Equals(sender))
            {
                return;
            }
            // Set default ContentCategoryFlags to ForNextRelease
            ContentCategoryFlags ccFlags = ContentCategoryFlags.ForNextRelease;

            // Set default Export Mode to Standard
            EPExportMode exportMode = EPExportMode.Standard;

            // The defaults above stay in force on the user path, where the plain file dialog
            // cannot change them.
            DialogResult exportDlgRes = DialogResult.Cancel;
            string fileName = string.Empty;

            // in user mode show a normal open file dialog
            if (sbIsUserWorldBuilder)
            {
                OpenFileDialog openDlg = new OpenFileDialog();
                openDlg.CheckFileExists = true;
                openDlg.DefaultExt = kWorldFileExtension;
                openDlg.Filter = mWorldFileFilter;
                openDlg.FilterIndex = 1;
                openDlg.Multiselect = false;
                openDlg.AddExtension = true;
                openDlg.InitialDirectory = mConfigData.WorldFilesDataPath;

                exportDlgRes = openDlg.ShowDialog();
                fileName = openDlg.FileName;
            }
            // in admin mode show a special export dialog which allows setting the content category flags and export mode
            else
            {
                // The flags, mode and file name are read even if the dialog was cancelled, but
                // they are used only when it returns OK.
                WorldExportDialog worldExportDialog = new WorldExportDialog();
                exportDlgRes = worldExportDialog.ShowDialog();
                ccFlags = worldExportDialog.CatFlags;
                exportMode = worldExportDialog.EPMode;
                fileName = worldExportDialog.FileName;
            }

            if (DialogResult.OK == exportDlgRes)
            {
                if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
                {
                    MessageBox.Show(this, Strings.kError_ExportWorld, Strings.kErrorCaption);
                }
                else
                {
                    // Outside local test mode, every missing item (name key, description key,
                    // valid thumbnail) is collected into one message, and the export stops before
                    // anything is written.
                    if (!mbLocalTestExportMode)
                    {
                        StringBuilder sb = new StringBuilder();
                        if (string.IsNullOrEmpty(World.GetLocalizedNameKey(fileName)))
                        {
                            sb.AppendLine(Strings.kError_NoName);
                        }

                        if (string.IsNullOrEmpty(World.GetLocalizedDetailsKey(fileName)))
                        {
                            sb.AppendLine(Strings.kError_NoDescription);
                        }

                        if (!World.IsThumbnailValid(fileName))
                        {
                            sb.AppendLine(Strings.kError_NoThumbnail);
                        }

                        if (sb.Length > 0)
                        {
                            MessageBox.Show(this, sb.ToString(), Strings.kError_ExportWorld);
                            return;
                        }
                    } // if (!mbLocalTestExportMode)

                    // The string-table database is opened on both paths, but only the admin branch
                    // passes its DatabaseId on; the using block closes it after the export.
                    using (DatabaseHandle stblDatabase = new DirectoryDBHandle(WorldExport.StringTablesDirectory, FileAccess.ReadWrite))
                    {
                        Dictionary<string, string> displayNames = new Dictionary<string, string>();
                        Dictionary<string, string> descriptions = new Dictionary<string, string>();

                        string worldDisplayNameKey = World.GetLocalizedNameKey(fileName);
                        string worldDescriptionKey = World.GetLocalizedDetailsKey(fileName);

                        // A package id made of two zero halves is rejected before any string or
                        // export work begins.
                        if (World.GetPackageId(fileName).Equals(new PackageId(0UL, 0UL)))
                        {
                            MessageBox.Show(this, Strings.kError_InvalidPackageId, Strings.kErrorCaption);
                        }
                        else
                        {
                            bool bWriteStrings = false;
                            if (sbIsUserWorldBuilder)
                            {
                                CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;
                                string cultureCodeToExport = string.Empty;

                                // for User WB, we "standardize" the strings under one lang code
                                try
                                {
                                    // The UI culture name is converted to a code from the
                                    // library's list. Each dictionary then gets a single entry
                                    // that pairs that code with the raw name or description key.
                                    cultureCodeToExport = SharedDotNet.LanguageCodes.ToHALCode(uiCulture.Name);
                                }
                                // Ex. the server does not have the appropriate language installed - or there is some other problem, we just use EN
                                catch (Exception)
                                {
                                    cultureCodeToExport = SharedDotNet.LanguageCodes.HALCodes[0];
                                }
                                displayNames[cultureCodeToExport] = worldDisplayNameKey;
                                descriptions[cultureCodeToExport] = worldDescriptionKey;
                            }
                            else
                            {
                                string halExportKeyPattern = string.Empty;
                                WorldTextExportDialog worldTextExportDialog = new WorldTextExportDialog();
                                DialogResult dialogRes = worldTextExportDialog.ShowDialog();
                                if (DialogResult.OK == dialogRes)
                                {
                                    // If the text-export dialog is cancelled, the pattern stays
                                    // empty and the strings are still exported.
                                    halExportKeyPattern = worldTextExportDialog.HalExportKeyPattern;
                                }
                                bWriteStrings = true;
                                // ExportStrings fills both dictionaries by ref and is told to
                                // write to the string table, so ExportWorld below receives
                                // whatever per-language entries it produced.
                                WorldExport.ExportStrings(fileName, worldDisplayNameKey, worldDescriptionKey, ref displayNames, ref descriptions, bWriteStrings, stblDatabase.DatabaseId, halExportKeyPattern);
                            }

                            // The packaging tool is expected next to the running executable.
                            string sims3ptExePath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), kSims3ptExeName);
                            // The boolean result decides between the error and the success
                            // message; mbLocalTestExportMode and the user flag are passed through
                            // unchanged.
                            if (!World.ExportWorld(fileName, sims3ptExePath,
                                                   displayNames, descriptions,
                                                   (uint)ccFlags, (uint)exportMode,
                                                   mbLocalTestExportMode,
                                                   sbIsUserWorldBuilder))
                            {
                                MessageBox.Show(this, Strings.kError_ExportWorld, Strings.kErrorCaption);
                            }
                            else
                            {
                                MessageBox.Show(this, Strings.kSuccess_WorldExport, Strings.kSuccess_Caption);
                            }
                        }
                    } // using(DatabaseHandle stblDatabase = new DirectoryDBHandle(WorldExport.StringTablesDirectory, FileAccess.ReadWrite))
                }
            }
        }

        #endregion World file Menu Click events
        #region Help Menu Item Event Handlers

        private void HelpMenuItem_Click(object sender, EventArgs e)
        {
            // Process.Start hands the help address to the shell; any failure is shown in a message
            // box rather than thrown out of the click handler.
            try
            {
                Process.Start(Strings.kHelpUrl);
            }
            catch (System.ComponentModel.Win32Exception win32Exception)
            {
                if (win32Exception.NativeErrorCode == 2) // ERROR_FILE_NOT_FOUND: no program opens the page
                {
                    MessageBox.Show(this, Strings.kError_HelpUrl + "\n" + Strings.kError_NoBrowser);
                }
                else
                {
                    MessageBox.Show(this, Strings.kError_HelpUrl + "\n" + win32Exception.Message);
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(this, Strings.kError_HelpUrl + "\n" + exc.Message);
            }
        }

        private void CreditsMenuItem_Click(object sender, EventArgs e)
        {
            HTMLProvider.ShowLocalPage(HTMLProvider.Context.kCredits);
        }

        private void VersionMenuItem_Click(object sender, EventArgs e)
        {
            AboutForm aboutForm = new AboutForm();
            aboutForm.ShowDialog();
        }


        #endregion Help Menu Item Event Handlers

        #region Form Events
        /// <summary>
        /// Change IME mode on the fly
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInputLanguageChanged(InputLanguageChangedEventArgs e)
        {
            // Korean input switches both editors to full-width Hangul entry, and any other
            // language just turns the IME on. The base call comes last so InputLanguageChanged
            // subscribers still get the event.
            if (e.InputLanguage.Culture.TwoLetterISOLanguageName.StartsWith("ko"))
            {
                mWorldLayersControl.ImeMode = ImeMode.HangulFull;
                mPropertyBrowser.ImeMode = ImeMode.HangulFull;
            }
            else
            {
                mWorldLayersControl.ImeMode = ImeMode.On;
                mPropertyBrowser.ImeMode = ImeMode.On;
            }
            base.OnInputLanguageChanged(e);
        }

        /// <summary>
        /// The members after kNone take the values 1, 2 and 3 in order.
        /// </summary>
        private enum eMouseButton
        {
            kNone = 0,
            kLeft,
            kRight,
            kMiddle
        };

        public delegate bool EnumThreadDelegate(IntPtr hWnd, IntPtr lParam);
        #endregion

        /// <summary>
        /// Read-only pair of an effect's instance name and the name shown to users, fixed at
        /// construction.
        /// </summary>
        private class EffectInfo
        {
            #region Attributes
            private string mInstanceName;
            private string mLocalizedName;

            public string InstanceName
            {
              get {return mInstanceName;}
            }

            public string LocalizedName
            {
              get {return mLocalizedName;}
            }
            #endregion

            #region Methods
            public EffectInfo(string instanceName, string localizedName )
            {
              mInstanceName = instanceName;
              mLocalizedName = localizedName;
            }
            #endregion
        }

        /// <summary>
        /// Read-only pair of a resource key and a tree name, fixed at construction.
        /// </summary>
        private class SpeedTreeInfo
        {
            #region Attributes
            private ResourceKey mKey;
            private string mTreeName;

            public ResourceKey Key
            {
              get {return mKey;}
            }

            public string Name
            {
              get {return mTreeName;}
            }
            #endregion

            #region Methods
            public SpeedTreeInfo(ResourceKey key, string name )
            {
              mKey = key;
              mTreeName = name;
            }
            #endregion
        }
    }
}

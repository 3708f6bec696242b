using System;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.IO;

using Crownwood.DotNetMagic.Menus;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Controls;

using Sims3;
using Sims3.RevisionControl;
using Sims3.CSHost;
using Sims3.DbDataLayer;
using Sims3.Pipeline;
using Sims3.LDAL;

using WorldBuilderCS.Config;
using WorldBuilderCS.Localization;
using WorldBuilderCS.WorldHost;

namespace WorldBuilderCS
{
	public partial class WorldBuilderMainForm :
		Form
	{
		#region Initialization and Uninitialization Methods

		[STAThread]
		static int Main(string[] args)
		{
			Application.EnableVisualStyles();

			AppDomain currentDomain = AppDomain.CurrentDomain;
			SetDefaultAppDomain(currentDomain);

			// 1 = Error, 0 = No Error
			int exitCode = 1;

			Application.ThreadException += OnThreadException;
			// Must run before any window exists, including the splash screen below, or WinForms
			// throws InvalidOperationException.
			Application.SetCompatibleTextRenderingDefault(false);

			string locale = WorldBuilderUtils.GetLocaleFromRegistry();
			string configFile = kConfigFileName;

			for (int i = 0; i < args.Length; ++i)
			{
				string arg = args[i];
				string argDown = arg.ToLower();
				// Flags are matched against the lowercased argument, so the flag constants must be
				// lowercase. The value is cut from the original argument to keep its case. A flag
				// with an empty value is ignored, and a later occurrence overrides an earlier one.
				if (argDown.StartsWith(kConfigCmdFlag) && argDown.Length > kConfigCmdFlag.Length)
				{
					configFile = arg.Substring(kConfigCmdFlag.Length);
				}
				else if (argDown.StartsWith(kLanguageCmdSwitch) && argDown.Length > kLanguageCmdSwitch.Length)
				{
					locale = arg.Substring(kLanguageCmdSwitch.Length);
				}
			}

			// In user mode the user config file always wins, even over a config flag given on the
			// command line.
			if ( sbIsUserWorldBuilder )
			{
				configFile = kUserConfigFileName;

				// Obtain installed game directory
				string installedGameDir = App.GetInstalledGameDir();
				
				if ( string.IsNullOrEmpty( installedGameDir ) )
				{
					MessageBox.Show( Strings.kError_InstalledGameNotFound, Strings.kError_Title, MessageBoxButtons.OK,
						MessageBoxIcon.Hand ); 
					return 1; 
				}
			}

			// "no-NO" is replaced by the neutral "no" culture before CultureInfo is built.
			if(string.IsNullOrEmpty(locale))
			{
				locale = "en-US";
			}
			else if(locale.ToLower() == "no-no")
			{
				locale = "no";
			}

			try
			{
				Thread.CurrentThread.CurrentUICulture = new CultureInfo(locale);
			}
			catch (ArgumentException)
			{
				Thread.CurrentThread.CurrentUICulture = CultureInfo.InstalledUICulture;
			}

			FontManager fontManager = FontManager.Instance;
			if(fontManager == null)
			{
				MessageBox.Show(Strings.kError_FontManagerInstance);
				return 1;
			}
			fontManager.Init();

			SplashScreen splashScreen = new SplashScreen();
			fontManager.SetAmbientFont(splashScreen);
			splashScreen.Show();
			splashScreen.Update();

			// Load the config file so we know where to look for everything else.
			WBXmlConfigFile config = new WBXmlConfigFile();
			// A failed config load only warns. Startup continues with whatever the config object
			// holds.
			if( !config.Init(configFile) )
			{
				MessageBox.Show(Strings.kMainForm_ErrorLoadingConfigFile + " " + configFile, Strings.kMainForm_Error, MessageBoxButtons.OK);
			}

			// Configure the local world data based on the config file.
			// Would make more sense for this to be called by the constructor for 
			// the Config object, but it's too soon to do that as of this writing.
			WBXmlConfigFile.ProcessConfigData(config);

			// Initialize the Sims 3 game root and any additional SKUs in the config
			// file. This is necessary to support workspace enumeration by pulling
			// down workspaces for multiple SKUs and using patch paths in SKUManager
			// to present them to the user as a single merged list.
			// Only init for developer users.
			if( !sbIsUserWorldBuilder )
			{
				try
				{
					SKUManager.Initialize(config.SKUDefintions, config.AssetRoot, config.CurrentSKU);
				}
				catch (System.Exception e)
				{
					MessageBox.Show( string.Format("Cannot initialize SKUManager. {0}", e.Message), "SKUManager Init Fail", MessageBoxButtons.OK,
							MessageBoxIcon.Hand ); 
				}
			}

			bool createdNew;
			// The named mutex is requested with initial ownership. createdNew is false only when
			// another process already holds the name; that case is treated as an existing
			// instance, not an error, and exits with 0.
			Mutex appMutex = new Mutex(true, kApplicationGuid, out createdNew);
			if (!createdNew)
			{
				MessageBox.Show(Strings.kError_GameAlreadyRunning, Strings.kAppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				// Restore the app in case it is minimized 
				Process[] procs = Process.GetProcessesByName(sAssemblyName);
				for (int i = 0; i < procs.Length; i++ )
				{
					if ( procs[i].Id != Process.GetCurrentProcess().Id ) 
					{
						if ( procs[i].MainWindowHandle == IntPtr.Zero )
						{
							// Trouble obtaining window for some reason, probably this version operates in hidden state 
							foreach ( ProcessThread pt in procs[i].Threads )
								EnumThreadWindows( (uint)pt.Id, ShowWindowCallback, IntPtr.Zero );
						}
						else
						{
							ShowWindow( procs[i].MainWindowHandle, (int)WindowStates.SW_RESTORE );
							SetForegroundWindow( procs[i].MainWindowHandle );
						}
						break;
					}
				}
				return 0;
			}

			if (IsPatchingInProgress())
			{
				MessageBox.Show( Strings.kError_Start_PatchingInProgress, Strings.kError_Title,
							MessageBoxButtons.OK, MessageBoxIcon.Hand ); 
				return 1;
			}

			// Disable ads.
			WorldWrap.EnableInGameAds(false);

			// The local world data will provide an accurate path for where to launch this DLL from.
			string dllPath = Application.ExecutablePath;

			using(WorldBuilderMainForm form = new WorldBuilderMainForm(config))
			{
				try
				{
					// In user mode the error was already shown, so the form is shut down quietly
					// with exit code 1. In developer mode the throw lands in the crash handler
					// below.
					if (!form.Init(dllPath))
					{
						if (IsUserWorldBuilder)
						{
							// An error message was already shown in InsertUIArtFramework().
							splashScreen.Close();
							splashScreen.Dispose();
							form.Shutdown(false);
							return 1;
						}
						else throw new Exception(Strings.kMainForm_CouldNotLoadFormAtDllPath + " " + dllPath);
					}

					// mbRunning must be true before ProcessCommandLineArgs runs. That call sets
					// keepRunning to false after a -update resave, which skips Show and the loop
					// and goes straight to Shutdown(true) with exit code 0.
					form.mbRunning = true;

					bool keepRunning = true;
					form.ProcessCommandLineArgs(args, ref keepRunning);
					form.mbRunning = keepRunning;

					if (form.mbRunning)
					{
						splashScreen.Close();
						splashScreen.Dispose();
						form.Show();
					}

					// Manual render loop. DoEvents pumps pending window messages, then one frame
					// is drawn. The loop ends only when mbRunning is cleared elsewhere. Exceptions
					// thrown directly by Draw do not go through OnThreadException; they reach the
					// catch block below.
					while (form.mbRunning)
					{
						Application.DoEvents();
						form.Draw();
					}
					exitCode = 0;
				}
				catch (Exception e)
				{
					try
					{
						// User builds show only the message; developer builds show the full
						// exception text including the stack trace.
						string messageText = IsUserWorldBuilder ? e.Message : e.ToString();

						// Since the app is known to crash during random UI operations with the wbhost dll,
						// give the user a chance to reset the UI system. This must be performed before
						// unloading the host library or it wont work.
						MessageBox.Show(Strings.kWorldBuilder_Crashed + "\n\n" +
							Strings.kExceptionInfo + "\n\n" + messageText, 
							Strings.kWorldBuilderFailureCaption);
						form.Shutdown(false);
					}
					catch {	MessageBox.Show(Strings.kWorldBuilder_ShutdownFailed, Strings.kWorldBuilderFailureCaption); }
					return 1;
				}

				// Normal shutdown path. A failure here turns an otherwise clean run into exit code
				// 1.
				try { form.Shutdown(true); }
				catch	{ 
					MessageBox.Show(Strings.kWorldBuilder_ShutdownFailed, Strings.kWorldBuilderFailureCaption);
					return 1;  // signal error 
				}
			}

			// Keeps the single-instance mutex reachable until the render loop has ended. Without
			// this the GC could collect and finalize it mid-run, releasing the name so a second
			// instance could start.
			GC.KeepAlive(appMutex);
			return exitCode;
		}

 		// Handles exceptions at the Application level which is necessary for including errors the rendering loop.
		private static void OnThreadException(Object sender, ThreadExceptionEventArgs e)
		{
			Exception ex = e.Exception;

			string perforceSource = "perforce";
			string src = ex.Source.ToLower();
			// Revision-control errors are only informational. After the dialog the app resumes and
			// the cursor is reset.
			if (ex is RCSException || src.CompareTo(perforceSource) == 0)
			{
				DialogResult result = MessageBox.Show( ex.GetType() + "\n\n" + ex.Message, 
					Strings.kRCSFailureCaption, 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Information );
				
				// If any exceptions get thrown while the wait cursor is on then we can find ourselves in a state where
				// we don't have access to the form and set the cursor ourselves.
				Instance.Cursor = Cursors.Default;
			}
			else if (ex is ArgumentException || ex is ArgumentNullException || ex is NullReferenceException)
			{
				string exceptionInfo = IsUserWorldBuilder ? Strings.kWorldBuilder_Crashed : ex.GetType() + "\n\n" + ex.Message + "\n\n" + ex.StackTrace;

				DialogResult result = MessageBox.Show( exceptionInfo, Strings.kExceptionCaption, 
					MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error ); 
								
				// Only Abort rethrows and lets the app exit. Retry and Ignore both swallow the
				// exception and continue.
				if (result == DialogResult.Abort)
				{
					// Let the unhandled exception go so the app exits.
					throw ex;
				}
			}
			else
			{
				// Any other exception type is rethrown.
				throw ex;
			}
		}

		/// Indicates if a patching operations is in progress by trying to access a mutex
		private static bool IsPatchingInProgress()
		{
			bool patchingInProgress = false;
			
			try 
			{
				// Is patch in progress
				bool createNew;
				// Owning the patch mutex on creation means no other process has it. It is released
				// before the handle is closed so this thread does not keep it owned. Any
				// exception, such as an access failure, counts as patching in progress, so startup
				// is refused rather than risked.
				using (Mutex accessControl = new Mutex(true, kPatchMutexGUID, out createNew))
				{
					if (createNew && accessControl != null)
					{
						accessControl.ReleaseMutex();
					}

					patchingInProgress = !createNew;
				}
			} 
			catch (Exception)  
			{ 
				patchingInProgress = true;
			}

			return patchingInProgress;
		}

		/// Creates and configures the initial form and dialog state.
		private void InitDockingContent()
		{
			// Initialize the panel that docks here at all.  It's important for it to be the most deeply nested child of the correct z-orders.
			mDockMgr = new DockingManager(this, VisualStyle.IDE2005);
			// Specify the two controls that divide up all available UI space.
			mDockMgr.InsideFill = true;
			// Inside control is filled with the most overlapping Content and its tabbed neighbors inside of 
			// the most visible WindowContent.  The Outside control also has its WindowContainer divided with 
			// the side of the display edge.  
			mDockMgr.InnerControl = mToolsTabPanel;
			mDockMgr.OuterControl = mMainStatusBar;
			
			// Hide the context menu acquired by right clicking on docked windows and places along edges of the screen.
			mDockMgr.ContextMenu += new DockingManager.ContextMenuHandler(this.OnDockMgr_ContextMenuShown);

			Content logContent = null;
			if( !sbIsUserWorldBuilder )
			{
				// Known issue: someone underneath DockMgr is calling GetClientRect on this control, which triggers a null
				// reference exception in .Net Magic's internals.  Haven't figured it out yet, but it has to do with the layout somehow.
				logContent = mDockMgr.Contents.Add(mLogControl, Strings.kLogControlName, null, 0);
				logContent.CloseButton = false;

				// Note: the first argument of the call into DockMgr below is one that we register in the WBMainForm designer.

				// Add the Pending Check Out Files dialog to the bottom of the screen, by default.
				Content checkOutContent = mDockMgr.Contents.Add(mPendingFilesForm.RCSTreeControl, "Pending Check Outs", null, 0);
				checkOutContent.CloseButton = false;
				// The log is added as a tab in the same window as Pending Check Outs. logContent
				// stays null in user mode, which is why later uses are guarded the same way.
				WindowContent checkOutWC = mDockMgr.AddContentWithState(checkOutContent, State.DockBottom);

				// Dock the Log at the bottom of the screen below Pending Check Outs.
				mDockMgr.AddContentToWindowContent(logContent, checkOutWC);
			}

			Content layersContent = mDockMgr.Contents.Add(mWorldLayersControl, Strings.kWorldLayersContentName);
			layersContent.DisplaySize = mWorldLayersControl.Size;
			layersContent.CloseButton = false;
			
			// Hide these controls in the middle so they don't get in the way.
			Content terrainVertexCountContent = null;
			terrainVertexCountContent = mDockMgr.Contents.Add(mTerrainVertexCountForm, Strings.kTerrainVertexCountContentName);
			terrainVertexCountContent.CloseButton = false;
			terrainVertexCountContent.DisplaySize = mTerrainVertexCountForm.Size;
			
			// Set up the Terrain Painting Tool to dock on the right side by default.
			Content terrainPaintingToolContent = mDockMgr.Contents.Add(mTerrainPaintingToolForm, Strings.kTerrainPaintingToolContentName);
			terrainPaintingToolContent.CloseButton = false;
			terrainPaintingToolContent.DisplaySize = mTerrainPaintingToolForm.MinimumSize;
			terrainPaintingToolContent.AutoHideSize = mTerrainPaintingToolForm.MinimumSize;
			terrainPaintingToolContent.FloatingSize = mTerrainPaintingToolForm.MinimumSize;

			// Set up the Road Tool to dock on the right side by default.
			Content roadToolContent = mDockMgr.Contents.Add(mRoadToolForm, Strings.kRoadToolContentName);
			roadToolContent.CloseButton = false;
			roadToolContent.DisplaySize = mRoadToolForm.MinimumSize;
			roadToolContent.AutoHideSize = mRoadToolForm.MinimumSize;
			roadToolContent.FloatingSize = mRoadToolForm.MinimumSize;

			// Set up the Road Grading Tool to dock on the right side by default.
			Content roadGradingToolContent = mDockMgr.Contents.Add(mRoadGradingToolForm, Strings.kRoadGradingToolContentName);
			roadGradingToolContent.CloseButton = false;
			roadGradingToolContent.DisplaySize = mRoadGradingToolForm.MinimumSize;
			roadGradingToolContent.AutoHideSize = mRoadGradingToolForm.MinimumSize;
			roadGradingToolContent.FloatingSize = mRoadGradingToolForm.MinimumSize;

			Content sceneStatisticsContent = null;
			sceneStatisticsContent = mDockMgr.Contents.Add(mSceneStatisticsForm, Strings.kSceneStatisticsContentName);
			sceneStatisticsContent.CloseButton = false;
			sceneStatisticsContent.DisplaySize = mSceneStatisticsForm.Size;

			// Set up the Terrain Auto-Paint Tool to dock on the right side by default.
			Content terrainAutoPaintToolContent = mDockMgr.Contents.Add(mTerrainAutoPaintToolForm, Strings.kTerrainAutoPaintToolContentName);
			terrainAutoPaintToolContent.CloseButton = false;
			terrainAutoPaintToolContent.DisplaySize = mTerrainAutoPaintToolForm.Size;

			// Set up the Time of Day Form to dock on the right side by default.
			Content timeOfDayContent = mDockMgr.Contents.Add(mTimeOfDayForm, Strings.kTimeOfDayContentName);
			timeOfDayContent.DisplaySize = mTimeOfDayForm.Size;

			// Metadata Browser.
			Content searchableMetadataViewContent = mDockMgr.Contents.Add(mSearchableMetadataView, Strings.kMetadataContentName);
			searchableMetadataViewContent.DisplaySize = mSearchableMetadataView.Size;
			searchableMetadataViewContent.CloseButton = false;

			// Property Browser.
			Content propertyBrowserContent = mDockMgr.Contents.Add(mPropertyBrowser, Strings.kPropertyBrowserContentName);
			propertyBrowserContent.DisplaySize = mPropertyBrowser.Size;
			propertyBrowserContent.CloseButton = false;

			// Set up the Snap to Grid Tool to dock on the bottom by default.
			Content terrainGridSettingsContent = mDockMgr.Contents.Add(mTerrainGridSettingsForm, Strings.kSnapToGridContentName);
			terrainGridSettingsContent.DisplaySize = mTerrainGridSettingsForm.Size;
			terrainGridSettingsContent.CloseButton = false;
			
			// Render panel.
			Content renderPanelContent = mDockMgr.Contents.Add(mRenderPanel, Strings.kRenderPanelContentName);
			renderPanelContent.DisplaySize = mRenderPanel.Size;
			renderPanelContent.CloseButton = false;
		
			// Snap To Lot settings form: docks on the bottom by default.
			Content snapLotFormContent = mDockMgr.Contents.Add( mSnapToLotSettingsForm, Strings.kSnapLotFormContentName );
			snapLotFormContent.DisplaySize = mSnapToLotSettingsForm.Size;
			snapLotFormContent.CloseButton = false;
						
			// Docking order decides where each panel sits inside its side, so reordering these
			// calls changes the default layout.
			mDockMgr.AddContentWithState(layersContent, State.DockLeft);
			mDockMgr.AddContentWithState(terrainVertexCountContent, State.DockRight);
			mDockMgr.AddContentWithState(terrainPaintingToolContent, State.DockRight);
			mDockMgr.AddContentWithState(roadGradingToolContent, State.DockRight);
			mDockMgr.AddContentWithState(roadToolContent, State.DockRight);
			mDockMgr.AddContentWithState(sceneStatisticsContent, State.DockRight);
			mDockMgr.AddContentWithState(terrainAutoPaintToolContent, State.DockRight);
			mDockMgr.AddContentWithState(timeOfDayContent, State.DockRight);
			WindowContent leftSide = mDockMgr.AddContentWithState(propertyBrowserContent, State.DockLeft);

			// Set up the Searchable Metadata browser to dock as a tabbed window beneath the Property Browser.  Request to do this has been noted
			// and given to Crownwood support.
			mDockMgr.AddContentToZone(searchableMetadataViewContent, (leftSide as Window).ParentZone, 0);
			mDockMgr.AddContentWithState(terrainGridSettingsContent, State.DockBottom);
			mDockMgr.AddContentWithState(snapLotFormContent, State.DockBottom);
			mDockMgr.AddContentWithState(renderPanelContent, State.DockLeft);

			// Collapse the Log window.
			if( !sbIsUserWorldBuilder )
			{
				mDockMgr.ToggleContentAutoHide(logContent);
			}

			// Hide tools that start out not in use
			mDockMgr.HideContent(terrainPaintingToolContent);
			mDockMgr.HideContent(terrainVertexCountContent);
			mDockMgr.HideContent(terrainGridSettingsContent);
			mDockMgr.HideContent(roadGradingToolContent);
			mDockMgr.HideContent(roadToolContent);
			mDockMgr.HideContent(sceneStatisticsContent);
			mDockMgr.HideContent(terrainAutoPaintToolContent);
			mDockMgr.HideContent(timeOfDayContent);
			mDockMgr.HideContent(snapLotFormContent);
		}

		/// Swallow events generated after performing a right click on a docked window.
		private void OnDockMgr_ContextMenuShown(PopupMenu pm, CancelEventArgs cea)
		{
			// We currently have no use for this context menu.  Cancel out of it.
			cea.Cancel = true;
		}

		/// <summary>
		/// Brings up the Terrain Painting Tools form and displays it
		/// </summary>
		/// <param name="tool">The paint terrain tool that backs the form.</param>
		public void ShowTerrainPaintingForm(PaintTerrainTool tool)
		{
			if (mDockMgr != null)
			{
				// Contents are looked up by their title, so this string must match the one passed
				// to Contents.Add in InitDockingContent. If they differ the lookup returns null
				// and the call silently does nothing.
				Content terrainPaintingToolContent = mDockMgr.Contents[Strings.kTerrainPaintingToolContentName];
				if (terrainPaintingToolContent != null)
				{
					mDockMgr.ShowContent(terrainPaintingToolContent);
					// Tell the form about the tool so it can populate itself
					mTerrainPaintingToolForm.InitUI(tool);
				}
			}
		}

		// <summary>
		// Hides the Terrain Painting Tools form
		// </summary>
		public void HideTerrainPaintingForm() // Public because the Layers control wants it...
		{
			if (mDockMgr != null)
			{
				Content terrainPaintingToolContent = mDockMgr.Contents[Strings.kTerrainPaintingToolContentName];
				if (terrainPaintingToolContent != null)
				{
					mDockMgr.HideContent(terrainPaintingToolContent);
				}
			}
		}
		
		// <summary>
		// Shows or hides the Snap To Lot settings form
		// </summary>
		public void EnableSnapLotSettingsForm( bool bEnable )
		{
			if( mDockMgr != null )
			{
				Content snapLotSettingsContent = mDockMgr.Contents[Strings.kSnapLotFormContentName];
				if (snapLotSettingsContent != null)
				{
					// Show or hide is only called when the requested state differs from the
					// current visibility.
					bool isVisible = snapLotSettingsContent.Visible;
					if( bEnable && !isVisible )
					{
						mDockMgr.ShowContent(snapLotSettingsContent);
					}
					else if( !bEnable && isVisible )
					{
						mDockMgr.HideContent(snapLotSettingsContent);
					}
				}
			}
		}

		/// <summary>
		/// Brings up the Road Grading Tool form and displays it
		/// </summary>
		/// <param name="tool">The road grading tool that backs the form.</param>
		public void ShowRoadGradingToolForm(RoadGradingTool tool)
		{
			if (mDockMgr != null)
			{
				Content roadGradingToolContent = mDockMgr.Contents[Strings.kRoadGradingToolContentName];
				if (roadGradingToolContent != null)
				{					
					mDockMgr.ShowContent(roadGradingToolContent);
					// Tell the form about the tool so it can populate itself
					mRoadGradingToolForm.InitUI(tool);
				}
			}
		}

		/// <summary>
		/// Hides the Road Grading Tool form
		/// </summary>
		public void HideRoadGradingToolForm() // Public because the Layers control wants it...
		{
			if (mDockMgr != null)
			{
				Content roadGradingToolContent = mDockMgr.Contents[Strings.kRoadGradingToolContentName];
				if (roadGradingToolContent != null)
				{
					mDockMgr.HideContent(roadGradingToolContent);
				}
			}
		}

		internal void ShowTerrainAutoPaintToolForm(TerrainAutoPaintTool tool)
		{
			if (mDockMgr != null)
			{
				Content terrainAutoPaintToolContent = mDockMgr.Contents[Strings.kTerrainAutoPaintToolContentName];
				if (terrainAutoPaintToolContent != null)
				{
					mDockMgr.ShowContent(terrainAutoPaintToolContent);
					// Tell the form about the tool so it can populate itself
					mTerrainAutoPaintToolForm.InitUI();
				}
			}
		}

		internal void HideTerrainAutoPaintToolForm()
		{
			if (mDockMgr != null)
			{
				Content terrainAutoPaintToolContent = mDockMgr.Contents[Strings.kTerrainAutoPaintToolContentName];
				if (terrainAutoPaintToolContent != null)
				{
					mDockMgr.HideContent(terrainAutoPaintToolContent);
				}
			}
		}

		private void ShutdownSnapToGridTool()
		{
			// The flag and the grid are turned off before the panel is hidden, even when no world
			// is loaded.
			mbSnapToGridToolActive = false;
			if (mWorld != null)
			{
				mWorld.SetGridActive(false);
			}

			if (mDockMgr != null)
			{
				Content terrainGridSettingsContent = mDockMgr.Contents[Strings.kSnapToGridContentName];
				if (terrainGridSettingsContent != null)
				{
					mDockMgr.HideContent(terrainGridSettingsContent);
				}
			}
		}
		
		private void ShowRoadToolForm()
		{
			if (mDockMgr != null)
			{
				Content roadToolContent = mDockMgr.Contents[Strings.kRoadToolContentName];
				if (roadToolContent != null)
				{
					// The form is refreshed and its default road tool started before the panel
					// becomes visible.
					mRoadToolForm.UpdateForm();
					mRoadToolForm.StartDefaultRoadTool();
					mDockMgr.ShowContent(roadToolContent);
				}
			}
		}

		private void HideRoadToolForm()
		{
			// Tool buttons are unchecked even when the dock manager is absent.
			if( mRoadToolForm != null )
			{
				mRoadToolForm.UncheckToolsButtons();
			}
			
			if (mDockMgr != null)
			{
				Content roadToolContent = mDockMgr.Contents[Strings.kRoadToolContentName];
				if (roadToolContent != null)
				{
					mDockMgr.HideContent(roadToolContent);
				}
			}
		}

		#endregion

		#region Game World Methods

		private void InitializeScene()
		{
			UpdateToggleMenus();
			UpdateMenus();
			ClearUndoStack();
			CameraTuning.Load(mSceneManager.MainCamera.ControlStyle);
			InitMainCamera();		

			mRenderPanel.Invalidate();

			// Let the terrain object know about the world change.
			if(mWorld != null)
			{
				WorldTerrain terrain = mWorld.GetTerrain();
				if(terrain != null)
				{					
					// Developer builds keep only 3 terrain undo steps; user builds use
					// kUserUndoStackSizeLimit.
					terrain.SetUndoStackLimit(sbIsUserWorldBuilder ? kUserUndoStackSizeLimit : 3);
				}
			}
		}

		/// Slows the OS update cycle a bit if we're not a focused app.
		public void ThrottleIfInactive()
		{
			// Save processor churn cycles for other programs.
			if (ActiveForm == null)
			{ 
				// ActiveForm is null when no window of this app has focus. The 10 ms sleep caps an
				// unfocused loop at roughly 100 frames/s.
				Thread.Sleep( 10 ); 
			}
		}

		/// <summary>
		/// The Update function and the render loop are called long before you will see the Form displayed on the desktop.
		/// Initial rendering should be done here instead of in the constructor of the form.
		/// </summary>
		public void Draw()
		{
			ThrottleIfInactive();

			// Removing the render target caused the frame tick value to be incorrectly updated
			// which caused the animations to render recursively fast. This left in a guard to
			// prevent it from happening.  (continuous scene drawing was 2006-11)
			App.BeginProfiling();
			try
			{
				// Times are in seconds. At 60 frames/s, deltaTime is about 0.0167.
				float currentTime = mStopWatch.GetElapsedMilliSecs() / 1000f;

				float deltaTime = currentTime - mTimeAtLastFrame;
				float animationDeltaTime = 0.0f;
				// While game time is paused, deltaTime still advances for the app, but animation
				// and per-frame targets receive 0.
				if(mPauseGameTime.Checked == false)
				{
					animationDeltaTime = deltaTime;
				}

				// Performs very fast maintenance every frame
				App.PauseGameClock(mPauseGameTime.Checked);
				// The frame time is updated even while paused, so unpausing does not produce one
				// large catch-up delta.
				mTimeAtLastFrame = currentTime;

				App.Update(deltaTime, animationDeltaTime);
				Sims3.CSHost.Animation.Manager.UpdateRenderer(animationDeltaTime); 
				
				if (mWorld != null)
				{
					mWorld.Update(deltaTime, animationDeltaTime);
				}

				// Shallow-copy the PerFrameUpdateTarget ArrayList so that the user can modify the actual list during the iteration
				// (otherwise, the iterator would throw an exception)
				ArrayList dup = (ArrayList) mPerFrameUpdateTargets.Clone();
				foreach (IPerFrameUpdateTarget target in dup)
				{
					// Targets receive milliseconds, so 0.0167 s becomes 16.7.
					target.DoPerFrameUpdate(animationDeltaTime * 1000);
				}

				// Goes through the motions to make the engine happy	
				if (GfxDevice.BeginScene())
				{
					mSceneManager.BeginFrame();

					mSceneManager.DrawScene();

					// Custom RCS Objects:
					DrawBoundingBoxForAllLots();
					DrawBoundingBoxForAllEffects();
					DrawBoundingBoxForSelectedObject();
					DrawSceneTooltips();
					
					if (mShowRoutingDataMenuItem.Checked)
					{
						DrawRoutingData();
					}

					if ( mCurrentTool != null )
					{
						mCurrentTool.Draw();
					}

					GfxDevice.RectInt viewport = GfxDevice.GetViewport();

					App.RenderUI(viewport.left, viewport.top, viewport.right, viewport.bottom);

					GfxDevice.EndScene();
				}

				// Present runs even when BeginScene fails.
				GfxDevice.Present();
			}
			finally
			{
				// Profiling is always ended, even if the frame throws, so Begin/End stay paired.
				App.EndProfiling();
			}
		}

		#endregion
		#region Application Methods
		/// Loads the world file named in the passed args, if any, and resaves it 
		/// when an update file is also specified.
		private void ProcessCommandLineArgs(string[] args, ref bool keepRunning)
		{
			string openWorldFile = String.Empty;
			string updateFile = String.Empty;
			for (int i = 0; i < args.Length; i++)
			{
				string arg = args[i];
				// Unlike the flags in Main, these prefixes are case-sensitive. -OpenWorldFile: and
				// -worldFile: are aliases, and the last one given wins.
				if (arg.StartsWith("-OpenWorldFile:"))
				{
					openWorldFile = arg.Substring("-OpenWorldFile:".Length);
				}
				else if (arg.StartsWith("-worldFile:"))
				{
					openWorldFile = arg.Substring("-worldFile:".Length);
				}
				else if (arg.StartsWith("-update:"))
				{
					updateFile = arg.Substring("-update:".Length);
				}
				else if (arg.StartsWith("-pausegametime"))
				{
					mPauseGameTime.Checked = true;
				}
			}

			if (openWorldFile != string.Empty)
			{
				// If it's not an absolute path on disk, then point to a world file shipped with the game.
				char[] dirPathSeps = new char[] {'\\', '/'};
				// A bare file name with no '\\' or '/' is resolved against the world files folder.
				// Anything containing a separator is used as given.
				if (openWorldFile.IndexOfAny(dirPathSeps) == -1)
				{
					// Use the world files path for GameProper SimCity_01.world, for instance.
					string worldsPath = GetWorldFilesPath();
					openWorldFile = Path.Combine(worldsPath, openWorldFile);
				}

				// Clean up the incoming paths before using them.
				openWorldFile = Path.GetFullPath(openWorldFile);

				if (updateFile != string.Empty)
				{
					if (updateFile.IndexOfAny(dirPathSeps) == -1)
					{
						// Use the world files path for GameProper SimCity_01.world, for instance.
						string worldsPath = GetWorldFilesPath();
						updateFile = Path.Combine(worldsPath, updateFile);
					}

					// Update a single file by loading and resaving it. No UI will really appear though.
					LoadWorldFile(openWorldFile);
					if (!mWorld.Save(updateFile, eEndianType.LittleEndian))
					{
						throw new Exception(Strings.kMainForm_UnableToSaveFile + " " + updateFile);
					}
					keepRunning = false;
				}
				else
				{
					try
					{
						// Just open the specified world file.
						LoadWorldFile(openWorldFile);
					}
					catch (Exception exc)
					{
						MessageBox.Show(Strings.kMainForm_UnableToLoadFile + " '" + openWorldFile + "': " + exc.Message,
							Strings.kMainForm_FileLoadError, MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
			}
		}

		public PointF GetDroppingCoordinates()
		{
			// The world's x and z center map to the point's X and Y. A world must be loaded, since
			// mWorld is dereferenced.
			PointF theCenter = new PointF(mWorld.GetCenter().x, mWorld.GetCenter().z);
			return theCenter;
		}
		#endregion Application Methods

		#region Scene and Lot Methods

		/// Returns a handle to the current running game instance.
		public World GetCurrentWorld()
		{
			return mWorld;
		}

		internal void SelectGameObject( RCSGameObject obj )
		{
			mSelectedObject = obj;
			
			//Change bounding box selection color depending on whether it's a lot or an object
			mSelectedObject.BoundingBoxColor = 
				(RCSGameObject.eColor)((mSelectedObject.Manager != null) && (mSelectedObject.Manager is Lot) ? 0xFFFF0000 : 0xFFF0F0F0);

			mPropertyBrowser.SelectedObject = mSelectedObject;
			mPropertyBrowser.ExpandAllGridItems();
		}

		internal RCSGameObject GetCurrentlySelectedObject()
		{
			return mSelectedObject;
		}

		internal void ClearCurrentObjectSelection()
		{
			// Make sure we clear our display of current objects.
			UpdatableStatusInfo = string.Empty;

			// Clear previous objects.
			mPropertyBrowser.SelectedObject = null;
			mSelectedObject = null;
		}

		internal void SelectLot( Lot lotObj )
		{
			// A null lot is ignored and the previous lot selection stays.
			if(lotObj == null)
			{
				return;
			}

			mSelectedLot = lotObj;

			mPropertyBrowser.SelectedObject = mSelectedLot;
			mPropertyBrowser.ExpandAllGridItems();
		}

		internal Lot GetCurrentlySelectedLot()
		{
			return mSelectedLot;
		}

		internal void ClearCurrentLotSelection()
		{
			// Make sure we clear our display of current objects.
			UpdatableStatusInfo = string.Empty;

			// Clear previous objects.
			mPropertyBrowser.SelectedObject = null;
			mSelectedLot = null;
		}

		internal void ClearCurrentSelection()
		{
			ClearCurrentLotSelection();
			ClearCurrentObjectSelection();
			DeselectAllRoadObjects();
		}

		internal bool IsLotSelected()
		{
			return mSelectedLot != null;
		}

		internal bool IsGameObjectSelected()
		{
			return mSelectedObject != null;
		}

		internal bool IsRoadObjectSelected()
		{
			// Treats a null list the same as an empty one.
			return mSelectedRoadObjects != null && mSelectedRoadObjects.Count > 0;
		}

		#endregion Scene and Lot Methods

		#region Public WorldBuilder Methods

		public string GetWorldFilesPath()
		{
			return App.AssetsWorldFilesPath;
		}

		/// Registers an updatable per-frame target with form.
		public void AddPerFrameUpdateTarget(IPerFrameUpdateTarget updateTarget)
		{
			mPerFrameUpdateTargets.Add(updateTarget);
		}

		/// Removes a updatable target from the list
		public void RemovePerFrameUpdateTarget(IPerFrameUpdateTarget updateTarget)
		{
			mPerFrameUpdateTargets.Remove(updateTarget);
		}
		#endregion Public WorldBuilder Methods

		#region Tool Support Methods
		/// Used to default the app to select mode on load and when cancelling various other ops.
		private void ActivateDefaultTool()
		{
			// inform tool button manager that all buttons should e, so setting active tool will
			// be able to set new active button
			ResetToolButtons();

			// Start out in selection mode, after loading.
			mCurrentTool = new SelectTool();
			if ( mCurrentTool != null )
			{
				mCurrentTool.Init();
				StatusInfo = mCurrentTool.GetStatusInfo();
				mSelectButton.Pushed = true;
			}
		}

		/// Clear a tool if one is currently set
		private void RemoveCurrentTool()
		{
			if ( mCurrentTool != null )
			{	
				mCurrentTool.Shutdown();
				ActivateDefaultTool();
			}
		}

		private void ShutdownCurrentTool()
		{
			if ( mCurrentTool != null )
			{
				mCurrentTool.Shutdown();
				mCurrentTool = null;
				StatusInfo = string.Empty;
				UpdatableStatusInfo = string.Empty;
			}
		}

		internal void StartObjectTool(PlaceNewObjectTool.eToolSubType toolSubType)
		{
			SetCurrentTool(WorldBuilderTool.eToolID.kToolObject);
			if (mCurrentTool != null && mCurrentTool is PlaceNewObjectTool)
			{
				PlaceNewObjectTool objTool = mCurrentTool as PlaceNewObjectTool;

				if (toolSubType == PlaceNewObjectTool.eToolSubType.kDataBase)
				{
					Node selectedNode = MetadataView.SelectedNode;
					if (selectedNode != null)
					{
						if (IsUserWorldBuilder)
						{
							// The node's Tag type depends on the mode: ResourceKey in user builds,
							// ItemKey otherwise. Any other Tag type makes the cast throw.
							ResourceKey key = (ResourceKey)selectedNode.Tag;
							objTool.AddNewAssetInstance(key, selectedNode.Text);
						}
						else
						{
							ItemKey key = (ItemKey)selectedNode.Tag;
							List<ItemKey> objPrototypes = new List<ItemKey>();
							if (mDbPrototypes.ContainsKey(key))
							{
								// The stored list is passed to the tool by reference, not copied.
								// When the key has no prototype entry, the key itself is the
								// single prototype.
								objPrototypes = mDbPrototypes[key];
							}
							else
							{
								objPrototypes.Add(key);
							}

							objTool.AddNewDatabaseInstance(objPrototypes);
						}
					}
				}
			}
		}
		//WorldLayersControl Moved functions
		internal bool AddGameObject(AddGameObjectEventArgs e, out RCSGameObject addedGameObject)
		{
            
			// All of these forward to the layers control and report failure, with a null object
			// where one is returned, when it is absent.
			if(mWorldLayersControl != null)
			{
				return mWorldLayersControl.AddGameObject(e, out addedGameObject);
			}
			addedGameObject = null;
			return false;
		}

		internal bool AddClonedObject( RCSGameObject clonedObj, RCSGameObject parentObj )
		{
			if( mWorldLayersControl != null )
			{
				return mWorldLayersControl.AddClonedObject(clonedObj, parentObj);
			}
			return false;
		}

		internal bool DeleteGameObject( RCSGameObject obj )
		{
            if (mWorldLayersControl != null)
            {
                return mWorldLayersControl.DeleteGameObject(obj);
            }
            return false;
		}
        
		internal bool RemoveGameObjectFromManagerAndScene(ulong gameObjectId)
		{
			if(mWorldLayersControl != null)
			{
				return mWorldLayersControl.RemoveGameObjectFromManagerAndScene(gameObjectId);
			}
			return false;
		}
		        
		internal bool AddGameObjectToManagerAndScene(RCSGameObject gameObject)
		{
			if(mWorldLayersControl != null)
			{
				return mWorldLayersControl.AddGameObjectToManagerAndScene(gameObject);
			}
			return false;
		}

		internal bool IsObjectManagerAvailableForLot()
		{
			if(mWorldLayersControl != null)
			{
				return mWorldLayersControl.IsObjectManagerAvailableForLot();
			}
			return false;
		}
        
		//Adds the selected lot representation to the mLotMgr and to the LayerControl.
		internal bool AddLot(Lot newLot)
		{
			if(mWorldLayersControl != null)
			{
                return mWorldLayersControl.AddLot(newLot);  
			}
			return false;
		}

		#endregion Tool Support Methods
	}
}

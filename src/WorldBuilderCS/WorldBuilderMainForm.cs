/*
 * Handles startup, shutdown and revision control for the main editor window. The constructor
 * builds the tool forms and the scene-layer menu, then copies the config into path fields and
 * flags. Init starts the native app and the render canvas, creates the scene manager, and loads
 * either the metadata tree (user build) or the database (internal build). Shutdown tears these
 * down in roughly reverse order. The RCS methods share mRCS, mWorld and mPendingFilesForm, and act
 * only when a world is loaded and mbEnableRCSControl is set; the constructor must run before Init,
 * which reads mConfigData and mUserDataRelativePath.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Security;
using System.Security.Permissions;
using System.ComponentModel;
using System.Windows.Forms;
using Sims3;
using Sims3.Metadata;
using Sims3.SimIFace;
using Sims3.RevisionControl;
using Sims3.CSHost;
using Sims3.CSHost.Renderer;
using Sims3.DbDataLayer;
using Sims3.LDAL;

using ToolUtil;
using ToolUtil.RevisionControl;

using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Controls;

using WorldBuilderCS.Config;

namespace WorldBuilderCS
{
    public partial class WorldBuilderMainForm
    {
        /// <summary>
        /// Started at the end of Init, together with mTimeAtLastFrame being reset to zero, so frame
        /// timing counts from the point the scene exists.
        /// </summary>
        private StopWatch mStopWatch = new StopWatch();
        
        private ArrayList mSelectedRoadObjects = new ArrayList();
        private ArrayList mBrushIDArray = new ArrayList();
        private ArrayList mPerFrameUpdateTargets = new ArrayList();
        private Dictionary<ItemKey, List<ItemKey>> mDbPrototypes = new Dictionary<ItemKey, List<ItemKey>>();
        // Private state vars
        private WorldSettings mWorldSettings = new WorldSettings();
        /// <summary>
        /// Recent-file list kept in isolated storage under kInternalAppName, so it persists per
        /// user across runs.
        /// </summary>
        private IRecentItems mRecentFiles = new IsolatedStorageRecentItems(kInternalAppName);
        /// <summary>
        /// Defaults to true but is overwritten from the config's AllowEditingInGame whenever a
        /// config is supplied.
        /// </summary>
        private bool mbAllowEditInGame = true;
        /// <summary>
        /// Created eagerly; InitRCS recreates it only if it has been set to null.
        /// </summary>
        private PendingFilesForm mPendingFilesForm = new PendingFilesForm();
        /// <summary>
        /// Client spec chosen in OnChangeClientSpec; Shutdown writes it to the P4ClientSpec setting
        /// when RCS control is enabled, even if it is still empty.
        /// </summary>
        private string mUserDefClientSpec = string.Empty;
        private bool mbPromptSaveWorld = true;
        private bool mbPromptSubmitFiles = true;
        private LogControl mLogControl = new LogControl();

        //paths
        private string mAssetRoot = string.Empty;
        /// <summary>
        /// Relative to the user's Personal folder; used both for the internal brush path and as the
        /// data directory passed to App.InitApp.
        /// </summary>
        private string mUserDataRelativePath = string.Empty;
        private string mBrushFilePath = string.Empty;
        private string mTerrainTexturesPath = string.Empty;
        private string mRoadTexturesPath = string.Empty;

        //cloning lots
        private Dictionary<ulong, ulong> mClonedLots = new Dictionary<ulong, ulong>();

        #region Form Initialization

        public WorldBuilderMainForm(WBXmlConfigFile config)
        {
            // Set before anything else so that static code reached during construction can already
            // find this form.
            sInstance = this;
            // Chosen by CreateRCS: the user build gets a NullRCS, so later RCS calls have an
            // object to work on even though control stays disabled.
            mRCS = CreateRCS(kInternalAppName);

            // These three styles together give a double-buffered form that paints only in
            // WM_PAINT, avoiding background-erase flicker.
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
            InitializeComponent();

            mTerrainGridSettingsForm = new TerrainGridSettingsForm(this);
            mTerrainPaintingToolForm = new TerrainBrushForm();
            mRoadGradingToolForm = new RoadGradingToolForm();
            mTerrainAutoPaintToolForm = new TerrainAutoPaintForm();
            mTimeOfDayForm = new TimeOfDay();
            mSnapToLotSettingsForm = new SnapToLotSettingsForm();
            mRoadToolForm = new RoadToolForm();
            mTerrainVertexCountForm = new TerrainVertexCountForm();
            mSceneStatisticsForm = new Forms.SceneStatisticsForm();

            mSearchableMetadataView.FilterLabelName = Localization.Strings.kFilter;

            // Syncs each layer's check mark with the scene manager every time the menu opens,
            // because visibility can change outside this menu.
            mLayersToolStripMenuItem.DropDownOpening += delegate(object sender, EventArgs args)
            {
                SceneManager sceneManager = mSceneManager;
                if (sceneManager != null)
                {
                    ToolStripItemCollection items = mLayersToolStripMenuItem.DropDownItems;
                    foreach (SceneLayer sl in Enum.GetValues(typeof(SceneLayer)))
                    {
                        // Indexes the dropdown by the enum's integer value, which works only while
                        // the items are added below in enum order and the enum values run 0, 1, 2
                        // … with no other items in front of them.
                        ToolStripMenuItem item = (ToolStripMenuItem)items[(int)sl];
                        item.Checked = sceneManager.GetLayerVisibility(sl);
                    }
                }
            };

            foreach(SceneLayer layer in Enum.GetValues(typeof(SceneLayer)))
            {
                ToolStripMenuItem subItem = new ToolStripMenuItem();
                string layerString = Enum.GetName(typeof(SceneLayer), layer);
                // Looks up the display text from the "kSceneLayer_" prefix plus the enum name, for
                // example the key formed for a layer named Terrain is kSceneLayer_Terrain.
                subItem.Text = WorldBuilderUtils.GetLocalizedString("kSceneLayer_", layerString);
                subItem.CheckOnClick = true;
                subItem.Click += delegate(Object sender, EventArgs args)
                {
                    // CheckOnClick has already toggled Checked by the time Click fires, so the new
                    // state is passed straight through.
                    SceneManager.SetLayerVisibility(layer, (sender as ToolStripMenuItem).Checked);
                };
                mLayersToolStripMenuItem.DropDownItems.Add(subItem);
            }

            // Init docking content
            InitDockingContent();

            // Load config data	
            if (config == null)
            {
                // With no config the form still finishes constructing, but every path stays empty
                // and RCS stays disabled.
                System.Windows.Forms.MessageBox.Show(Localization.Strings.kConfigDataLoadError,
                    Localization.Strings.kError_Title,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                mConfigData = config;

                // RCS is never enabled in the user build, whatever the config says.
                mbEnableRCSControl = !sbIsUserWorldBuilder && config.EnableRCSControl;
                mSourceControlMenu.Visible = mbEnableRCSControl;
                toolStripSeparator8.Visible = mSourceControlMenu.Visible;

                // Set the size limit of the undo stack to 10 steps for the user WorldBuilder, 3 for the internal WorldBuilder
                UndoManager.Instance.StackSizeLimit = (sbIsUserWorldBuilder
                    ? kUserUndoStackSizeLimit
                    : 3);

                mbAllowEditInGame = config.AllowEditingInGame;
                mEditInGameMenuItem.Visible = mbAllowEditInGame;
                mEditinGameButton.Enabled = mbAllowEditInGame;

                mAssetRoot = config.AssetRoot;
                mUserDataRelativePath = config.UserDataRelativePath;

                // The user build takes all paths from the config, and terrain and road textures
                // share one source folder; the internal build derives texture folders from the
                // asset root and puts brushes under My Documents.
                if (sbIsUserWorldBuilder)
                {
                    mTerrainTexturesPath = config.SourceTexturesPath;
                    mRoadTexturesPath = config.SourceTexturesPath;
                    mBrushFilePath = config.UserBrushesPath;
                }
                else
                {
                    mTerrainTexturesPath = Path.Combine(mAssetRoot, @"InGame\GlobalTextures\Engine\Terrain");
                    mRoadTexturesPath = Path.Combine(mAssetRoot, @"InGame\GlobalTextures\Roads");
                    mBrushFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), mUserDataRelativePath);
                }

                // Render-panel size updates are locked between ResizeBegin and ResizeEnd, so the
                // canvas is resized once when the drag ends instead of on every step.
                this.ResizeBegin += new System.EventHandler(this.WorldBuilderMainForm_ResizeBegin);
                this.ResizeEnd += new System.EventHandler(this.WorldBuilderMainForm_ResizeEnd);

                if (!sbIsUserWorldBuilder)
                {
                    // Only the internal build looks at the command line; any argument whose
                    // lower-cased text contains kLocalTestExport switches on local test export
                    // mode.
                    string[] cmdLineArgs = Environment.GetCommandLineArgs();

                    foreach(string arg in cmdLineArgs)
                    {
                        if(arg.ToLower().Contains(kLocalTestExport))
                        {
                            mbLocalTestExportMode = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Static because it runs from the constructor before mbEnableRCSControl is known; the user
        /// build always gets the no-op NullRCS.
        /// </summary>
        private static RCS CreateRCS(string program)
        {
            if (WorldBuilderMainForm.IsUserWorldBuilder)
            {
                return new NullRCS(program);
            }
            else
            {
                return new RCS(program);
            }
        }

        /// <summary>
        /// For the user build only: each configured folder that does not exist yet is created and
        /// filled from the matching relative folder beside the executable. Folders that already
        /// exist are left untouched, so user edits are never overwritten.
        /// </summary>
        private void VerifyUserData(WBXmlConfigFile config)
        {
            if (!sbIsUserWorldBuilder)
            {
                return;
            }

            // see if the user has a set of project pack data installed
            if (config == null)
            {
                return;
            }

            string execPath = Path.GetDirectoryName(Application.ExecutablePath);

            string heightMapDataPath = config.HeightMapsDataPath;
            if (!string.IsNullOrEmpty(heightMapDataPath) && !Directory.Exists(heightMapDataPath))
            {
                DirectoryInfo destInfo = Directory.CreateDirectory(heightMapDataPath);
                DirectoryInfo sourceInfo = new DirectoryInfo(Path.Combine(execPath, config.RelativeHeightMapsDataPath));
                CopyFiles(destInfo, sourceInfo);
            }

            string userLocalWorkPath = config.UserLocalWorkPath;
            if (!string.IsNullOrEmpty(userLocalWorkPath) && !Directory.Exists(userLocalWorkPath))
            {
                DirectoryInfo destInfo = Directory.CreateDirectory(userLocalWorkPath);
                DirectoryInfo sourceInfo = new DirectoryInfo(Path.Combine(execPath, config.RelativeUserLocalWorkPath));
                CopyFiles(destInfo, sourceInfo);
            }

            string sourceTexturesPath = config.SourceTexturesPath;
            if (!string.IsNullOrEmpty(sourceTexturesPath) && !Directory.Exists(sourceTexturesPath))
            {
                DirectoryInfo destInfo = Directory.CreateDirectory(sourceTexturesPath);
                DirectoryInfo sourceInfo = new DirectoryInfo(Path.Combine(execPath, config.RelativeSourceTexturesPath));
                CopyFiles(destInfo, sourceInfo);
            }

            string terrainSculptBrushesPath = config.TerrainSculptBrushesPath;
            if (!string.IsNullOrEmpty(terrainSculptBrushesPath) && !Directory.Exists(terrainSculptBrushesPath))
            {
                DirectoryInfo destInfo = Directory.CreateDirectory(terrainSculptBrushesPath);
                DirectoryInfo sourceInfo = new DirectoryInfo(Path.Combine(execPath, config.RelativeTerrainSculptBrushesPath));
                CopyFiles(destInfo, sourceInfo);
            }

            string userBrushesPath = config.UserBrushesPath;
            if (!string.IsNullOrEmpty(userBrushesPath) && !Directory.Exists(userBrushesPath))
            {
                // The user brushes folder is created empty; no source data is copied into it.
                Directory.CreateDirectory(userBrushesPath);
            }

            string worldFilesDataPath = config.WorldFilesDataPath;
            if (!string.IsNullOrEmpty(worldFilesDataPath) && !Directory.Exists(worldFilesDataPath))
            {
                DirectoryInfo destInfo = Directory.CreateDirectory(worldFilesDataPath);
                DirectoryInfo sourceInfo = new DirectoryInfo(Path.Combine(execPath, config.RelativeWorldFilesDataPath));
                CopyFiles(destInfo, sourceInfo);
            }
        }

        /// <summary>
        /// Recursively mirrors sourceDirInfo into destDirInfo, subfolders first and then the files
        /// at this level. Nothing happens unless both directories exist.
        /// </summary>
        private void CopyFiles(DirectoryInfo destDirInfo, DirectoryInfo sourceDirInfo)
        {
            if ((sourceDirInfo != null) && (destDirInfo != null) && sourceDirInfo.Exists && destDirInfo.Exists)
            {
                DirectoryInfo[] innerSourceDirInfos = sourceDirInfo.GetDirectories();
                foreach (DirectoryInfo innerSourceDirInfo in innerSourceDirInfos)
                {
                    DirectoryInfo destInnerDirInfo = new DirectoryInfo(Path.Combine(destDirInfo.FullName, innerSourceDirInfo.Name));
                    if (!destInnerDirInfo.Exists)
                    {
                        destInnerDirInfo = Directory.CreateDirectory(destInnerDirInfo.FullName);
                    }
                    CopyFiles(destInnerDirInfo, innerSourceDirInfo);
                }
                FileInfo[] sourceFileInfos = sourceDirInfo.GetFiles();
                foreach (FileInfo subSourceFileInfo in sourceFileInfos)
                {
                    // FileInfo.CopyTo without an overwrite flag throws if the target file already
                    // exists; callers only pass folders that were just created.
                    subSourceFileInfo.CopyTo(Path.Combine(destDirInfo.FullName, subSourceFileInfo.Name));
                }
            }
        }

        /// <summary>
        /// Returns the game executable path only when the tool's compatibility number equals the
        /// game's. For example, game 5 against tool 4 shows the tool-older message and returns
        /// null. The internal build always gets null.
        /// </summary>
        private string GetCompatibleInstalledGameExe()
        {
            if (!sbIsUserWorldBuilder)
            {
                return null;
            }

            string worldBuilderGameExe = null;

            // Uses the registered install path when the game was installed, otherwise searches
            // from the tool's own executable folder.
            if (App.GameWasInstalled)
            {
                worldBuilderGameExe = App.BaseGameExePathName;
            }
            else
            {
                worldBuilderGameExe = GetGameExePath(new DirectoryInfo(App.ExePath));
            }

            int compatibility = App.GetWorldBuilderCompatibilityVersionFromGame(Path.GetDirectoryName(worldBuilderGameExe));
            int localCompatibility = App.GetWorldBuilderCompatibilityVersion();

            // A local value of -1 means the tool's own compatibility version could not be read;
            // this is checked before comparing the two numbers.
            if (localCompatibility == -1)
            {
                System.Windows.Forms.MessageBox.Show(Localization.Strings.kError_UnableToFindCompatibilityVersion);
                return null;
            }
            else if (compatibility < localCompatibility)
            {
                System.Windows.Forms.MessageBox.Show(Localization.Strings.kError_GameVersionLessThanToolVersion);
                return null;
            }
            else if (compatibility > localCompatibility)
            {
                System.Windows.Forms.MessageBox.Show(Localization.Strings.kError_ToolVersionLessThanGameVersion);
                return null;
            }

            return worldBuilderGameExe;
        }

        private void WorldBuilderMainForm_ResizeEnd(object sender, EventArgs e)
        {
            mRenderPanel.SizeUpdatesLocked = false;
        }

        private void WorldBuilderMainForm_ResizeBegin(object sender, EventArgs e)
        {
            mRenderPanel.SizeUpdatesLocked = true;
        }

        /// <summary>
        /// Closing is always cancelled here; clearing mbRunning is the only signal given, and the
        /// actual teardown is left to whoever polls that flag and calls Shutdown.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            mbRunning = false;
        }

        /// <summary>
        /// Order matters: InitApp must succeed before the canvas, factories and scene manager are
        /// created, and the metadata, database and log setup need SimData, which exists only after
        /// that. Returns false if InitApp fails or the user build finds no compatible game.
        /// </summary>
        public bool Init( string dllPath )
        {
            SharedInitialization.AddGimexSupport();

            try
            {
                string gameDataPath = null;
                if (sbIsUserWorldBuilder)
                {
                    // in the user extension, the user config file is used to copy game files
                    // to the user's machine.  This data must be found before the pipeline can be 
                    // initialized correctly.
                    string gameUserData = App.GetInstalledGameUserDataDir();
                    // If the installed game reports no user-data folder, gameDataPath stays null
                    // and InitApp gets null for it.
                    if (!string.IsNullOrEmpty(gameUserData))
                    {
                        string personalFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                        gameDataPath = Path.Combine(personalFolder, gameUserData);
                    }

                    // Runs before InitApp so that copied height maps, textures and world files are
                    // already in place when the pipeline starts.
                    VerifyUserData(mConfigData);
                }
                if (App.InitApp(kInternalAppName,
                                mUserDataRelativePath,
                                mRenderPanel.ClientRectangle.Width, mRenderPanel.ClientRectangle.Height,
                                IntPtr.Zero, 0,
                                mRenderPanel.Handle, true/*fullscreen*/, null/*configfile*/, gameDataPath))
                // Init app as "Worldbuilder", with the user data directory relative to "My Documents"
                {
                    // Success
                }
                else
                {
                    return false;
                }
            }
            finally
            {
                // In a finally block so the missing-assets warning also appears when InitApp fails
                // or throws, before the false return or the exception leaves the method.
                if (sbIsUserWorldBuilder)
                {
                    string baseGameAssetsPath = App.BaseGameAssetsPath;
                    bool bFoundAssetsPath = false;
                    if (!string.IsNullOrEmpty(baseGameAssetsPath))
                    {
                        bFoundAssetsPath = Directory.Exists(baseGameAssetsPath);
                    }

                    if (!bFoundAssetsPath)
                    {
                        MessageBox.Show(Localization.Strings.kError_BaseGameAssetsNotFound, Localization.Strings.kWorldBuilderFailureCaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    }
                }
            }

            // Everything from here on runs only after a successful InitApp.
            App.StartProcessMessages();

            // Create WorldBuilder instance from a renderpanel that has been initialized to be
            // the rendering surface
            mRenderPanel.AttachToNativeCanvas();

            // init the game object factory
            GameObjectFactory.Init();

            //Init the resource factories
            SharedInitialization.RegisterResourceFactories();

            mSceneManager = new SceneManager();
            mSceneManager.Init();

            CameraTuning.InitializeTuningData();

            InitializeScene();

            mStopWatch.Start();
            mTimeAtLastFrame = 0;

            // Items below need SimData and therefore can't initialize until after
            // InitApp has been called.
            if (sbIsUserWorldBuilder)
            {
                // Checked after the scene is built, because reading the game's compatibility
                // version needs the initialized app.
                if (GetCompatibleInstalledGameExe() == null)
                {
                    return false;
                }

                // Populate metadata view
                InitMetadataTreeViewUI();

                // Populate metadata (Game Objects) treeview node
                List<Node> nodes = new List<Node>();

                // Lists every resource of this type in all groups; each node's Tag keeps the
                // ResourceKey so a selection can be resolved back to the resource.
                List<ResourceKey> keys = new List<ResourceKey>(ResourceMgr.GetKeyList(0, 832458525u, 0));
                foreach(ResourceKey key in keys)
                {
                    string filename = ResourceMgr.GetFilenameForKey(key);
                    string localizedName = ResourceMgr.GetCatalogProductLocalizedName(key);
                    if (string.IsNullOrEmpty(localizedName))
                    {
                        localizedName = filename;
                    }
                    else
                    {
                        // A node shows the localized name followed by the file name, for example
                        // "Chair - (chairA)"; without a localized name it shows only the file
                        // name.
                        localizedName += string.Format(" - ({0})", filename);
                    }
                    nodes.Add(new Node(localizedName) { Tag = key });
                }
                nodes.Sort(CompareNodes);

                Node gameObjectsNode = new Node(Localization.Strings.kMetadataView_GameObjectsNode);
                gameObjectsNode.Nodes.AddRange(nodes.ToArray());
                MetadataView.Nodes.Add(gameObjectsNode);

                // Add an effect node
                Node effectNode = GetEffectNodes();
                MetadataView.Nodes.Add(effectNode);
                // Passing group 0 lists trees from all groups for the user build.
                MetadataView.Nodes.Add(GetSpeedTreeNodes(0));
            }
            else
            {
                // The datastore is a shared singleton, so config loading, initialization and
                // InitMetadataView run only the first time it is not yet initialized.
                mDB = DataStore.Instance;
                if (!mDB.Initialized)
                {
                    // Load config
                    StartupWaitForm.ShowWaitForm("Initializing Database");
                    mDB.LoadConfig(mConfigData.Document);

                    // Initialize datastore
                    mDB.Initialize();
                    StartupWaitForm.CloseForm();
                    InitMetadataView();
                }
            }

            if (!sbIsUserWorldBuilder)
            {
                // Load localization database
                InitLocalizationDB();
            }

            InitTerrainSculptBrushesPath();

            // install logcontrol
            if (!sbIsUserWorldBuilder)
            {
                // Warnings and anything more severe raise NotifyEvent, which brings the log panel
                // forward in OnLogcontrolNotifyEvent.
                mLogControl.NotifyLevel = Sims3.Log.Severity.Warning;
                mLogControl.NotifyEvent += new EventHandler(OnLogcontrolNotifyEvent);
            }

            mTextRenderer = new Sims3.CSHost.Renderer.TextRenderer();

            // These three menu items are hidden unconditionally once Init succeeds.
            mCloudChangeMenuItem.Visible = false;
            mCullMenuItem.Visible = false;
            mCustomBoundingBoxesMenuItem.Visible = false;

            // Success
            return true;
        }

        /// <summary>
        /// Builds the Effects branch: one node per effect name, with localized text from
        /// "kEffectName_" plus the name, sorted by text, and tagged with an EffectInfo for later
        /// placement.
        /// </summary>
        private static Node GetEffectNodes()
        {
            Node effectNode = new Node(Localization.Strings.kMetadataView_EffectsNode);

            List<Node> nodes = new List<Node>();
            ArrayList effectNameList = EffectComponent.GetEffectNameList();
            foreach (string effectName in effectNameList)
            {
                string localizedName = WorldBuilderUtils.GetLocalizedString("kEffectName_", effectName);
                nodes.Add(new Node(localizedName) { Tag = new EffectInfo(effectName, localizedName) });
            }
            nodes.Sort(CompareNodes);

            effectNode.Nodes.AddRange(nodes.ToArray());

            return effectNode;
        }

        /// <summary>
        /// Builds the SpeedTrees branch from resources of one type, filtered by group id; each node
        /// is tagged with a SpeedTreeInfo that holds its key and display name.
        /// </summary>
        private static Node GetSpeedTreeNodes(uint groupIdFilter)
        {
            Node speedTreeNodes = new Node(Localization.Strings.kMetadataView_SpeedTreesNode);
            List<Node> nodes = new List<Node>();
            ResourceKey[] keys = ResourceMgr.GetKeyList(0, 11883242u, groupIdFilter);
            foreach (ResourceKey key in keys)
            {
                // In the internal build, asking for all groups (filter 0) still keeps only keys
                // whose own group is 0.
                if (!IsUserWorldBuilder && groupIdFilter == 0 && key.mGroup != 0)
                {
                    continue;
                }

                string treeFile = ResourceMgr.GetFilenameForKey(key);

                // The user build hides the placeholder tree, matched without regard to case; keys
                // with no file name are skipped in both builds.
                if ((String.Compare(treeFile, "treemissingtree", true) == 0) && IsUserWorldBuilder)
                {
                    continue;
                }
                if (string.IsNullOrEmpty(treeFile))
                {
                    continue;
                }

                treeFile = WorldBuilderUtils.GetLocalizedString("kTreeName_", treeFile);

                nodes.Add(new Node(treeFile) { Tag = new SpeedTreeInfo(key, treeFile) });
            }
            nodes.Sort(CompareNodes);

            speedTreeNodes.Nodes.AddRange(nodes.ToArray());
            return speedTreeNodes;
        }

        /// <summary>
        /// Sorts nodes by their display text using the current culture's ordering.
        /// </summary>
        private static int CompareNodes(Node n1, Node n2)
        {
            return n1.Text.CompareTo(n2.Text);
        }

        private void OnLogcontrolNotifyEvent(object sender, System.EventArgs e)
        {
            if (!sbIsUserWorldBuilder)
            {
                // Looks the log panel up by its localized name; if no panel with that name is
                // registered, nothing is shown.
                Content content = mDockMgr.Contents[Localization.Strings.kLogControlName];
                if (content != null)
                {
                    mDockMgr.ShowContent(content);
                }
            }
        }

        private void InitLocalizationDB()
        {
            try
            {
                // Subscribes before calling Load so the loaded notification is not missed even if
                // Load raises it before returning; any load exception is shown as a message box
                // and Init carries on.
                LocalizationDataCache.LocalizationDataCacheLoaded += new LocalizationDataCache.LocalizationDataCacheLoadedHandler(OnLocalizationDataCacheLoaded);
                LocalizationDataCache.Load();
            }
            catch(Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Passes the configured brush folder to the terrain system; only a null argument is caught
        /// and reported, and any other exception goes up to Init.
        /// </summary>
        private void InitTerrainSculptBrushesPath()
        {
            if (mConfigData == null)
            {
                System.Windows.Forms.MessageBox.Show(Localization.Strings.kConfigDataLoadError);
                return;
            }

            try
            {
                WorldTerrain.SetTerrainSculptBrushesPath(mConfigData.TerrainSculptBrushesPath);
            }
            catch (ArgumentNullException)
            {
                System.Windows.Forms.MessageBox.Show(Localization.Strings.kHeightMapDataError);
            }
        }

        /// <summary>
        /// bPromptSave decides whether the user may save the world first. RCS shutdown, which may
        /// prompt to submit files, runs before the world is unloaded so the open files still belong
        /// to a live world. App.Shutdown comes last, after every object that uses the app has been
        /// disposed.
        /// </summary>
        public void Shutdown(bool bPromptSave)
        {
            // Shutdown in reverse order of init

            // Prompt to save world	
            if (bPromptSave)
            {
                PromptSaveWorld();
            }

            if (mbEnableRCSControl)
            {
                WorldBuilderCS.Properties.Settings.Default.P4ClientSpec = mUserDefClientSpec;
                WorldBuilderCS.Properties.Settings.Default.Save();
            }

            // Shutdown RCS
            ShutdownRCS();

            // World
            ShutdownCurrentlyLoadedWorld(false);

            // Delete Scene
            if (mSceneManager != null)
            {
                // Shutdown is called before Dispose, and the field is then nulled so a second
                // Shutdown call skips this block.
                mSceneManager.Shutdown();
                mSceneManager.Dispose();
                mSceneManager = null;
            }

            if (mTextRenderer != null)
            {
                mTextRenderer.Dispose();
                mTextRenderer = null;
            }

            // Shutdown app and cleanup
            App.PreShutdown();

            GameObjectFactory.Shutdown();
            App.Shutdown();
        }

        #endregion// Form Initialization

        #region RCS


        /// <summary>
        /// Wires the world to revision control. It does nothing without a loaded world or with RCS
        /// disabled, creates the RCS object lazily and connects with the stored client spec and an
        /// empty password. The pending-files form then gets ValidateChangeList as its check before
        /// submit.
        /// </summary>
        private void InitRCS()
        {
            if (mWorld != null)
            {
                if (!mbEnableRCSControl)
                {
                    return;
                }

                if (mRCS == null)
                {
                    // This lazy path names the RCS with the localized app name, whereas the
                    // constructor uses kInternalAppName.
                    mRCS = CreateRCS(Localization.Strings.kAppName);
                }

                if (!mRCS.Connected)
                {
                    mRCS.Connect(mRCS.ServerName, mUserDefClientSpec, mRCS.UserName, "");
                }

                mWorld.RCSControl = mRCS;
                mWorld.InitRCS();
                if (mPendingFilesForm == null)
                {
                    mPendingFilesForm = new PendingFilesForm();
                }

                mPendingFilesForm.Init(mWorld.RCSControl, mWorld.ChangeListDesc, null, new ValidateChangeList(ValidateChangeList));
            }
        }

        /// <summary>
        /// Updates the list of pending files
        /// </summary>
        private void UpdateRCS()
        {
            if (mWorld != null)
            {
                if (!mbEnableRCSControl)
                {
                    return;
                }

                mWorld.UpdateRCS();
            }
        }

        /// <summary>
        /// Asks about submitting open files while still connected, then shuts down the form and the
        /// world's RCS state before disconnecting. Nulling mRCS makes repeated calls harmless.
        /// </summary>
        private void ShutdownRCS()
        {
            if (mRCS != null && mbEnableRCSControl)
            {
                PromptSubmitOpenFiles();

                if (mPendingFilesForm != null)
                {
                    mPendingFilesForm.Shutdown();
                }

                if (mWorld != null)
                {
                    mWorld.ShutdownRCS();
                }

                mRCS.Disconnect();
                mRCS.Dispose();
                mRCS = null;
            }
        }

        /// <summary>
        /// Reverts only when the world is an existing, modified file; a world still marked Add has
        /// nothing on the server to revert to.
        /// </summary>
        public void RevertRCSFiles()
        {
            if (mWorld != null)
            {
                if ((mPendingFilesForm != null) && (mWorld.Status != RCSFileStatusType.Add) && mWorld.IsModified())
                {
                    mPendingFilesForm.RevertAllFiles(mWorld.ChangeListDesc);
                }
            }
        }

        private void OnChangeClientSpec(object sender, System.EventArgs e)
        {
            if (!mbEnableRCSControl)
            {
                return;
            }

            // The client spec cannot be switched while a non-new world has unsaved changes, since
            // its open files are tied to the current client.
            if (mWorld != null && mWorld.Status != RCSFileStatusType.Add && mWorld.IsModified())
            {
                System.Windows.Forms.MessageBox.Show(Localization.Strings.kChangeClientSpecError);
                return;
            }

            // Make a connection first so we can select certain options
            if (!mRCS.Connected)
            {
                mRCS.Connect(mRCS.ServerName, mUserDefClientSpec, mRCS.UserName, "");
            }

            ClientSpecForm clientSpecForm = new ClientSpecForm(mRCS);
            if (clientSpecForm.ShowDialog() == DialogResult.OK)
            {
                mUserDefClientSpec = clientSpecForm.SelectedClient;
                // Reconnects with the chosen server, client and user, then reruns InitRCS and
                // saves the spec right away, so it is kept even if the app does not shut down
                // cleanly.
                mRCS.Connect(clientSpecForm.ServerName, clientSpecForm.SelectedClient,
                    clientSpecForm.UserName, "");

                InitRCS();
                WorldBuilderCS.Properties.Settings.Default.P4ClientSpec = mUserDefClientSpec;
                WorldBuilderCS.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Callback used by the pending-files form before a submit; errMssg is assigned on every
        /// return path. A world submit fails while a non-new world has unsaved changes. Other
        /// submit types succeed only when RCS is enabled and the layers control exists, and all
        /// remaining cases report the world-null error.
        /// </summary>
        private bool ValidateChangeList(ref string changeList, string[] openFiles,
    RCSFileSubmitEventType type, out string errMssg)
        {
            if (mWorld != null)
            {
                // check if the world is dirty
                if (type == RCSFileSubmitEventType.World)
                {
                    if (mbEnableRCSControl)
                    {
                        if (mWorld.Status != RCSFileStatusType.Add && mWorld.IsModified())
                        {
                            errMssg = Localization.Strings.kError_ValidationFailWorldModified;
                            return false;
                        }
                    }

                    errMssg = Localization.Strings.kValidationSuccess;

                    // We need to append the change list to the
                    // list of changes made since this form as the sim package may 
                    // have been generated.
                    StringBuilder builder = new StringBuilder(changeList);
                    // For example, the change list "Fix road" becomes "Fix road", a newline, then
                    // kRCSSubmitString.
                    builder.AppendLine();
                    builder.Append(Localization.Strings.kRCSSubmitString);
                    changeList = builder.ToString();
                    return true;
                }
                else
                {
                    if (mbEnableRCSControl)
                    {
                        if (mWorldLayersControl != null)
                        {
                            // Every non-world submit type first reverts the world-layer changes
                            // tracked by the layers control, then reports success.
                            mWorldLayersControl.OnRevertChangeList();

                            errMssg = Localization.Strings.kValidationSuccess;
                            return true;
                        }
                    }
                }
            }

            errMssg = Localization.Strings.kError_ValidationFailWorldNull;
            return false;
        }

        #endregion

        /// <summary>
        /// Window-enumeration callback: reads each window's title and, when it matches this form's
        /// resource title ignoring case, restores that window and brings it to the front. It
        /// returns true for every window, so an enumerating caller keeps going past a match.
        /// </summary>
        private static bool ShowWindowCallback(IntPtr hWnd, IntPtr lParam)
        {
            int textLength = WorldBuilderMainForm.GetWindowTextLength(hWnd);
            // The capacity is one more than the text length to leave room for the terminating null
            // that GetWindowText writes.
            StringBuilder sb = new StringBuilder(textLength + 1);
            WorldBuilderMainForm.GetWindowText(hWnd, sb, sb.Capacity);

            ComponentResourceManager resources = new ComponentResourceManager(typeof(WorldBuilderMainForm));
            // Compares against the title stored in the form's resources, not against a live form's
            // Text, so no instance is needed.
            string windowTitle = resources.GetString("$this.Text");
            if (string.Compare(sb.ToString(),windowTitle, true) == 0)
            {
                WorldBuilderMainForm.ShowWindow(hWnd, (int)WindowStates.SW_RESTORE);
                WorldBuilderMainForm.SetForegroundWindow(hWnd);
            }

            return true;
        }
    }


}

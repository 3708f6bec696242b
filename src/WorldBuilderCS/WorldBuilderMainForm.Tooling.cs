/*
 * Connects the main form's buttons, menus and metadata tree to editor actions. It builds the
 * browser tree from the database, places the chosen asset with the object placement tool, shows
 * and hides docked tool panels, and handles revision-control connection, world import and
 * consistency checks. Edit in Game saves the world, launches the game with the world and camera on
 * its command line, keeps the UI disabled while the game runs, and reloads the world when the game
 * process exits. Most handlers share the form state mWorld, mRCS, mbEnableRCSControl and
 * mDbPrototypes, and do nothing when that state or a control is absent.
 */
#region Using Directives

using System;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections.Generic;

using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Controls;

using Sims3;
using Sims3.CSHost;
using Sims3.SimIFace;
using Sims3.Metadata;
using Sims3.DbDataLayer;
using Sims3.LDAL;
using Sims3.RevisionControl;
using Sims3.Pipeline;
using ToolUtil.RevisionControl;
using WorldBuilderCS.Controls;
using WorldBuilderCS.Properties;
using WorldBuilderCS.Localization;
using WorldBuilderCS.Config;
using WorldBuilderCS.Forms;

#endregion

namespace WorldBuilderCS
{
    public partial class WorldBuilderMainForm : System.Windows.Forms.Form
    {
        #region Metadata View

        /// <summary>
        /// Rebuilds the metadata browser from the database's SKU item tree. First it trims the
        /// tree, then it copies up to four levels of each SKU into tree nodes, with each node's Tag
        /// set to its database item. It then appends a SpeedTree group under each SKU root and a
        /// single Effects group at the top level. Nothing is rebuilt when the database is not
        /// initialized.
        /// </summary>
        private void InitMetadataView()
        {
            // The tree UI is set up even when the database is unavailable, so the view still
            // exists and is simply left unpopulated.
            InitMetadataTreeViewUI();

            if( mDB.Initialized )
            {
                // The prototype map is cleared together with the nodes so that no keys from an
                // earlier load stay matchable in the AfterSelect and DoubleClick handlers.
                mDbPrototypes.Clear();
                MetadataView.Nodes.Clear();
                Sims3.DbDataLayer.Sims3WebService.DBItemInfo[] sku_nodes = mDB.GetSKUBasedDatabaseItemTree();

                // hack for now - needs to be converted into movement support from the DB Toolkit

				////////////////////////////////////////////////////////////////
				const string fixup = "GameObject";
				// Each SKU root keeps only its first child named GameObject, and roots without one
				// are left untouched. Inside GameObject, if both Spawners and Environment exist,
				// only those two are kept, in that order. For example, children [Build,
				// GameObject, Audio] become [GameObject], and GameObject's children [Spawners,
				// Misc, Environment] become [Spawners, Environment].
				foreach (Sims3.DbDataLayer.Sims3WebService.DBItemInfo skr in sku_nodes)
				{
					Sims3.DbDataLayer.Sims3WebService.DBItemInfo target = null;
					// The break takes the first matching child, so a later duplicate named
					// GameObject is dropped by the reassignment below.
					foreach (Sims3.DbDataLayer.Sims3WebService.DBItemInfo cn in skr.childrenItems)
						if( cn.thisItem.Name == fixup) { target = cn; break; }

                    if (target != null)
                    {
                        skr.childrenItems = new Sims3.DbDataLayer.Sims3WebService.DBItemInfo[] { target };
                    }

                    if (target == null)
                        continue;

					Sims3.DbDataLayer.Sims3WebService.DBItemInfo Spawners = null;
					Sims3.DbDataLayer.Sims3WebService.DBItemInfo Environment = null;
					// There is no break here, so if a name appears twice the last match wins.
					foreach (Sims3.DbDataLayer.Sims3WebService.DBItemInfo cn in target.childrenItems)
					{
                        if (cn.thisItem.Name == "Spawners") { Spawners = cn; }
						if (cn.thisItem.Name == "Environment") { Environment = cn; }
					}

                    // If only one of the two groups exists, the GameObject children are left as
                    // they were, not trimmed to the one found.
                    if (Spawners != null && Environment != null)
                    {
                        target.childrenItems = new Sims3.DbDataLayer.Sims3WebService.DBItemInfo[2] { Spawners, Environment };
                    }
				}
				////////////////////////////////////////////////////////////////

                foreach (Sims3.DbDataLayer.Sims3WebService.DBItemInfo sku_n in sku_nodes)
                {
                    // Only four levels are copied: the SKU root, its children, grandchildren and
                    // great-grandchildren. Any deeper database items never appear in the view.
                    Node lNode = new Node(sku_n.thisItem.Name);

                    lNode.Tag = sku_n.thisItem;
                    MetadataView.Nodes.Add(lNode);

                    foreach (Sims3.DbDataLayer.Sims3WebService.DBItemInfo lSecondNode in sku_n.childrenItems)
                    {
                        Node l2ndNode = new Node(lSecondNode.thisItem.Name);
                        l2ndNode.Tag = lSecondNode.thisItem;
                        lNode.Nodes.Add(l2ndNode);

                        foreach (Sims3.DbDataLayer.Sims3WebService.DBItemInfo lThirdNode in lSecondNode.childrenItems)
                        {
                            Node l3rdNode = new Node(lThirdNode.thisItem.Name);
                            l3rdNode.Tag = lThirdNode.thisItem;
                            l2ndNode.Nodes.Add(l3rdNode);

                            foreach (Sims3.DbDataLayer.Sims3WebService.DBItemInfo l4thNode in lThirdNode.childrenItems)
                            {
                                Node l4rdNode = new Node(l4thNode.thisItem.Name);
                                l4rdNode.Tag = l4thNode.thisItem;
                                l3rdNode.Nodes.Add(l4rdNode);
                            }
                        }
                    }

                    //SpeedTree
                    //////////////////////////////////////////////////////
                    uint groupId = (uint)sku_n.thisItem.GroupId;
                    // The SpeedTree subtree is added after the database children, so it is the
                    // last child of every SKU root, looked up by that SKU's group id.
                    lNode.Nodes.Add(GetSpeedTreeNodes(groupId));
                }
                         
                //Effects
                //////////////////////////////////////////////////////
                MetadataView.Nodes.Add(GetEffectNodes());

            }
        }

        /// <summary>
        /// Shows the selected node's key in the property browser when the key is a prototype key in
        /// mDbPrototypes or one of that prototype's component keys. A match on a prototype key
        /// stops the whole search. A match on a component only ends the inner loop, so later
        /// prototypes are still scanned and a later match would replace the selection. With an
        /// empty map, nothing is selected.
        /// </summary>
        void mMetaDataView_AfterSelect(TreeControl tc, NodeEventArgs e)
        {
            //see if this node contains a ItemKey value and if so, load that value into our property browser
            foreach (KeyValuePair<ItemKey, List<ItemKey>> proto in mDbPrototypes)
            {
                ItemKey key = proto.Key;
                // The cast happens inside the loop, so it only runs when mDbPrototypes has at
                // least one entry.
                ItemKey value = (ItemKey)e.Node.Tag;
                if (value == key)
                {
                    mPropertyBrowser.SelectedObject = key;
                    break;
                }

                List<ItemKey> vals = proto.Value;
                foreach (ItemKey val in vals)
                {
                    ItemKey value2 = (ItemKey)e.Node.Tag;
                    if (value2 == val)
                    {
                        mPropertyBrowser.SelectedObject = val;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Places the double-clicked asset into the world. The node's Tag decides the path:
        /// SpeedTreeInfo, EffectInfo or a database/resource key. Each path first switches to the
        /// object tool and then checks that the current tool really is a PlaceNewObjectTool before
        /// handing it the asset.
        /// </summary>
        void mMetaDataView_DoubleClick(object sender, EventArgs e)
        {
            Node selectedNode = MetadataView.SelectedNode;
            if( selectedNode != null )
            {
                //see if this node contains a ItemKey value and if so, place that value into our world
                object tag = selectedNode.Tag;
                // SpeedTree and effect tags are checked first because those nodes come from
                // GetSpeedTreeNodes and GetEffectNodes rather than from the database tree.
                if( tag is SpeedTreeInfo )
                {
                    SpeedTreeInfo sti = tag as SpeedTreeInfo;
                    SetCurrentTool(WorldBuilderTool.eToolID.kToolObject);
                    if( mCurrentTool != null && mCurrentTool is PlaceNewObjectTool )
                    {
                        (mCurrentTool as PlaceNewObjectTool).AddSpeedTreeObject(sti.Key, sti.Name);
                    }
                }
                else if( tag is EffectInfo )
                {
                    EffectInfo ei = tag as EffectInfo;
                    SetCurrentTool(WorldBuilderTool.eToolID.kToolObject);
                    if( mCurrentTool != null && mCurrentTool is PlaceNewObjectTool )
                    {
                        (mCurrentTool as PlaceNewObjectTool).AddEffectObject(ei.InstanceName, ei.LocalizedName);
                    }
                }
                else if ((tag is ResourceKey ) || (tag is ItemKey))
                {
                    //Special behavior for user WorldBuilder version
                    if (IsUserWorldBuilder)
                    {
                        // In the user edition the tag is placed as a resource asset, with the
                        // node's display text as its name.
                        ResourceKey resKey = (ResourceKey)(selectedNode.Tag);
                        SetCurrentTool(WorldBuilderTool.eToolID.kToolObject);
                        if ((mCurrentTool != null) && (mCurrentTool is PlaceNewObjectTool))
                        {
                            (mCurrentTool as PlaceNewObjectTool).AddNewAssetInstance(resKey, selectedNode.Text);
                        }
                    }
                    else
                    {
                        ItemKey itemKey = (ItemKey)(selectedNode.Tag);
                        // Any non-model key, such as a folder item, returns before the tool is
                        // switched, so the current tool stays active.
                        if (itemKey.KeyType != ItemType.Model)
                        {
                            return;  //object browser only supports placing models
                        }

                        // determine if we are attempting to place a complex object made up of several models
                        List<ItemKey> keys = new List<ItemKey>();
                        if (mDbPrototypes.ContainsKey(itemKey))
                        {
                            // This is the same list instance that is stored in mDbPrototypes. A
                            // composite prototype places all of its component models together as
                            // one instance.
                            keys = mDbPrototypes[itemKey];
                        }
                        else
                        {
                            keys.Add(itemKey);  //assuming a simple, single mesh prototype
                        }

                        SetCurrentTool(WorldBuilderTool.eToolID.kToolObject);
                        if ((mCurrentTool != null) && (mCurrentTool is PlaceNewObjectTool))
                        {
                            (mCurrentTool as PlaceNewObjectTool).AddNewDatabaseInstance(keys);
                        }
                    }
                }
            }
        }



        #endregion

        #region Special Camera Settings as Submenu in the toolbar

        /// <summary>
        /// Opens the camera settings dialog, seeded with the main camera's FOV and clip planes, the
        /// terrain LOD factor and the two rotation-inversion flags. On OK it applies the values and
        /// saves the flags to the Config registry section. Cancel changes nothing, and nothing
        /// happens without a scene manager.
        /// </summary>
        private void cameraSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            WorldTerrain terrain = null;
            if (mWorld != null)
            {
                terrain = mWorld.GetTerrain();
            }
            if (mSceneManager != null)
            {
                // The flags are stored as integers, and only the value 1 counts as inverted, so a
                // missing entry (default 0) or any other number means not inverted.
                int invertHoriz = ConfigRegistry.GetValueAsInt32("Config", "InvertHorizontalRotation", 0);
                int invertVert = ConfigRegistry.GetValueAsInt32("Config", "InvertVerticalRotation", 0); 
                // With no world or no terrain, the dialog shows an LOD factor of 1, and the value
                // the user enters is discarded.
                CameraSettings form = new CameraSettings(mSceneManager.MainCamera.FOV, mSceneManager.MainCamera.NearClip,
                                                        mSceneManager.MainCamera.FarClip,
                                                        ((terrain != null) ? mWorld.GetTerrain().LODDistanceFactor : 1), 
                                                        (invertHoriz == 1), (invertVert == 1));
                DialogResult res = form.ShowDialog(this);
                if (res == DialogResult.OK)
                {
                    mSceneManager.MainCamera.FOV = form.FOV;
                    mSceneManager.MainCamera.NearClip = form.Near;
                    mSceneManager.MainCamera.FarClip = form.Far;
                    if (terrain != null)
                    {
                        mWorld.GetTerrain().LODDistanceFactor = form.LODFactor;
                    }                                           
                    ConfigRegistry.SetValueAsInt32("Config", "InvertHorizontalRotation", (form.InvertHorizontal) ? 1 : 0);
                    ConfigRegistry.SetValueAsInt32("Config", "InvertVerticalRotation", (form.InvertVertical) ? 1 : 0);
                    // Saving after both sets makes the inversion choices persist beyond this
                    // session.
                    ConfigRegistry.Save("Config");
                }
            }
        }

        #endregion

        #region Tooling Support
        /// <summary>
        /// Switches to the terrain painting tool and clears the panel's include-steepness option
        /// each time the tool is chosen this way.
        /// </summary>
        private void mTerrainPaintingButton_Click(object sender, EventArgs e)
        {
            SetCurrentTool(WorldBuilderTool.eToolID.kToolPaintTerrain);
            TerrainPaintingToolForm.CheckIncludeSteepnessCheckBox(false);
        }

        private void mRoadToolsButton_Click(object sender, EventArgs e)
        {
            ShowRoadToolForm();
        }

        /// <summary>
        /// Toggle handler for the docked vertex count panel: a pushed button shows the panel and
        /// fills it from the current terrain, and a released button hides it. It does nothing
        /// without terrain, without a docked content registered under that name, or when the sender
        /// is not a toggle button.
        /// </summary>
        private void mVertexCountToolButton_Click(object sender, EventArgs e)
        {
            WorldTerrain world_terrain = mWorld.GetTerrain();
            Content dockContent_terrainVertexCountContent = mDockMgr.Contents[Strings.kTerrainVertexCountContentName];
            if( world_terrain != null 
                && dockContent_terrainVertexCountContent != null 
                && sender is CAWToggleButtonControl )
            {
                CAWToggleButtonControl ToolButton = (CAWToggleButtonControl)sender;
                if( ToolButton.Pushed == true )
                {
                    mDockMgr.ShowContent(dockContent_terrainVertexCountContent);
                    // InitUI runs after ShowContent, so the panel is refreshed against the current
                    // terrain on every show, not only the first.
                    mTerrainVertexCountForm.InitUI(world_terrain);
                }
                else
                    mDockMgr.HideContent(dockContent_terrainVertexCountContent);
            }
        }

        /// <summary>
        /// Same show/hide toggle pattern as the vertex count panel, but bound to the scene manager.
        /// It needs no loaded world, only the registered docked content.
        /// </summary>
        private void mSceneStatisticsToolButton_Click(object sender, EventArgs e)
        {
            Content dockContent_sceneStatisticsContent = mDockMgr.Contents[Strings.kSceneStatisticsContentName];
            if( dockContent_sceneStatisticsContent == null )
                return;

            if( sender is CAWToggleButtonControl )
            {
                CAWToggleButtonControl ToolButton = (CAWToggleButtonControl)sender;
                if( ToolButton.Pushed == true )
                {
                    mDockMgr.ShowContent(dockContent_sceneStatisticsContent);
                    mSceneStatisticsForm.InitUI(mSceneManager);
                }
                else
                    mDockMgr.HideContent(dockContent_sceneStatisticsContent);
            }
        }

        #endregion

        #region Tooling - Snap To Grid

        /// <summary>
        /// Pushing the button shows the snap-to-grid panel and marks it checked. Releasing it hands
        /// teardown to ShutdownSnapToGridTool rather than just hiding the panel. It is ignored
        /// while no world is loaded.
        /// </summary>
        private void mSnapToGridModeButton_Click(object sender, EventArgs e)
        {
            if (mWorld == null)
                return;

            if (sender is CAWToggleButtonControl )
            {
                CAWToggleButtonControl ToolButton = (CAWToggleButtonControl)sender;
                if (ToolButton.Pushed == true)
                {
                    Content dockContent_snapToGridContent = mDockMgr.Contents[Strings.kSnapToGridContentName];
                    if (dockContent_snapToGridContent != null)
                    {
                        mDockMgr.ShowContent(dockContent_snapToGridContent);
                        // The check status is set only when the docked content exists, so a
                        // missing panel leaves the button pushed with nothing shown.
                        mTerrainGridSettingsForm.SetCheckStatus(true);
                    }
                }
                else
                {
                    ShutdownSnapToGridTool();
                }
            }
        }
        #endregion

        #region Tooling - Auto-Cluster/Uncluster

        /// <summary>
        /// Forwards to the world layers control and is ignored until that control has been created.
        /// </summary>
        private void mClusterTreesButtonCommand_Click(object sender, EventArgs e)
        {
            if (mWorldLayersControl != null)
            {
                mWorldLayersControl.AutoClusterTrees(true);
            }
        }

        private void mUnclusterTreesButton_Click(object sender, EventArgs e)
        {
            if (mWorldLayersControl != null)
            {
                mWorldLayersControl.UnclusterTrees();
            }
        }

        #endregion

        #region P4 Source Control Events

        /// <summary>
        /// Runs when the form is first shown and prepares revision control. It creates the RCS
        /// client if needed, clears the enable flag when the server is unreachable, and connects
        /// either with the client spec saved in user settings or with default connection values.
        /// </summary>
        private void WorldBuilderMainForm_Shown(object sender, EventArgs e)
        {
            if (mRCS == null)
            {
                mRCS = CreateRCS(WorldBuilderMainForm.kInternalAppName);
            }
            // The AND can only turn the flag off. A flag that is already disabled stays disabled
            // even when the server is reachable.
            mbEnableRCSControl &= mRCS.IsRCSAvailable;  //only enable when the server is available
            mSourceControlMenu.Visible = mbEnableRCSControl;

            // Now that we are able to disable the RCS connection, be sure to account for that before connecting
            if (mbEnableRCSControl)
            {
                // Reload rereads the persisted user settings before the saved client spec is read.
                Settings.Default.Reload();
                String savedClientSpec = Settings.Default.P4ClientSpec;
                if (!String.IsNullOrEmpty(savedClientSpec))
                {
                    mUserDefClientSpec = savedClientSpec;
                    // The saved spec is kept in mUserDefClientSpec so later reconnects, such as
                    // the one in OnImportWorld, use the same workspace. Server and user names come
                    // from the RCS object's defaults.
                    mRCS.Connect(mRCS.ServerName, mUserDefClientSpec, mRCS.UserName, "");
                }
                else
                    mRCS.Connect();
            }
        }

        #endregion

        #region World Layer Lookups

        /// <summary>
        /// The lookups below delegate to the world layers control and return null until that
        /// control exists, so callers must handle null both for an unknown id and for an
        /// uninitialised control.
        /// </summary>
        internal WorldHost.RCSGameObject GetGameObjectGivenId(ulong objectId)
        {
            if (mWorldLayersControl != null)
            {
                return mWorldLayersControl.GetGameObjectNodeGivenId(objectId);
            }
            return null;
        }

        internal Lot GetLotNodeGivenId(ulong lotId)
        {
            if (mWorldLayersControl != null)
            {
                return mWorldLayersControl.GetLotNodeGivenId(lotId);
            }
            return null;
        }

        internal string GetLotNodeNameGivenId(ulong lotId)
        {
            if (mWorldLayersControl != null)
            {
                return mWorldLayersControl.GetLotNodeNameGivenId(lotId);
            }
            return null;
        }

        #endregion

        #region Tooling > Road Grading

        private void mGradingRoadToolButton_Click(object sender, EventArgs e)
        {
            SetCurrentTool(WorldBuilderTool.eToolID.kToolRoadGrading);
        }

        #endregion

        #region Edit in Game

        /// <summary>
        /// Hands the current world to the game. It confirms with the user, saves the world and, in
        /// the internal edition, its editable object managers, then finds the game executable and
        /// unloads the world. It starts the game with the world path and camera on the command line
        /// and disables the UI. The method returns without waiting, and the Exited handler later
        /// reloads the world and re-enables the UI.
        /// </summary>
        private void OnEditInGame(object sender, EventArgs e)
        {
            if( mbAllowEditInGame && mWorld != null )
            {
                // Ask the user to save their stuff.
                if (MessageBox.Show(Strings.kWarnEditInGameStarting, Strings.kEditInGameCaption, MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                    return;
                // The internal edition warns when no editable object managers exist, but the user
                // can still continue.
                if (!sbIsUserWorldBuilder && mWorld.EditableObjMgrs.Count <= 0)
                {
                    Log.gInfo(kLogCategory, Strings.kWarnNoEditableObjMgrs);
                    if (MessageBox.Show(Strings.kWarnNoEditableObjMgrs, Strings.kEditInGameCaption, MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                        return;
                }

                // gather our info
                string worldfilePath = mWorld.GetSaveFilePath();
                // Tracks whether a save to the existing file is still needed, so a world is never
                // written twice or rewritten when it has no changes.
                bool bShouldSaveToCurrentFile = true;

                // to save the current world or to revert?
                if (String.IsNullOrEmpty(worldfilePath))
                {
                    Log.gInfo(kLogCategory, Strings.kInfo_EditInGame_Save);
                    // A world that has never been saved goes through SaveWorld. If that fails the
                    // launch is abandoned, because the game needs a file path to load.
                    if (!SaveWorld())
                    {
                        Log.gError(kLogCategory, Strings.kError_EditInGame_SaveFail);
                        return;
                    }

                    // The path is read again because it only exists after the first save.
                    worldfilePath = mWorld.GetSaveFilePath();
                    bShouldSaveToCurrentFile = false; // Because we just did a save
                }
                else
                {
                    if (!mWorld.IsModified())
                        bShouldSaveToCurrentFile = false; // Nothing to save so skip it.
                }

                string userdatapath = ResourceMgr.GetUserDataPath();
                string worldfileName = mWorld.GetWorldFileName();

                WorldEditableObjMgrs editableMgrs = null;

                string editableObjMgrsDir = String.Empty;
                string editableObjMgrsFile = String.Empty;

                // Save editable object managers
                if (!sbIsUserWorldBuilder)
                {
                    // Editable object managers go to <user data>/<world file name>/ under the
                    // fixed file name. The directory is created first, because CreateDirectory
                    // does nothing if it already exists.
                    editableObjMgrsDir = Path.Combine(userdatapath, worldfileName);
                    Directory.CreateDirectory(editableObjMgrsDir);
                    editableObjMgrsFile = Path.Combine(editableObjMgrsDir, kEditableObjMgrsFileName);
                    editableMgrs = mWorld.EditableObjMgrs;
                    if (editableMgrs != null)
                        WorldEditableObjMgrs.Save(editableObjMgrsFile, editableMgrs);
                }

                // save our world
                if (bShouldSaveToCurrentFile)
                {
                    // A failed save stops the launch before the world is unloaded, so the editor
                    // keeps its state.
                    if (!SaveWorldToCurrentFile(true))
                        return;
                }

                Sims3.Math.Vector3 cameraPos = new Sims3.Math.Vector3();
                Sims3.Math.Vector3 targetPos = new Sims3.Math.Vector3();

                // Launch the game
                bool useGameExe = true;
                string gameExePath = String.Empty;
                DirectoryInfo dirInfo = new DirectoryInfo(App.ExePath);
                bool failed = true;

                if (sbIsUserWorldBuilder)
                {
                    // The user edition uses only an installed, compatible game. An empty result
                    // aborts, and a game process already running under the same executable name
                    // also aborts the launch.
                    gameExePath = GetCompatibleInstalledGameExe();
                    if (String.IsNullOrEmpty(gameExePath))
                        return;

                    //Verify game not already running
                    string gameProcessName = Path.GetFileNameWithoutExtension(gameExePath);
                    // The process name is the executable file name without its extension; for
                    // example, a path ending in Game.exe is checked as "Game".
                    Process[] processes = Process.GetProcessesByName(gameProcessName);
                    if ((processes != null) && (processes.Length > 0))
                    {
                        MessageBox.Show(Strings.kError_GameAlreadyRunning, Strings.kError_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                else
                {                    
                    // The internal edition looks for the game relative to WorldBuilder's own
                    // install directory; see GetGameExePath.
                    gameExePath = WorldBuilderMainForm.GetGameExePath(dirInfo);
                }

                     
                //Get game executable path based on world builder location
                if (!String.IsNullOrEmpty(gameExePath) && File.Exists(gameExePath))
                {
                    failed = false;
                }

                // we didn't find our executable, so let the user browse for it

                if (failed)
                {
                    // Only the internal edition may browse for an executable; the user edition
                    // stops with an error instead.
                    if (sbIsUserWorldBuilder)
                    {
                        MessageBox.Show(Strings.kError_InstalledGameNotFound);
                        return;
                    }
                    Log.gInfo(kLogCategory, Strings.kError_EditInGame_CantFindGame);

                    OpenFileDialog openFileDialog = new OpenFileDialog();
                    openFileDialog.InitialDirectory = dirInfo.FullName;
                    openFileDialog.Filter = Strings.kFileFilter_Exe + " (*.exe)|*.exe";
                    openFileDialog.FilterIndex = 1;
                    openFileDialog.Multiselect = false;

                    if (openFileDialog.ShowDialog() != DialogResult.OK)
                       return;

                    //Get game directory path from executable file 
                    gameExePath = openFileDialog.FileName;
                }
		
                // Camera and target positions are read before the world is unloaded, because
                // ShutdownCurrentlyLoadedWorld follows.
                mWorld.GetCameraParams(ref cameraPos, ref targetPos); // Ignore return value as just set to default values if false is returned

                // Good form: free up as much resources as possible before launching game
                WorldRegistry worldRegistry = mWorld.RegistryDataLayer;
                ShutdownCurrentlyLoadedWorld(false);

                try
                {
                    // The local is assigned inside the try so that any exception from the launch
                    // steps re-enables the UI in the catch.
                    Process gameProcess;

                    //Disable the WorldBuilder, Launch the game process, wait on the game process to exit, load the world into the game
                    EnableUI(false, true);

                    //Release external resources before launching game process
                    App.EvictManagedResources();

                    FileInfo fileInfo = new FileInfo(gameExePath);
                    string arguments = String.Empty;

                    if (sbIsUserWorldBuilder)
                    {
                        // The format string receives seven values: the world file path, then
                        // camera x, y, z, then target x, y, z. The user and internal editions use
                        // different format constants.
                        arguments = String.Format(kUserModeGameArguments, worldfilePath,
                                                    cameraPos.x, cameraPos.y, cameraPos.z,
                                                    targetPos.x, targetPos.y, targetPos.z);
                    }
                    else
                    {
                        arguments = String.Format(kGameArguments, worldfilePath,
                                                    cameraPos.x, cameraPos.y, cameraPos.z,
                                                    targetPos.x, targetPos.y, targetPos.z);
                    }

                    //Pass on gameplay, config file and data driven phasemap arguments to the game
                    string[] arguList = Environment.GetCommandLineArgs();
                    // The pattern matches an argument that ends in "data", optional digits, ":" or
                    // "=", then word characters or hyphens. For example, "-data2=my-set" and
                    // "data:abc" both match because the pattern is not anchored at the start.
                    // Arguments are lowercased before these checks but forwarded with their
                    // original case and quoted.
                    System.Text.RegularExpressions.Regex argRegEx = new System.Text.RegularExpressions.Regex(@"data([0-9]+)?(:|=)([\w-]+)$");
                    // GetCommandLineArgs also returns WorldBuilder's own executable path as the
                    // first element. It is forwarded only if it happens to contain a switch or
                    // match the pattern.
                    foreach (string argu in arguList)
                    {
                        if (argu.ToLower().Contains(kGameplayCmdSwitch))
                        {
                            arguments += " \"" + argu + "\"";
                        }
                        else if (argu.ToLower().Contains(kCfgFileCmdSwitch))
                        {
                            arguments += " \"" + argu + "\"";
                        }
                        else if (argRegEx.IsMatch(argu.ToLowerInvariant()))
                        {
                            arguments += " \"" + argu + "\"";
                        }
                    }

                    // Shell execution with the executable's folder as working directory makes the
                    // game resolve relative files from its own install location.
                    gameProcess = Process.Start(
                        new ProcessStartInfo(gameExePath)
                        {
                            WindowStyle = ProcessWindowStyle.Normal,
                            ErrorDialog = true,
                            UseShellExecute = true,
                            WorkingDirectory = fileInfo.DirectoryName,
                            Arguments = arguments
                        }
                    );

                    // Wait on the game process to exit...
                    gameProcess.EnableRaisingEvents = true;
                    // The synchronizing object makes Exited run on this form's UI thread, which
                    // the handler needs because it touches controls and reloads the world.
                    gameProcess.SynchronizingObject = this;
                    gameProcess.Exited += (object unused, EventArgs unusedAgain) => 
                    {
                        // Try to reload the world (we are using "closeasmorbatch" flag to manage this situation)
                        // Since when editInGame is active, the game uses default path for the world file
                        string reworld = Path.Combine(ResourceMgr.GetUserDataPath(), "worlds", worldRegistry.GetWorldFilenameByName(worldfileName));
                        if (File.Exists(reworld))
                        {
                            ShutdownCurrentlyLoadedWorld(true);
                            
                            try { LoadWorldFile(reworld); }
                            catch (Exception)
                            {
                                MessageBox.Show(Strings.kError_LoadWorld + "\n" + reworld);
                            }
                        }

                        EnableUI(true, true);
                        UpdateMenus();
                    };
                }
                catch (Exception)
                {
                    // If starting the game throws, the UI is re-enabled. The world unloaded above
                    // is not reloaded.
                    EnableUI(true, true);
                }

            }
        }

        /// <summary>
        /// Finds the game executable next to the tool install. It goes up two levels from the
        /// tool's directory, into the kGameFolderName folder, then into a subfolder with the same
        /// name as the tool's own directory, and searches all depths for kGameExeName. For example,
        /// from X/Tools/Bin it searches X/&lt;game folder&gt;/Bin recursively. A result is returned
        /// only if exactly one executable is found; otherwise it returns an empty string.
        /// </summary>
        private static string GetGameExePath(DirectoryInfo dirInfo)
        {
            DirectoryInfo upDir = dirInfo.Parent.Parent;
            string subDirName = dirInfo.Name;

            if (upDir != null)
            {
                // When there are several matches, only the first folder returned is used.
                DirectoryInfo[] gameTopDir = upDir.GetDirectories(kGameFolderName, SearchOption.TopDirectoryOnly);
                if (gameTopDir.Length > 0)
                {
                    DirectoryInfo gameDir = gameTopDir[0];
                    DirectoryInfo[] gameSubDirectory = gameDir.GetDirectories(subDirName, SearchOption.TopDirectoryOnly);

                    if (gameSubDirectory.Length > 0)
                    {
                        DirectoryInfo gameSubDir = gameSubDirectory[0];
                        FileInfo[] gameExeFiles = gameSubDir.GetFiles(WorldBuilderMainForm.kGameExeName, SearchOption.AllDirectories);
                        if (gameExeFiles.Length == 1)
                        {
                            return gameExeFiles[0].FullName;
                        }
                    }
                }
            }
            return String.Empty;
        }

        #endregion

        #region Source Control Disable/Enable Toggle
        /// <summary>
        /// Flips whether revision control is used, and only while no world is loaded. The flag is
        /// not applied here: it takes effect when a world is next loaded or imported. The menu text
        /// names the action the next click will perform.
        /// </summary>
        private void mToggleP4MenuItem_Click(object sender, EventArgs e)
        {
            if (mWorld != null)
            {
                MessageBox.Show(Strings.kError_ToggleP4);
                return;
            }

            mbEnableRCSControl = !mbEnableRCSControl; //user can control source control if client available

            mToggleP4Menu.Text = (mbEnableRCSControl ? Strings.kDisableP4MenuName : Strings.kEnableP4MenuName);
        }
        #endregion

        #region Database Loading Event Handlers

        /// <summary>
        /// Shows an error when the localization query reports a non-empty error or returns no
        /// table. A successful load has no visible effect.
        /// </summary>
        void OnLocalizationDataCacheLoaded(StringQueryResult result)
        {
            if (result.error != string.Empty || result.table == null)
                MessageBox.Show("Localization DB load failed: " + result.error);
        }

        #endregion

        #region Refresh/Clear PropertyBrowser related UI method 

        /// <summary>
        /// Null-guarded helpers for other components: they clear or refresh the property browser
        /// and refresh one object manager's node in the world layers tree.
        /// </summary>
        internal void ClearPropertyBrowserSelectedObj()
        {
            if (mPropertyBrowser != null)
            {
                mPropertyBrowser.SelectedObject = null;
            }
        }

        internal void RefreshPropertyBrowser()
        {
            if (mPropertyBrowser != null)
            {
                mPropertyBrowser.Refresh();
            }
        }

        internal void RefreshWorldLayersNode(ulong objManagerId)
        {
            if (mWorldLayersControl != null)
            {
                mWorldLayersControl.RefreshObjectManagerNode(objManagerId);
            }
        }
        #endregion

        #region Close a World and return to a blank world and default editor state

        /// <summary>
        /// Closing asks to save and to submit pending revision-control files before unloading.
        /// EnableUI(false) then returns the editor to its no-world state. Nothing happens without a
        /// loaded world.
        /// </summary>
        private void OnCloseCurrentWorld(object sender, EventArgs e)
        {
            if (mWorld != null)
            {
                // Ask the user to save their stuff.
                PromptSaveWorld();

                PromptSubmitOpenFiles();

                ShutdownCurrentlyLoadedWorld(false);
                EnableUI(false);
            }
        }
        #endregion

        #region Importing World

        /// <summary>
        /// Adds the loaded world to revision control. After asking to save, it connects if needed
        /// and refuses if the saved file already lies under a client spec. It opens the new world's
        /// files for add in the world's changelist and offers to submit it. Revision-control errors
        /// offer to revert that changelist. The submit step is skipped when revision control is off
        /// or unavailable, or when the world has no save path.
        /// </summary>
        private void OnImportWorld(object sender, EventArgs e)
        {
            if ( mWorld == null )
            {
                MessageBox.Show(Strings.kError_ImportWorldNull);
                return;
            }
            
            // Ask the user to save their stuff.
            PromptSaveWorld();
            // All three conditions must hold: a client exists, the server is reachable, and the
            // user has not disabled revision control with the toggle.
            bool bEnableWorldSubmit = ((mRCS != null) && mRCS.IsRCSAvailable && mbEnableRCSControl);
            string saveFilePath = mWorld.GetSaveFilePath();

            // Perform RCS routine to submit new world
            if (bEnableWorldSubmit && !String.IsNullOrEmpty(saveFilePath))
            {
                try
                {
                    //Establish connection if user chose to disable earlier
                    if (!mRCS.Connected)
                        mRCS.Connect(mRCS.ServerName, mUserDefClientSpec, mRCS.UserName, "");

                    //If this is a client spec file, don't attempt to add this to current updated world (probably only for testing purposes)
                    if (mRCS.IsFileUnderAnyClientSpec(saveFilePath))
                    {
                        MessageBox.Show(Strings.kError_ImportUnderDiffClientSpec, Strings.kImportWorldCaption, MessageBoxButtons.OK);
                        return;
                    }

                    // RCS and the world layers control are re-initialised before TryAdd, so the
                    // layers view reflects the new connection.
                    InitRCS();
                    mWorldLayersControl.Init(this);

                    //Assume that if for some reason one file can be added for a world, the whole world is new and therefore must be added
                    if (mWorld.TryAdd())
                    {
                        //Open the generated World.ini, CharacterImport.xml/.xls for add since RCS class won't do it automatically
                        int newChangeID = mRCS.GetChangeListByDescription(mWorld.ChangeListDesc);

                        string newWorldIni = Path.Combine(mWorld.GetWorldDirectory(), "World.ini");
                        // World.ini is opened for add unconditionally, while the character import
                        // files are added only if they exist on disk.
                        mRCS.OpenForAdd(newChangeID, newWorldIni);

                        string newCharacterXMLFile = Path.Combine(mWorld.GetWorldDirectory(), "CharacterImport.xml");
                        if (File.Exists(newCharacterXMLFile))
                        {
                            mRCS.OpenForAdd(newChangeID, newCharacterXMLFile);
                        }

                        string newCharacterExcelFile = Path.Combine(mWorld.GetWorldDirectory(), "CharacterImport.xls");
                        if (File.Exists(newCharacterExcelFile))
                        {
                            mRCS.OpenForAdd(newChangeID, newCharacterExcelFile);
                        }

                        if (MessageBox.Show(Strings.kSuccess_ImportWorldSubmit, Strings.kImportWorldCaption, MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                        {
                            // Commit the changes
                            if (mPendingFilesForm.SubmitAllFiles(mWorld.ChangeListDesc))
                            {
                                MessageBox.Show(Strings.kSuccess_AllFilesSubmitted, Strings.kSuccess_Caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            }
                            else
                            {
                                MessageBox.Show(Strings.kError_UnableToSubmitFiles, Strings.kImportWorldCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }                    
                }
                catch (RCSException ex)
                {
                    // Handle failure event w/ possible changelist revert
                    StringBuilder msg = new StringBuilder(Strings.kError_ImportWorldRevert);
                    msg.AppendLine();
                    msg.Append(ex.Message);

                    if (MessageBox.Show(msg.ToString(), Strings.kImportWorldCaption, MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                    {
                        // Revert runs only if the user agrees. Other exception types are not
                        // caught here and propagate to the caller.
                        mPendingFilesForm.RevertAllFiles(mWorld.ChangeListDesc);
                    }
                }
            }         
        }

        #endregion

        #region Terrain Auto-Paint

        private void mTerrainAutoPaintButton_Click(object sender, EventArgs e)
        {
            SetCurrentTool(WorldBuilderTool.eToolID.kToolTerrainAutoPaint);
        }
        #endregion

        #region Check P4 Consistency (Build Utility)

        /// <summary>
        /// Build utility that runs only while no world is loaded. The user picks a world file, and
        /// CheckP4Consistency lists files that were submitted but are no longer referenced by that
        /// world. After confirmation those files are deleted from disk. Any exception, including a
        /// failed delete partway through the list, is only logged at debug level, and the remaining
        /// files are skipped.
        /// </summary>
        private void OnCheckP4Consistency(object sender, EventArgs e)
        {
            if (mWorld == null)
            {
                try
                {
                    OpenFileDialog WorldFileToChkP4Dlg = new OpenFileDialog();
                    WorldFileToChkP4Dlg.CheckFileExists = true;
                    WorldFileToChkP4Dlg.Multiselect = false;
                    WorldFileToChkP4Dlg.DefaultExt = "*.world";

                    // The configured world files path, when set, replaces the default initial
                    // directory.
                    string initDir = GetWorldFilesPath();
                    if (mConfigData != null && !String.IsNullOrEmpty(mConfigData.WorldFilesDataPath))
                    {
                        initDir = mConfigData.WorldFilesDataPath;
                    }
                    WorldFileToChkP4Dlg.InitialDirectory = initDir;
                    WorldFileToChkP4Dlg.Filter = mWorldFileFilter;
                    WorldFileToChkP4Dlg.FilterIndex = 1;

                    if (WorldFileToChkP4Dlg.ShowDialog() == DialogResult.OK)
                    {
                        string worldfile = WorldFileToChkP4Dlg.FileName;

                        List<string> redundantSubmittedFiles = new List<string>();
                        // errMsgs is shown only when the check itself fails. When it succeeds, the
                        // filled list decides between the delete prompt and the success message.
                        string errMsgs = string.Empty;
                        //Only run check on world files not including client specs and return inconsistentFiles
                        if (!CheckP4Consistency(worldfile, redundantSubmittedFiles, out errMsgs))
                        {
                            //Report error message from routine
                            MessageBox.Show(errMsgs);
                        }
                        else
                        {
                            if (redundantSubmittedFiles.Count > 0)
                            {
                                // The redundant paths are joined into one string for the
                                // confirmation prompt.
                                string inconsistentResultString = GetStringArrayAsString(redundantSubmittedFiles.ToArray());

                                string msg = String.Format(Strings.kInconsistentFilesDeleteQuery, inconsistentResultString);
                                if (MessageBox.Show(msg, Strings.kDeleteFilesCaption, MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                                {
                                    //Delete inconsistent files, submitted to P4 but no longer referenced in World
                                    foreach (string path in redundantSubmittedFiles)
                                        File.Delete(path);
                                }
                            }
                            else
                            {
                                // An empty list means every submitted file is still referenced, so
                                // the success message names the checked world file.
                                MessageBox.Show(string.Format(Strings.kSuccess_P4Consistency, worldfile));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.gDebug(kLogCategory, ex.Message);
                }                
            }
        }

        #endregion
    }
}

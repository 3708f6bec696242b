using System.Resources;

namespace WorldBuilderCS
{
	partial class WorldBuilderMainForm
	{
		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorldBuilderMainForm));
			mMainStatusBar = new Crownwood.DotNetMagic.Controls.StatusBarControl();
			mFirstStatusPanel = new Crownwood.DotNetMagic.Controls.StatusPanel();
			mSecondStatusPanel = new Crownwood.DotNetMagic.Controls.StatusPanel();
			mToolsTabPanel = new Crownwood.DotNetMagic.Controls.TabControl();
			mRoadsAndTreesTab = new Crownwood.DotNetMagic.Controls.TabPage();
			mRoadsAndTreesToolBar = new System.Windows.Forms.ToolStrip();
			mClusterTreesButton = new Controls.CAWBaseButtonControl();
			mUnclusterTreesButton = new Controls.CAWBaseButtonControl();
			this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
			mRoadToolsButton = new Controls.CAWPushedButtonControl();
			mGradingRoadToolButton = new Controls.CAWPushedButtonControl();
			mLotsTab = new Crownwood.DotNetMagic.Controls.TabPage();
			mLotsToolBar = new System.Windows.Forms.ToolStrip();
			mNewLotButton = new Controls.CAWPushedButtonControl();
			this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
			mCloneLotButton = new Controls.CAWPushedButtonControl();
			mFlattenLotButton = new Controls.CAWPushedButtonControl();
			mConformEdgesButton = new Controls.CAWPushedButtonControl();
			mSnapLotButton = new Controls.CAWPushedButtonControl();
			mTerrainTab = new Crownwood.DotNetMagic.Controls.TabPage();
			mTerrainToolBar = new System.Windows.Forms.ToolStrip();
			mTerrainPaintingButton = new Controls.CAWPushedButtonControl();
			mTerrainAutoPaintButton = new Controls.CAWPushedButtonControl();
			mChangeSeaLevelButton = new Controls.CAWPushedButtonControl();
			mExportHeightMapButton = new Controls.CAWBaseButtonControl();
			mImportHeightMapButton = new Controls.CAWBaseButtonControl();
			mVertexCountToolButton = new Controls.CAWToggleButtonControl();
			mSceneStatisticsButton = new Controls.CAWToggleButtonControl();
			mPondToolButton = new System.Windows.Forms.ToolStripButton();
			mMainMenuBar = new System.Windows.Forms.MenuStrip();
			mFileStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			mNewWorldMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			mOpenWorldMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			mRecentFilesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			mCloseWorldMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			mExportWorldMenu = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
			mSourceControlMenu = new System.Windows.Forms.ToolStripMenuItem();
			mToggleP4Menu = new System.Windows.Forms.ToolStripMenuItem();
			mChangeClientSpecMenu = new System.Windows.Forms.ToolStripMenuItem();
			mImportWorldMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			mP4CheckMenu = new System.Windows.Forms.ToolStripMenuItem();
			mCheckOutLotsMC = new System.Windows.Forms.ToolStripMenuItem();
			mCheckOutLayersMC = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			mEditInGameMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			mSaveWorldMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			mSaveAsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			mExitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			mViewStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			mBoundingBoxesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			mCustomBoundingBoxesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			mBackfaceCullMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			mWireframeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			mShowChunkBoundariesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			mCullMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			mShadowsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			mFogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			mEffectNamesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			mSpawnerNamesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			mTreeNamesMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			mPauseGameTime = new System.Windows.Forms.ToolStripMenuItem();
			mTODMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			mCloudChangeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			mLayersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			cameraSettingsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
			mShowRoutingDataMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			mRebuildRoutingDataMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			mHelpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			mVersionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			mCreditsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			mPropertyBrowser = new System.Windows.Forms.PropertyGrid();
			mUtilitiesTabPanel = new Crownwood.DotNetMagic.Controls.TabControl();
			mUtilitiesTab = new Crownwood.DotNetMagic.Controls.TabPage();
			mUtilitiesToolBar = new System.Windows.Forms.ToolStrip();
			mSelectButton = new Controls.CAWPushedButtonControl();
			mMoveButton = new Controls.CAWPushedButtonControl();
			mRotateButton = new Controls.CAWPushedButtonControl();
			this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
			mUndoButton = new Controls.CAWBaseButtonControl();
			mRedoButton = new Controls.CAWBaseButtonControl();
			this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
			mSnapToGridModeButton = new Controls.CAWToggleButtonControl();
			mEditinGameButton = new Controls.CAWBaseButtonControl();
			splitContainer1 = new System.Windows.Forms.SplitContainer();
			mSearchableMetadataView = new ToolUtil.SearchableTreeControl();
			mWorldLayersControl = new WorldLayersControl();
			mRenderPanel = new WorldBuilderCS.RenderPanelEx();
			mToolsTabPanel.SuspendLayout();
			this.mRoadsAndTreesTab.SuspendLayout();
			mRoadsAndTreesToolBar.SuspendLayout();
			this.mLotsTab.SuspendLayout();
			mLotsToolBar.SuspendLayout();
			this.mTerrainTab.SuspendLayout();
			mTerrainToolBar.SuspendLayout();
			mMainMenuBar.SuspendLayout();
			mUtilitiesTabPanel.SuspendLayout();
			this.mUtilitiesTab.SuspendLayout();
			mUtilitiesToolBar.SuspendLayout();
			splitContainer1.Panel1.SuspendLayout();
			splitContainer1.Panel2.SuspendLayout();
			splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// mMainStatusBar
			// 
			mMainStatusBar.BackColor = System.Drawing.Color.FromArgb(191,193,204);
			resources.ApplyResources(mMainStatusBar, "mMainStatusBar");
			mMainStatusBar.Name = "mMainStatusBar";
			mMainStatusBar.StatusPanels.AddRange(new Crownwood.DotNetMagic.Controls.StatusPanel[] {
			mFirstStatusPanel,
			mSecondStatusPanel});
			// 
			// mFirstStatusPanel
			// 
			resources.ApplyResources(mFirstStatusPanel, "mFirstStatusPanel");
			mFirstStatusPanel.AutoSizing = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			mFirstStatusPanel.Name = "mFirstStatusPanel";
			mFirstStatusPanel.PanelBorder = Crownwood.DotNetMagic.Controls.PanelBorder.Sunken;
			// 
			// mSecondStatusPanel
			// 
			resources.ApplyResources(mSecondStatusPanel, "mSecondStatusPanel");
			mSecondStatusPanel.AutoSizing = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
			mSecondStatusPanel.Name = "mSecondStatusPanel";
			mSecondStatusPanel.PanelBorder = Crownwood.DotNetMagic.Controls.PanelBorder.Sunken;
			// 
			// mToolsTabPanel
			// 
			mToolsTabPanel.AllowDragReorder = false;
			mToolsTabPanel.AllowDrop = false;
			mToolsTabPanel.Appearance = Crownwood.DotNetMagic.Controls.VisualAppearance.MultiDocument;
			mToolsTabPanel.BackColor = System.Drawing.Color.FromArgb(194,197,224);
			resources.ApplyResources(mToolsTabPanel, "mToolsTabPanel");
			mToolsTabPanel.Name = "mToolsTabPanel";
			mToolsTabPanel.OfficeDockSides = false;
			mToolsTabPanel.SelectedIndex = 0;
			mToolsTabPanel.ShowClose = false;
			mToolsTabPanel.ShowDropSelect = false;
			mToolsTabPanel.ShrinkPagesToFit = true;
			mToolsTabPanel.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
			mRoadsAndTreesTab,
			mLotsTab,
			mTerrainTab});
			mToolsTabPanel.TextTips = true;
			// 
			// mRoadsAndTreesTab
			// 
			this.mRoadsAndTreesTab.Controls.Add(mRoadsAndTreesToolBar);
			this.mRoadsAndTreesTab.InactiveBackColor = System.Drawing.Color.Empty;
			this.mRoadsAndTreesTab.InactiveTextBackColor = System.Drawing.Color.Empty;
			this.mRoadsAndTreesTab.InactiveTextColor = System.Drawing.Color.Empty;
			resources.ApplyResources(mRoadsAndTreesTab, "mRoadsAndTreesTab");
			this.mRoadsAndTreesTab.Name = "mRoadsAndTreesTab";
			this.mRoadsAndTreesTab.SelectBackColor = System.Drawing.Color.Empty;
			this.mRoadsAndTreesTab.SelectTextBackColor = System.Drawing.Color.Empty;
			this.mRoadsAndTreesTab.SelectTextColor = System.Drawing.Color.Empty;
			// 
			// mRoadsAndTreesToolBar
			// 
			resources.ApplyResources(mRoadsAndTreesToolBar, "mRoadsAndTreesToolBar");
			mRoadsAndTreesToolBar.BackColor = System.Drawing.Color.FromArgb(235,238,255);
			mRoadsAndTreesToolBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			mRoadsAndTreesToolBar.ImageScalingSize = new System.Drawing.Size(38, 38);
			mRoadsAndTreesToolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[]{
			mClusterTreesButton,
			mUnclusterTreesButton,
			this.toolStripSeparator9,
			mRoadToolsButton,
			mGradingRoadToolButton});
			mRoadsAndTreesToolBar.Name = "mRoadsAndTreesToolBar";
			// 
			// mClusterTreesButton
			// 
			resources.ApplyResources(mClusterTreesButton, "mClusterTreesButton");
			mClusterTreesButton.DefaultImage = global::WorldBuilderCS.Properties.Resources.cluster_trees;
			mClusterTreesButton.DisabledImage = global::WorldBuilderCS.Properties.Resources.cluster_trees_di;
			mClusterTreesButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			mClusterTreesButton.HighlightedImage = global::WorldBuilderCS.Properties.Resources.cluster_trees_hl;
			mClusterTreesButton.Image = global::WorldBuilderCS.Properties.Resources.cluster_trees;
			mClusterTreesButton.Name = "mClusterTreesButton";
			mClusterTreesButton.PressedImage = global::WorldBuilderCS.Properties.Resources.cluster_trees_ac;
			mClusterTreesButton.Click += new System.EventHandler(mClusterTreesButtonCommand_Click);
			// 
			// mUnclusterTreesButton
			// 
			resources.ApplyResources(mUnclusterTreesButton, "mUnclusterTreesButton");
			mUnclusterTreesButton.DefaultImage = global::WorldBuilderCS.Properties.Resources.uncluster_trees;
			mUnclusterTreesButton.DisabledImage = global::WorldBuilderCS.Properties.Resources.uncluster_trees_di;
			mUnclusterTreesButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			mUnclusterTreesButton.HighlightedImage = global::WorldBuilderCS.Properties.Resources.uncluster_trees_hl;
			mUnclusterTreesButton.Image = global::WorldBuilderCS.Properties.Resources.uncluster_trees;
			mUnclusterTreesButton.Name = "mUnclusterTreesButton";
			mUnclusterTreesButton.PressedImage = global::WorldBuilderCS.Properties.Resources.uncluster_trees_ac;
			mUnclusterTreesButton.Click += new System.EventHandler(mUnclusterTreesButton_Click);
			// 
			// toolStripSeparator9
			// 
			this.toolStripSeparator9.Name = "toolStripSeparator9";
			resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
			// 
			// mRoadToolsButton
			// 
			resources.ApplyResources(mRoadToolsButton, "mRoadToolsButton");
			mRoadToolsButton.DefaultImage = global::WorldBuilderCS.Properties.Resources.road_tools;
			mRoadToolsButton.DisabledImage = global::WorldBuilderCS.Properties.Resources.road_tools_di;
			mRoadToolsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			mRoadToolsButton.HighlightedImage = global::WorldBuilderCS.Properties.Resources.road_tools_hl;
			mRoadToolsButton.Image = global::WorldBuilderCS.Properties.Resources.road_tools;
			mRoadToolsButton.Name = "mRoadToolsButton";
			mRoadToolsButton.PressedImage = global::WorldBuilderCS.Properties.Resources.road_tools_ac;
			mRoadToolsButton.Pushed = false;
			mRoadToolsButton.Click += new System.EventHandler(mRoadToolsButton_Click);
			// 
			// mGradingRoadToolButton
			// 
			resources.ApplyResources(mGradingRoadToolButton, "mGradingRoadToolButton");
			mGradingRoadToolButton.DefaultImage = global::WorldBuilderCS.Properties.Resources.road_grading_tools;
			mGradingRoadToolButton.DisabledImage = global::WorldBuilderCS.Properties.Resources.road_grading_tools_di;
			mGradingRoadToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			mGradingRoadToolButton.HighlightedImage = global::WorldBuilderCS.Properties.Resources.road_grading_tools_hl;
			mGradingRoadToolButton.Image = global::WorldBuilderCS.Properties.Resources.road_grading_tools;
			mGradingRoadToolButton.Name = "mGradingRoadToolButton";
			mGradingRoadToolButton.PressedImage = global::WorldBuilderCS.Properties.Resources.road_grading_tools_ac;
			mGradingRoadToolButton.Pushed = false;
			mGradingRoadToolButton.Click += new System.EventHandler(mGradingRoadToolButton_Click);
			// 
			// mLotsTab
			// 
			this.mLotsTab.Controls.Add(mLotsToolBar);
			this.mLotsTab.InactiveBackColor = System.Drawing.Color.Empty;
			this.mLotsTab.InactiveTextBackColor = System.Drawing.Color.Empty;
			this.mLotsTab.InactiveTextColor = System.Drawing.Color.Empty;
			resources.ApplyResources(mLotsTab, "mLotsTab");
			this.mLotsTab.Name = "mLotsTab";
			this.mLotsTab.SelectBackColor = System.Drawing.Color.Empty;
			this.mLotsTab.Selected = false;
			this.mLotsTab.SelectTextBackColor = System.Drawing.Color.Empty;
			this.mLotsTab.SelectTextColor = System.Drawing.Color.Empty;
			// 
			// mLotsToolBar
			// 
			resources.ApplyResources(mLotsToolBar, "mLotsToolBar");
			mLotsToolBar.BackColor = System.Drawing.Color.FromArgb(235,238,255);
			mLotsToolBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			mLotsToolBar.ImageScalingSize = new System.Drawing.Size(38, 38);
			mLotsToolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[]{
			mNewLotButton,
			this.toolStripSeparator12,
			mCloneLotButton,
			mFlattenLotButton,
			mConformEdgesButton,
			mSnapLotButton});
			mLotsToolBar.Name = "mLotsToolBar";
			// 
			// mNewLotButton
			// 
			resources.ApplyResources(mNewLotButton, "mNewLotButton");
			mNewLotButton.DefaultImage = global::WorldBuilderCS.Properties.Resources.add_new_lot;
			mNewLotButton.DisabledImage = global::WorldBuilderCS.Properties.Resources.add_new_lot_di;
			mNewLotButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			mNewLotButton.HighlightedImage = global::WorldBuilderCS.Properties.Resources.add_new_lot_hl;
			mNewLotButton.Image = global::WorldBuilderCS.Properties.Resources.add_new_lot;
			mNewLotButton.Name = "mNewLotButton";
			mNewLotButton.PressedImage = global::WorldBuilderCS.Properties.Resources.add_new_lot_ac;
			mNewLotButton.Pushed = false;
			mNewLotButton.Click += new System.EventHandler(mNewLotButton_Click);
			// 
			// toolStripSeparator12
			// 
			this.toolStripSeparator12.Name = "toolStripSeparator12";
			resources.ApplyResources(this.toolStripSeparator12, "toolStripSeparator12");
			// 
			// mCloneLotButton
			// 
			resources.ApplyResources(mCloneLotButton, "mCloneLotButton");
			mCloneLotButton.DefaultImage = global::WorldBuilderCS.Properties.Resources.clone_lot;
			mCloneLotButton.DisabledImage = global::WorldBuilderCS.Properties.Resources.clone_lot_di;
			mCloneLotButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			mCloneLotButton.HighlightedImage = global::WorldBuilderCS.Properties.Resources.clone_lot_hl;
			mCloneLotButton.Image = global::WorldBuilderCS.Properties.Resources.clone_lot;
			mCloneLotButton.Name = "mCloneLotButton";
			mCloneLotButton.PressedImage = global::WorldBuilderCS.Properties.Resources.clone_lot_ac;
			mCloneLotButton.Pushed = false;
			mCloneLotButton.Click += new System.EventHandler(mCloneLotButton_Click);
			// 
			// mFlattenLotButton
			// 
			resources.ApplyResources(mFlattenLotButton, "mFlattenLotButton");
			mFlattenLotButton.DefaultImage = global::WorldBuilderCS.Properties.Resources.flatten_lot;
			mFlattenLotButton.DisabledImage = global::WorldBuilderCS.Properties.Resources.flatten_lot_di;
			mFlattenLotButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			mFlattenLotButton.HighlightedImage = global::WorldBuilderCS.Properties.Resources.flatten_lot_hl;
			mFlattenLotButton.Image = global::WorldBuilderCS.Properties.Resources.flatten_lot;
			mFlattenLotButton.Name = "mFlattenLotButton";
			mFlattenLotButton.PressedImage = global::WorldBuilderCS.Properties.Resources.flatten_lot_ac;
			mFlattenLotButton.Pushed = false;
			mFlattenLotButton.Click += new System.EventHandler(mFlattenLotButton_Click);
			// 
			// mConformEdgesButton
			// 
			resources.ApplyResources(mConformEdgesButton, "mConformEdgesButton");
			mConformEdgesButton.DefaultImage = global::WorldBuilderCS.Properties.Resources.conform_lot_edges;
			mConformEdgesButton.DisabledImage = global::WorldBuilderCS.Properties.Resources.conform_lot_edges_di;
			mConformEdgesButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			mConformEdgesButton.HighlightedImage = global::WorldBuilderCS.Properties.Resources.conform_lot_edges_hl;
			mConformEdgesButton.Image = global::WorldBuilderCS.Properties.Resources.conform_lot_edges;
			mConformEdgesButton.Name = "mConformEdgesButton";
			mConformEdgesButton.PressedImage = global::WorldBuilderCS.Properties.Resources.conform_lot_edges_ac;
			mConformEdgesButton.Pushed = false;
			mConformEdgesButton.Click += new System.EventHandler(ConformEdgesButtonClick);
			// 
			// mSnapLotButton
			// 
			resources.ApplyResources(mSnapLotButton, "mSnapLotButton");
			mSnapLotButton.DefaultImage = global::WorldBuilderCS.Properties.Resources.snap_to_lot;
			mSnapLotButton.DisabledImage = global::WorldBuilderCS.Properties.Resources.snap_to_lot_di;
			mSnapLotButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			mSnapLotButton.HighlightedImage = global::WorldBuilderCS.Properties.Resources.snap_to_lot_hl;
			mSnapLotButton.Image = global::WorldBuilderCS.Properties.Resources.snap_to_lot;
			mSnapLotButton.Name = "mSnapLotButton";
			mSnapLotButton.PressedImage = global::WorldBuilderCS.Properties.Resources.snap_to_lot_ac;
			mSnapLotButton.Pushed = false;
			mSnapLotButton.Click += new System.EventHandler(SnapLotButtonClick);
			// 
			// mTerrainTab
			// 
			this.mTerrainTab.Controls.Add(mTerrainToolBar);
			this.mTerrainTab.InactiveBackColor = System.Drawing.Color.Empty;
			this.mTerrainTab.InactiveTextBackColor = System.Drawing.Color.Empty;
			this.mTerrainTab.InactiveTextColor = System.Drawing.Color.Empty;
			resources.ApplyResources(mTerrainTab, "mTerrainTab");
			this.mTerrainTab.Name = "mTerrainTab";
			this.mTerrainTab.SelectBackColor = System.Drawing.Color.Empty;
			this.mTerrainTab.Selected = false;
			this.mTerrainTab.SelectTextBackColor = System.Drawing.Color.Empty;
			this.mTerrainTab.SelectTextColor = System.Drawing.Color.Empty;
			// 
			// mTerrainToolBar
			// 
			resources.ApplyResources(mTerrainToolBar, "mTerrainToolBar");
			mTerrainToolBar.BackColor = System.Drawing.Color.FromArgb(235,238,255);
			mTerrainToolBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			mTerrainToolBar.ImageScalingSize = new System.Drawing.Size(38, 38);
			mTerrainToolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[]{
			mTerrainPaintingButton,
			mTerrainAutoPaintButton,
			mChangeSeaLevelButton,
			mExportHeightMapButton,
			mImportHeightMapButton,
			mVertexCountToolButton,
			mSceneStatisticsButton,
			mPondToolButton});
			mTerrainToolBar.Name = "mTerrainToolBar";
			// 
			// mTerrainPaintingButton
			// 
			resources.ApplyResources(mTerrainPaintingButton, "mTerrainPaintingButton");
			mTerrainPaintingButton.DefaultImage = global::WorldBuilderCS.Properties.Resources.terrain_editing_tools;
			mTerrainPaintingButton.DisabledImage = global::WorldBuilderCS.Properties.Resources.terrain_editing_tools_di;
			mTerrainPaintingButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			mTerrainPaintingButton.HighlightedImage = global::WorldBuilderCS.Properties.Resources.terrain_editing_tools_hl;
			mTerrainPaintingButton.Image = global::WorldBuilderCS.Properties.Resources.terrain_editing_tools;
			mTerrainPaintingButton.Name = "mTerrainPaintingButton";
			mTerrainPaintingButton.PressedImage = global::WorldBuilderCS.Properties.Resources.terrain_editing_tools_ac;
			mTerrainPaintingButton.Pushed = false;
			mTerrainPaintingButton.Click += new System.EventHandler(mTerrainPaintingButton_Click);
			// 
			// mTerrainAutoPaintButton
			// 
			resources.ApplyResources(mTerrainAutoPaintButton, "mTerrainAutoPaintButton");
			mTerrainAutoPaintButton.DefaultImage = global::WorldBuilderCS.Properties.Resources.terrain_autopaint_tool;
			mTerrainAutoPaintButton.DisabledImage = global::WorldBuilderCS.Properties.Resources.terrain_autopaint_tool_di;
			mTerrainAutoPaintButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			mTerrainAutoPaintButton.HighlightedImage = global::WorldBuilderCS.Properties.Resources.terrain_autopaint_tool_hl;
			mTerrainAutoPaintButton.Image = global::WorldBuilderCS.Properties.Resources.terrain_autopaint_tool;
			mTerrainAutoPaintButton.Name = "mTerrainAutoPaintButton";
			mTerrainAutoPaintButton.PressedImage = global::WorldBuilderCS.Properties.Resources.terrain_autopaint_tool_ac;
			mTerrainAutoPaintButton.Pushed = false;
			mTerrainAutoPaintButton.Click += new System.EventHandler(mTerrainAutoPaintButton_Click);
			// 
			// mChangeSeaLevelButton
			// 
			resources.ApplyResources(mChangeSeaLevelButton, "mChangeSeaLevelButton");
			mChangeSeaLevelButton.DefaultImage = global::WorldBuilderCS.Properties.Resources.change_sea_level;
			mChangeSeaLevelButton.DisabledImage = global::WorldBuilderCS.Properties.Resources.change_sea_level_di;
			mChangeSeaLevelButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			mChangeSeaLevelButton.HighlightedImage = global::WorldBuilderCS.Properties.Resources.change_sea_level_hl;
			mChangeSeaLevelButton.Image = global::WorldBuilderCS.Properties.Resources.change_sea_level;
			mChangeSeaLevelButton.Name = "mChangeSeaLevelButton";
			mChangeSeaLevelButton.PressedImage = global::WorldBuilderCS.Properties.Resources.change_sea_level_ac;
			mChangeSeaLevelButton.Pushed = false;
			mChangeSeaLevelButton.Click += new System.EventHandler(mChangeSeaLevelButton_Click);
			// 
			// mExportHeightMapButton
			// 
			resources.ApplyResources(mExportHeightMapButton, "mExportHeightMapButton");
			mExportHeightMapButton.DefaultImage = global::WorldBuilderCS.Properties.Resources.export_height_map;
			mExportHeightMapButton.DisabledImage = global::WorldBuilderCS.Properties.Resources.export_height_map_di;
			mExportHeightMapButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			mExportHeightMapButton.HighlightedImage = global::WorldBuilderCS.Properties.Resources.export_height_map_hl;
			mExportHeightMapButton.Image = global::WorldBuilderCS.Properties.Resources.export_height_map;
			mExportHeightMapButton.Name = "mExportHeightMapButton";
			mExportHeightMapButton.PressedImage = global::WorldBuilderCS.Properties.Resources.export_height_map_ac;
			mExportHeightMapButton.Click += new System.EventHandler(mExportHeightMapButton_Click);
			// 
			// mImportHeightMapButton
			// 
			resources.ApplyResources(mImportHeightMapButton, "mImportHeightMapButton");
			mImportHeightMapButton.DefaultImage = global::WorldBuilderCS.Properties.Resources.import_height_map;
			mImportHeightMapButton.DisabledImage = global::WorldBuilderCS.Properties.Resources.import_height_map_di;
			mImportHeightMapButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			mImportHeightMapButton.HighlightedImage = global::WorldBuilderCS.Properties.Resources.import_height_map_hl;
			mImportHeightMapButton.Image = global::WorldBuilderCS.Properties.Resources.import_height_map;
			mImportHeightMapButton.Name = "mImportHeightMapButton";
			mImportHeightMapButton.PressedImage = global::WorldBuilderCS.Properties.Resources.import_height_map_ac;
			mImportHeightMapButton.Click += new System.EventHandler(mImportHeightMapButton_Click);
			// 
			// mVertexCountToolButton
			// 
			resources.ApplyResources(mVertexCountToolButton, "mVertexCountToolButton");
			mVertexCountToolButton.DefaultImage = global::WorldBuilderCS.Properties.Resources.vertex_count_tool;
			mVertexCountToolButton.DisabledImage = global::WorldBuilderCS.Properties.Resources.vertex_count_tool_di;
			mVertexCountToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			mVertexCountToolButton.HighlightedImage = global::WorldBuilderCS.Properties.Resources.vertex_count_tool_hl;
			mVertexCountToolButton.Image = global::WorldBuilderCS.Properties.Resources.vertex_count_tool;
			mVertexCountToolButton.Name = "mVertexCountToolButton";
			mVertexCountToolButton.PressedImage = global::WorldBuilderCS.Properties.Resources.vertex_count_tool_ac;
			mVertexCountToolButton.Pushed = false;
			mVertexCountToolButton.Click += new System.EventHandler(mVertexCountToolButton_Click);
			// 
			// mSceneStatisticsButton
			// 
			resources.ApplyResources(mSceneStatisticsButton, "mSceneStatisticsButton");
			mSceneStatisticsButton.DefaultImage = global::WorldBuilderCS.Properties.Resources.scene_stats;
			mSceneStatisticsButton.DisabledImage = global::WorldBuilderCS.Properties.Resources.scene_stats_di;
			mSceneStatisticsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			mSceneStatisticsButton.HighlightedImage = global::WorldBuilderCS.Properties.Resources.scene_stats_hl;
			mSceneStatisticsButton.Image = global::WorldBuilderCS.Properties.Resources.scene_stats;
			mSceneStatisticsButton.Name = "mSceneStatisticsButton";
			mSceneStatisticsButton.PressedImage = global::WorldBuilderCS.Properties.Resources.scene_stats_ac;
			mSceneStatisticsButton.Pushed = false;
			mSceneStatisticsButton.Click += new System.EventHandler(mSceneStatisticsToolButton_Click);
			// 
			// mPondToolButton
			// 
			mPondToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			mPondToolButton.Name = "mPondToolButton";
			resources.ApplyResources(mPondToolButton, "mPondToolButton");
			mPondToolButton.Click += new System.EventHandler(mNewPondButton_Click);
			// 
			// mMainMenuBar
			// 
			mMainMenuBar.BackColor = System.Drawing.Color.FromArgb(207,213,233);
			mMainMenuBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[]{
			mFileStripMenuItem,
			mViewStripMenuItem,
			aboutToolStripMenuItem});
			resources.ApplyResources(mMainMenuBar, "mMainMenuBar");
			mMainMenuBar.Name = "mMainMenuBar";
			// 
			// mFileStripMenuItem
			// 
			mFileStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			mNewWorldMenuItem,
			mOpenWorldMenuItem,
			mRecentFilesMenuItem,
			mCloseWorldMenuItem,
			this.toolStripSeparator5,
			mExportWorldMenu,
			this.toolStripSeparator8,
			mSourceControlMenu,
			this.toolStripSeparator1,
			mEditInGameMenuItem,
			this.toolStripSeparator6,
			mSaveWorldMenuItem,
			mSaveAsMenuItem,
			this.toolStripSeparator2,
			mExitMenuItem});
			mFileStripMenuItem.Name = "mFileStripMenuItem";
			resources.ApplyResources(mFileStripMenuItem, "mFileStripMenuItem");
			// 
			// mNewWorldMenuItem
			// 
			mNewWorldMenuItem.Name = "mNewWorldMenuItem";
			resources.ApplyResources(mNewWorldMenuItem, "mNewWorldMenuItem");
			mNewWorldMenuItem.Click += new System.EventHandler(mMenu_File_NewWorld_Click);
			// 
			// mOpenWorldMenuItem
			// 
			mOpenWorldMenuItem.Name = "mOpenWorldMenuItem";
			resources.ApplyResources(mOpenWorldMenuItem, "mOpenWorldMenuItem");
			mOpenWorldMenuItem.Click += new System.EventHandler(mMenu_File_OpenWorld_Click);
			// 
			// mRecentFilesMenuItem
			// 
			mRecentFilesMenuItem.Name = "mRecentFilesMenuItem";
			resources.ApplyResources(mRecentFilesMenuItem, "mRecentFilesMenuItem");
			mRecentFilesMenuItem.MouseEnter += new System.EventHandler(RecentFilesMC_PopupStart);
			// 
			// mCloseWorldMenuItem
			// 
			mCloseWorldMenuItem.Name = "mCloseWorldMenuItem";
			resources.ApplyResources(mCloseWorldMenuItem, "mCloseWorldMenuItem");
			mCloseWorldMenuItem.Click += new System.EventHandler(OnCloseCurrentWorld);
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
			// 
			// mExportWorldMenu
			// 
			mExportWorldMenu.Name = "mExportWorldMenu";
			resources.ApplyResources(mExportWorldMenu, "mExportWorldMenu");
			mExportWorldMenu.Click += new System.EventHandler(OnExportWorldClick);
			// 
			// toolStripSeparator8
			// 
			this.toolStripSeparator8.Name = "toolStripSeparator8";
			resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
			// 
			// mSourceControlMenu
			// 
			mSourceControlMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			mToggleP4Menu,
			mChangeClientSpecMenu,
			mImportWorldMenuItem,
			mP4CheckMenu,
			mCheckOutLotsMC,
			mCheckOutLayersMC});
			mSourceControlMenu.Name = "mSourceControlMenu";
			resources.ApplyResources(mSourceControlMenu, "mSourceControlMenu");
			// 
			// mToggleP4Menu
			// 
			mToggleP4Menu.Name = "mToggleP4Menu";
			resources.ApplyResources(mToggleP4Menu, "mToggleP4Menu");
			mToggleP4Menu.Click += new System.EventHandler(mToggleP4MenuItem_Click);
			// 
			// mChangeClientSpecMenu
			// 
			mChangeClientSpecMenu.Name = "mChangeClientSpecMenu";
			resources.ApplyResources(mChangeClientSpecMenu, "mChangeClientSpecMenu");
			mChangeClientSpecMenu.Click += new System.EventHandler(OnChangeClientSpec);
			// 
			// mImportWorldMenuItem
			// 
			mImportWorldMenuItem.Name = "mImportWorldMenuItem";
			resources.ApplyResources(mImportWorldMenuItem, "mImportWorldMenuItem");
			mImportWorldMenuItem.Click += new System.EventHandler(OnImportWorld);
			// 
			// mP4CheckMenu
			// 
			mP4CheckMenu.Name = "mP4CheckMenu";
			resources.ApplyResources(mP4CheckMenu, "mP4CheckMenu");
			mP4CheckMenu.Click += new System.EventHandler(OnCheckP4Consistency);
			// 
			// mCheckOutLotsMC
			// 
			mCheckOutLotsMC.Name = "mCheckOutLotsMC";
			resources.ApplyResources(mCheckOutLotsMC, "mCheckOutLotsMC");
			mCheckOutLotsMC.Click += new System.EventHandler(OnCheckOutAllLots);
			// 
			// mCheckOutLayersMC
			// 
			mCheckOutLayersMC.Name = "mCheckOutLayersMC";
			resources.ApplyResources(mCheckOutLayersMC, "mCheckOutLayersMC");
			mCheckOutLayersMC.Click += new System.EventHandler(OnCheckOutAllLayers);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// mEditInGameMenuItem
			// 
			mEditInGameMenuItem.Name = "mEditInGameMenuItem";
			resources.ApplyResources(mEditInGameMenuItem, "mEditInGameMenuItem");
			mEditInGameMenuItem.Click += new System.EventHandler(OnEditInGame);
			// 
			// toolStripSeparator6
			// 
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
			// 
			// mSaveWorldMenuItem
			// 
			mSaveWorldMenuItem.Name = "mSaveWorldMenuItem";
			resources.ApplyResources(mSaveWorldMenuItem, "mSaveWorldMenuItem");
			mSaveWorldMenuItem.Click += new System.EventHandler(mMenu_File_SaveWorld_Click);
			// 
			// mSaveAsMenuItem
			// 
			mSaveAsMenuItem.Name = "mSaveAsMenuItem";
			resources.ApplyResources(mSaveAsMenuItem, "mSaveAsMenuItem");
			mSaveAsMenuItem.Click += new System.EventHandler(mMenu_File_SaveAs_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// mExitMenuItem
			// 
			mExitMenuItem.Name = "mExitMenuItem";
			resources.ApplyResources(mExitMenuItem, "mExitMenuItem");
			mExitMenuItem.Click += new System.EventHandler(mMenu_File_Exit_Click);
			// 
			// mViewStripMenuItem
			// 
			mViewStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			mBoundingBoxesMenuItem,
			mCustomBoundingBoxesMenuItem,
			mBackfaceCullMenuItem,
			mWireframeMenuItem,
			mShowChunkBoundariesMenuItem,
			mCullMenuItem,
			mShadowsMenuItem,
			mFogToolStripMenuItem,
			mEffectNamesMenuItem,
			mSpawnerNamesMenuItem,
			mTreeNamesMenuItem,
			this.toolStripSeparator4,
			mPauseGameTime,
			mTODMenuItem,
			mCloudChangeMenuItem,
			this.toolStripSeparator3,
			mLayersToolStripMenuItem,
			cameraSettingsToolStripMenuItem,
			this.toolStripSeparator7,
			mShowRoutingDataMenuItem,
			mRebuildRoutingDataMenuItem});
			mViewStripMenuItem.Name = "mViewStripMenuItem";
			resources.ApplyResources(mViewStripMenuItem, "mViewStripMenuItem");
			// 
			// mBoundingBoxesMenuItem
			// 
			mBoundingBoxesMenuItem.CheckOnClick = true;
			mBoundingBoxesMenuItem.Name = "mBoundingBoxesMenuItem";
			resources.ApplyResources(mBoundingBoxesMenuItem, "mBoundingBoxesMenuItem");
			mBoundingBoxesMenuItem.Click += new System.EventHandler(mMenu_ShowBoundingBoxes_Click);
			// 
			// mCustomBoundingBoxesMenuItem
			// 
			mCustomBoundingBoxesMenuItem.CheckOnClick = true;
			mCustomBoundingBoxesMenuItem.Name = "mCustomBoundingBoxesMenuItem";
			resources.ApplyResources(mCustomBoundingBoxesMenuItem, "mCustomBoundingBoxesMenuItem");
			mCustomBoundingBoxesMenuItem.Click += new System.EventHandler(mMenu_ShowCustomBoundingBoxes_Click);
			// 
			// mBackfaceCullMenuItem
			// 
			mBackfaceCullMenuItem.Checked = true;
			mBackfaceCullMenuItem.CheckOnClick = true;
			mBackfaceCullMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
			mBackfaceCullMenuItem.Name = "mBackfaceCullMenuItem";
			resources.ApplyResources(mBackfaceCullMenuItem, "mBackfaceCullMenuItem");
			mBackfaceCullMenuItem.Click += new System.EventHandler(mMenu_View_BackfaceCull_Click);
			// 
			// mWireframeMenuItem
			// 
			mWireframeMenuItem.CheckOnClick = true;
			mWireframeMenuItem.Name = "mWireframeMenuItem";
			resources.ApplyResources(mWireframeMenuItem, "mWireframeMenuItem");
			mWireframeMenuItem.Click += new System.EventHandler(mMenu_View_WireframeMode_Click);
			// 
			// mShowChunkBoundariesMenuItem
			// 
			mShowChunkBoundariesMenuItem.CheckOnClick = true;
			mShowChunkBoundariesMenuItem.Name = "mShowChunkBoundariesMenuItem";
			resources.ApplyResources(mShowChunkBoundariesMenuItem, "mShowChunkBoundariesMenuItem");
			mShowChunkBoundariesMenuItem.Click += new System.EventHandler(mMenu_View_ShowChunkBoundaries_Click);
			// 
			// mCullMenuItem
			// 
			mCullMenuItem.Checked = true;
			mCullMenuItem.CheckOnClick = true;
			mCullMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
			mCullMenuItem.Name = "mCullMenuItem";
			resources.ApplyResources(mCullMenuItem, "mCullMenuItem");
			mCullMenuItem.Click += new System.EventHandler(mMenu_View_Cull_Click);
			// 
			// mShadowsMenuItem
			// 
			mShadowsMenuItem.Checked = true;
			mShadowsMenuItem.CheckOnClick = true;
			mShadowsMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
			mShadowsMenuItem.Name = "mShadowsMenuItem";
			resources.ApplyResources(mShadowsMenuItem, "mShadowsMenuItem");
			mShadowsMenuItem.Click += new System.EventHandler(mShadowsMenuItem_Click);
			// 
			// mFogToolStripMenuItem
			// 
			mFogToolStripMenuItem.Checked = true;
			mFogToolStripMenuItem.CheckOnClick = true;
			mFogToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
			mFogToolStripMenuItem.Name = "mFogToolStripMenuItem";
			resources.ApplyResources(mFogToolStripMenuItem, "mFogToolStripMenuItem");
			mFogToolStripMenuItem.Click += new System.EventHandler(fogToolStripMenuItem_Click);
			// 
			// mEffectNamesMenuItem
			// 
			mEffectNamesMenuItem.CheckOnClick = true;
			mEffectNamesMenuItem.Name = "mEffectNamesMenuItem";
			resources.ApplyResources(mEffectNamesMenuItem, "mEffectNamesMenuItem");
			// 
			// mSpawnerNamesMenuItem
			// 
			mSpawnerNamesMenuItem.CheckOnClick = true;
			mSpawnerNamesMenuItem.Name = "mSpawnerNamesMenuItem";
			resources.ApplyResources(mSpawnerNamesMenuItem, "mSpawnerNamesMenuItem");
			// 
			// mTreeNamesMenuItem
			// 
			mTreeNamesMenuItem.CheckOnClick = true;
			mTreeNamesMenuItem.Name = "mTreeNamesMenuItem";
			resources.ApplyResources(mTreeNamesMenuItem, "mTreeNamesMenuItem");
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
			// 
			// mPauseGameTime
			// 
			mPauseGameTime.CheckOnClick = true;
			mPauseGameTime.Name = "mPauseGameTime";
			resources.ApplyResources(mPauseGameTime, "mPauseGameTime");
			// 
			// mTODMenuItem
			// 
			mTODMenuItem.Name = "mTODMenuItem";
			resources.ApplyResources(mTODMenuItem, "mTODMenuItem");
			mTODMenuItem.Click += new System.EventHandler(mMenu_View_time_Click);
			// 
			// mCloudChangeMenuItem
			// 
			mCloudChangeMenuItem.Name = "mCloudChangeMenuItem";
			resources.ApplyResources(mCloudChangeMenuItem, "mCloudChangeMenuItem");
			mCloudChangeMenuItem.Click += new System.EventHandler(mMenu_View_TriggerCloudChange_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
			// 
			// mLayersToolStripMenuItem
			// 
			mLayersToolStripMenuItem.Name = "mLayersToolStripMenuItem";
			resources.ApplyResources(mLayersToolStripMenuItem, "mLayersToolStripMenuItem");
			// 
			// cameraSettingsToolStripMenuItem
			// 
			cameraSettingsToolStripMenuItem.Name = "cameraSettingsToolStripMenuItem";
			resources.ApplyResources(cameraSettingsToolStripMenuItem, "cameraSettingsToolStripMenuItem");
			cameraSettingsToolStripMenuItem.Click += new System.EventHandler(cameraSettingsToolStripMenuItem_Click);
			// 
			// toolStripSeparator7
			// 
			this.toolStripSeparator7.Name = "toolStripSeparator7";
			resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
			// 
			// mShowRoutingDataMenuItem
			// 
			mShowRoutingDataMenuItem.CheckOnClick = true;
			mShowRoutingDataMenuItem.Name = "mShowRoutingDataMenuItem";
			resources.ApplyResources(mShowRoutingDataMenuItem, "mShowRoutingDataMenuItem");
			// 
			// mRebuildRoutingDataMenuItem
			// 
			mRebuildRoutingDataMenuItem.Name = "mRebuildRoutingDataMenuItem";
			resources.ApplyResources(mRebuildRoutingDataMenuItem, "mRebuildRoutingDataMenuItem");
			mRebuildRoutingDataMenuItem.Click += new System.EventHandler(mRebuildRoutingDataMenuItem_Click);
			// 
			// aboutToolStripMenuItem
			// 
			aboutToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			mHelpMenuItem,
			mVersionMenuItem,
			mCreditsMenuItem});
			aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
			resources.ApplyResources(aboutToolStripMenuItem, "aboutToolStripMenuItem");
			// 
			// mHelpMenuItem
			// 
			mHelpMenuItem.Name = "mHelpMenuItem";
			resources.ApplyResources(mHelpMenuItem, "mHelpMenuItem");
			mHelpMenuItem.Click += new System.EventHandler(HelpMenuItem_Click);
			// 
			// mVersionMenuItem
			// 
			mVersionMenuItem.Name = "mVersionMenuItem";
			resources.ApplyResources(mVersionMenuItem, "mVersionMenuItem");
			mVersionMenuItem.Click += new System.EventHandler(VersionMenuItem_Click);
			// 
			// mCreditsMenuItem
			// 
			mCreditsMenuItem.Name = "mCreditsMenuItem";
			resources.ApplyResources(mCreditsMenuItem, "mCreditsMenuItem");
			mCreditsMenuItem.Click += new System.EventHandler(CreditsMenuItem_Click);
			// 
			// mPropertyBrowser
			// 
			resources.ApplyResources(mPropertyBrowser, "mPropertyBrowser");
			mPropertyBrowser.Name = "mPropertyBrowser";
			mPropertyBrowser.ToolbarVisible = false;
			// 
			// mUtilitiesTabPanel
			// 
			mUtilitiesTabPanel.AllowDragReorder = false;
			mUtilitiesTabPanel.AllowDrop = false;
			mUtilitiesTabPanel.Appearance = Crownwood.DotNetMagic.Controls.VisualAppearance.MultiDocument;
			mUtilitiesTabPanel.BackColor = System.Drawing.Color.FromArgb(194,197,224);
			resources.ApplyResources(mUtilitiesTabPanel, "mUtilitiesTabPanel");
			mUtilitiesTabPanel.Name = "mUtilitiesTabPanel";
			mUtilitiesTabPanel.OfficeDockSides = false;
			mUtilitiesTabPanel.SelectedIndex = 0;
			mUtilitiesTabPanel.ShowArrows = false;
			mUtilitiesTabPanel.ShowClose = false;
			mUtilitiesTabPanel.ShowDropSelect = false;
			mUtilitiesTabPanel.ShrinkPagesToFit = true;
			mUtilitiesTabPanel.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
			mUtilitiesTab});
			mUtilitiesTabPanel.TextTips = true;
			// 
			// mUtilitiesTab
			// 
			this.mUtilitiesTab.Controls.Add(mUtilitiesToolBar);
			this.mUtilitiesTab.InactiveBackColor = System.Drawing.Color.Empty;
			this.mUtilitiesTab.InactiveTextBackColor = System.Drawing.Color.Empty;
			this.mUtilitiesTab.InactiveTextColor = System.Drawing.Color.Empty;
			resources.ApplyResources(mUtilitiesTab, "mUtilitiesTab");
			this.mUtilitiesTab.Name = "mUtilitiesTab";
			this.mUtilitiesTab.SelectBackColor = System.Drawing.Color.Empty;
			this.mUtilitiesTab.SelectTextBackColor = System.Drawing.Color.Empty;
			this.mUtilitiesTab.SelectTextColor = System.Drawing.Color.Empty;
			// 
			// mUtilitiesToolBar
			// 
			resources.ApplyResources(mUtilitiesToolBar, "mUtilitiesToolBar");
			mUtilitiesToolBar.BackColor = System.Drawing.Color.FromArgb(235,238,255);
			mUtilitiesToolBar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			mUtilitiesToolBar.ImageScalingSize = new System.Drawing.Size(38, 38);
			mUtilitiesToolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[]{
			mSelectButton,
			mMoveButton,
			mRotateButton,
			this.toolStripSeparator10,
			mUndoButton,
			mRedoButton,
			this.toolStripSeparator11,
			mSnapToGridModeButton,
			mEditinGameButton});
			mUtilitiesToolBar.Name = "mUtilitiesToolBar";
			// 
			// mSelectButton
			// 
			resources.ApplyResources(mSelectButton, "mSelectButton");
			mSelectButton.DefaultImage = global::WorldBuilderCS.Properties.Resources.select_object;
			mSelectButton.DisabledImage = global::WorldBuilderCS.Properties.Resources.select_object_di;
			mSelectButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			mSelectButton.HighlightedImage = global::WorldBuilderCS.Properties.Resources.select_object_hl;
			mSelectButton.Image = global::WorldBuilderCS.Properties.Resources.select_object_ac;
			mSelectButton.Name = "mSelectButton";
			mSelectButton.PressedImage = global::WorldBuilderCS.Properties.Resources.select_object_ac;
			mSelectButton.Pushed = true;
			mSelectButton.Click += new System.EventHandler(mSelectButton_Click);
			// 
			// mMoveButton
			// 
			resources.ApplyResources(mMoveButton, "mMoveButton");
			mMoveButton.DefaultImage = global::WorldBuilderCS.Properties.Resources.move_object;
			mMoveButton.DisabledImage = global::WorldBuilderCS.Properties.Resources.move_object_di;
			mMoveButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			mMoveButton.HighlightedImage = global::WorldBuilderCS.Properties.Resources.move_object_hl;
			mMoveButton.Image = global::WorldBuilderCS.Properties.Resources.move_object;
			mMoveButton.Name = "mMoveButton";
			mMoveButton.PressedImage = global::WorldBuilderCS.Properties.Resources.move_object_ac;
			mMoveButton.Pushed = false;
			mMoveButton.Click += new System.EventHandler(mMoveButton_Click);
			// 
			// mRotateButton
			// 
			resources.ApplyResources(mRotateButton, "mRotateButton");
			mRotateButton.DefaultImage = global::WorldBuilderCS.Properties.Resources.rotate_object;
			mRotateButton.DisabledImage = global::WorldBuilderCS.Properties.Resources.rotate_object_di;
			mRotateButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			mRotateButton.HighlightedImage = global::WorldBuilderCS.Properties.Resources.rotate_object_hl;
			mRotateButton.Image = global::WorldBuilderCS.Properties.Resources.rotate_object;
			mRotateButton.Name = "mRotateButton";
			mRotateButton.PressedImage = global::WorldBuilderCS.Properties.Resources.rotate_object_ac;
			mRotateButton.Pushed = false;
			mRotateButton.Click += new System.EventHandler(mRotateButton_Click);
			// 
			// toolStripSeparator10
			// 
			this.toolStripSeparator10.Name = "toolStripSeparator10";
			resources.ApplyResources(this.toolStripSeparator10, "toolStripSeparator10");
			// 
			// mUndoButton
			// 
			resources.ApplyResources(mUndoButton, "mUndoButton");
			mUndoButton.DefaultImage = global::WorldBuilderCS.Properties.Resources.undo;
			mUndoButton.DisabledImage = global::WorldBuilderCS.Properties.Resources.undo_di;
			mUndoButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			mUndoButton.HighlightedImage = global::WorldBuilderCS.Properties.Resources.undo_hl;
			mUndoButton.Image = global::WorldBuilderCS.Properties.Resources.undo_di;
			mUndoButton.Name = "mUndoButton";
			mUndoButton.PressedImage = global::WorldBuilderCS.Properties.Resources.undo_ac;
			mUndoButton.Click += new System.EventHandler(mUndoButton_Click);
			// 
			// mRedoButton
			// 
			resources.ApplyResources(mRedoButton, "mRedoButton");
			mRedoButton.DefaultImage = global::WorldBuilderCS.Properties.Resources.redo;
			mRedoButton.DisabledImage = global::WorldBuilderCS.Properties.Resources.redo_di;
			mRedoButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			mRedoButton.HighlightedImage = global::WorldBuilderCS.Properties.Resources.redo_hl;
			mRedoButton.Image = global::WorldBuilderCS.Properties.Resources.redo_di;
			mRedoButton.Name = "mRedoButton";
			mRedoButton.PressedImage = global::WorldBuilderCS.Properties.Resources.redo_ac;
			mRedoButton.Click += new System.EventHandler(mRedoButton_Click);
			// 
			// toolStripSeparator11
			// 
			this.toolStripSeparator11.Name = "toolStripSeparator11";
			resources.ApplyResources(this.toolStripSeparator11, "toolStripSeparator11");
			// 
			// mSnapToGridModeButton
			// 
			resources.ApplyResources(mSnapToGridModeButton, "mSnapToGridModeButton");
			mSnapToGridModeButton.DefaultImage = global::WorldBuilderCS.Properties.Resources.grid;
			mSnapToGridModeButton.DisabledImage = global::WorldBuilderCS.Properties.Resources.grid_di;
			mSnapToGridModeButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			mSnapToGridModeButton.HighlightedImage = global::WorldBuilderCS.Properties.Resources.grid_hl;
			mSnapToGridModeButton.Image = global::WorldBuilderCS.Properties.Resources.grid;
			mSnapToGridModeButton.Name = "mSnapToGridModeButton";
			mSnapToGridModeButton.PressedImage = global::WorldBuilderCS.Properties.Resources.grid_ac;
			mSnapToGridModeButton.Pushed = false;
			mSnapToGridModeButton.Click += new System.EventHandler(mSnapToGridModeButton_Click);
			// 
			// mEditinGameButton
			// 
			resources.ApplyResources(mEditinGameButton, "mEditinGameButton");
			mEditinGameButton.DefaultImage = global::WorldBuilderCS.Properties.Resources.edit_in_game;
			mEditinGameButton.DisabledImage = global::WorldBuilderCS.Properties.Resources.edit_in_game_di;
			mEditinGameButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			mEditinGameButton.HighlightedImage = global::WorldBuilderCS.Properties.Resources.edit_in_game_hl;
			mEditinGameButton.Image = global::WorldBuilderCS.Properties.Resources.edit_in_game;
			mEditinGameButton.Name = "mEditinGameButton";
			mEditinGameButton.PressedImage = global::WorldBuilderCS.Properties.Resources.edit_in_game_ac;
			mEditinGameButton.Click += new System.EventHandler(OnEditInGame);
			// 
			// splitContainer1
			// 
			resources.ApplyResources(splitContainer1, "splitContainer1");
			splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			splitContainer1.Panel1.Controls.Add(mUtilitiesTabPanel);
			// 
			// splitContainer1.Panel2
			// 
			splitContainer1.Panel2.Controls.Add(mToolsTabPanel);
			// 
			// mSearchableMetadataView
			// 
			mSearchableMetadataView.FilterLabelName = "Filter:";
			resources.ApplyResources(mSearchableMetadataView, "mSearchableMetadataView");
			mSearchableMetadataView.Name = "mSearchableMetadataView";
			// 
			// mWorldLayersControl
			// 
			mWorldLayersControl.AllowDrop = true;
			resources.ApplyResources(mWorldLayersControl, "mWorldLayersControl");
			mWorldLayersControl.Name = "mWorldLayersControl";
			// 
			// mRenderPanel
			// 
			mRenderPanel.AllowDrop = true;
			resources.ApplyResources(mRenderPanel, "mRenderPanel");
			mRenderPanel.Name = "mRenderPanel";
			mRenderPanel.SizeUpdatesLocked = false;
			mRenderPanel.DragOver += new System.Windows.Forms.DragEventHandler(mRenderPanel_DragOver);
			mRenderPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(mRenderPanel_MouseMove);
			mRenderPanel.DragDrop += new System.Windows.Forms.DragEventHandler(mRenderPanel_DragDrop);
			mRenderPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(mRenderPanel_MouseDown);
			mRenderPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(mRenderPanel_MouseUp);
			mRenderPanel.KeyDown += new System.Windows.Forms.KeyEventHandler(mRenderPanel_KeyDown);
			// 
			// WorldBuilderMainForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(mSearchableMetadataView);
			this.Controls.Add(splitContainer1);
			this.Controls.Add(mWorldLayersControl);
			this.Controls.Add(mRenderPanel);
			this.Controls.Add(mPropertyBrowser);
			this.Controls.Add(mMainStatusBar);
			this.Controls.Add(mMainMenuBar);
			this.KeyPreview = true;
			this.MainMenuStrip = mMainMenuBar;
			this.Name = "WorldBuilderMainForm";
			this.Shown += new System.EventHandler(WorldBuilderMainForm_Shown);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(mMainForm_KeyDown);
			mToolsTabPanel.ResumeLayout(false);
			this.mRoadsAndTreesTab.ResumeLayout(false);
			mRoadsAndTreesToolBar.ResumeLayout(false);
			mRoadsAndTreesToolBar.PerformLayout();
			this.mLotsTab.ResumeLayout(false);
			mLotsToolBar.ResumeLayout(false);
			mLotsToolBar.PerformLayout();
			this.mTerrainTab.ResumeLayout(false);
			mTerrainToolBar.ResumeLayout(false);
			mTerrainToolBar.PerformLayout();
			mMainMenuBar.ResumeLayout(false);
			mMainMenuBar.PerformLayout();
			mUtilitiesTabPanel.ResumeLayout(false);
			this.mUtilitiesTab.ResumeLayout(false);
			mUtilitiesToolBar.ResumeLayout(false);
			mUtilitiesToolBar.PerformLayout();
			splitContainer1.Panel1.ResumeLayout(false);
			splitContainer1.Panel2.ResumeLayout(false);
			splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}

namespace WorldBuilderCS
{
	partial class WorldBuilderMainForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private Crownwood.DotNetMagic.Controls.StatusBarControl mMainStatusBar;
		private Crownwood.DotNetMagic.Controls.StatusPanel mFirstStatusPanel;
		private Crownwood.DotNetMagic.Controls.StatusPanel mSecondStatusPanel;
		private Crownwood.DotNetMagic.Controls.TabControl mToolsTabPanel;
		private Crownwood.DotNetMagic.Controls.TabPage mRoadsAndTreesTab;
		private System.Windows.Forms.ToolStrip mRoadsAndTreesToolBar;
		private Controls.CAWBaseButtonControl mClusterTreesButton;
		private Controls.CAWBaseButtonControl mUnclusterTreesButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
		private Controls.CAWPushedButtonControl mRoadToolsButton;
		private Controls.CAWPushedButtonControl mGradingRoadToolButton;
		private Crownwood.DotNetMagic.Controls.TabPage mLotsTab;
		private System.Windows.Forms.ToolStrip mLotsToolBar;
		private Controls.CAWPushedButtonControl mNewLotButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
		private Controls.CAWPushedButtonControl mCloneLotButton;
		private Controls.CAWPushedButtonControl mFlattenLotButton;
		private Controls.CAWPushedButtonControl mConformEdgesButton;
		private Controls.CAWPushedButtonControl mSnapLotButton;
		private Crownwood.DotNetMagic.Controls.TabPage mTerrainTab;
		private System.Windows.Forms.ToolStrip mTerrainToolBar;
		private Controls.CAWPushedButtonControl mTerrainPaintingButton;
		private Controls.CAWPushedButtonControl mTerrainAutoPaintButton;
		private Controls.CAWPushedButtonControl mChangeSeaLevelButton;
		private Controls.CAWBaseButtonControl mExportHeightMapButton;
		private Controls.CAWBaseButtonControl mImportHeightMapButton;
		private Controls.CAWToggleButtonControl mVertexCountToolButton;
		private Controls.CAWToggleButtonControl mSceneStatisticsButton;
		private System.Windows.Forms.ToolStripButton mPondToolButton;
		private System.Windows.Forms.MenuStrip mMainMenuBar;
		private System.Windows.Forms.ToolStripMenuItem mFileStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem mNewWorldMenuItem;
		private System.Windows.Forms.ToolStripMenuItem mOpenWorldMenuItem;
		private System.Windows.Forms.ToolStripMenuItem mRecentFilesMenuItem;
		private System.Windows.Forms.ToolStripMenuItem mCloseWorldMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private System.Windows.Forms.ToolStripMenuItem mExportWorldMenu;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
		private System.Windows.Forms.ToolStripMenuItem mSourceControlMenu;
		private System.Windows.Forms.ToolStripMenuItem mToggleP4Menu;
		private System.Windows.Forms.ToolStripMenuItem mChangeClientSpecMenu;
		private System.Windows.Forms.ToolStripMenuItem mImportWorldMenuItem;
		private System.Windows.Forms.ToolStripMenuItem mP4CheckMenu;
		private System.Windows.Forms.ToolStripMenuItem mCheckOutLotsMC;
		private System.Windows.Forms.ToolStripMenuItem mCheckOutLayersMC;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem mEditInGameMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
		private System.Windows.Forms.ToolStripMenuItem mSaveWorldMenuItem;
		private System.Windows.Forms.ToolStripMenuItem mSaveAsMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem mExitMenuItem;
		private System.Windows.Forms.ToolStripMenuItem mViewStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem mBoundingBoxesMenuItem;
		private System.Windows.Forms.ToolStripMenuItem mCustomBoundingBoxesMenuItem;
		private System.Windows.Forms.ToolStripMenuItem mBackfaceCullMenuItem;
		private System.Windows.Forms.ToolStripMenuItem mWireframeMenuItem;
		private System.Windows.Forms.ToolStripMenuItem mShowChunkBoundariesMenuItem;
		private System.Windows.Forms.ToolStripMenuItem mCullMenuItem;
		private System.Windows.Forms.ToolStripMenuItem mShadowsMenuItem;
		private System.Windows.Forms.ToolStripMenuItem mFogToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem mEffectNamesMenuItem;
		private System.Windows.Forms.ToolStripMenuItem mSpawnerNamesMenuItem;
		private System.Windows.Forms.ToolStripMenuItem mTreeNamesMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripMenuItem mPauseGameTime;
		private System.Windows.Forms.ToolStripMenuItem mTODMenuItem;
		private System.Windows.Forms.ToolStripMenuItem mCloudChangeMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripMenuItem mLayersToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem cameraSettingsToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
		private System.Windows.Forms.ToolStripMenuItem mShowRoutingDataMenuItem;
		private System.Windows.Forms.ToolStripMenuItem mRebuildRoutingDataMenuItem;
		private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem mHelpMenuItem;
		private System.Windows.Forms.ToolStripMenuItem mVersionMenuItem;
		private System.Windows.Forms.ToolStripMenuItem mCreditsMenuItem;
		private System.Windows.Forms.PropertyGrid mPropertyBrowser;
		private Crownwood.DotNetMagic.Controls.TabControl mUtilitiesTabPanel;
		private Crownwood.DotNetMagic.Controls.TabPage mUtilitiesTab;
		private System.Windows.Forms.ToolStrip mUtilitiesToolBar;
		private Controls.CAWPushedButtonControl mSelectButton;
		private Controls.CAWPushedButtonControl mMoveButton;
		private Controls.CAWPushedButtonControl mRotateButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
		private Controls.CAWBaseButtonControl mUndoButton;
		private Controls.CAWBaseButtonControl mRedoButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
		private Controls.CAWToggleButtonControl mSnapToGridModeButton;
		private Controls.CAWBaseButtonControl mEditinGameButton;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private ToolUtil.SearchableTreeControl mSearchableMetadataView;
		private WorldLayersControl mWorldLayersControl;
		private WorldBuilderCS.RenderPanelEx mRenderPanel;
	}
}

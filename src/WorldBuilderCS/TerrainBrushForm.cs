/*
 * Hosts the terrain brush panel, which shows and edits the settings a PaintTerrainTool uses for
 * painting, sculpting, masking and routing-surface work. InitUI must be called with the tool
 * before any user interaction, because almost every handler reads mTool without a null check. The
 * selected tab index is cast straight to PaintTerrainTool.BrushMode, and a node's position in the
 * layer tree is used as the painting layer id (a byte, so 0–255). Layer add, edit and delete are
 * sent as undo commands to the main form, while the internal Add/Insert/Remove/UpdateLayerNode
 * methods let other code keep the tree in step. Brush values flow through BrushWrapper, whose
 * setters also refresh the preview controls, and text boxes and track bars write to each other
 * through their change handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using Sims3.CSHost;
using Sims3.SimIFace;
using Crownwood.DotNetMagic.Controls;
using TabControl = System.Windows.Forms.TabControl;
using TabPage = System.Windows.Forms.TabPage;

namespace WorldBuilderCS
{
	public sealed class TerrainBrushForm : Form
	{
		/// <summary>
		/// Used as the upper limit of the colour and routing-opacity track bars and as the colour
		/// that every tab change resets to; ColorMult maps it to a multiplier of 1.0.
		/// </summary>
		private const int kDefaultColorVal = 255;
		/// <summary>
		/// Appended by InitUI when a layer texture path taken from the terrain has no extension.
		/// </summary>
		private const string kDefaultTextureFileExt = ".tga";
		private const int kBaseLayerId = 0; // base layer is always terrain layer 0.
		/// <summary>
		/// Pixel size passed to WorldBuilderUtils.CreateThumbnail for every layer node image.
		/// </summary>
		private const int kLayerThumbnailSize = 64;

		#region Controls

		private System.ComponentModel.IContainer components;
		private SplitContainer splitContainer1;
		private SplitContainer splitContainer3;
		private ListView mBrushesListView;
		private GroupBox mBrushParamsGroupBox;
		private Label label1;
		private ComboBox mBrushShapeComboBox;
		private TrackBar mBrushSizeTrackBar;
		private Label label2;
		private TextBox mBrushSizeTextBox;
		private TrackBar mBrushFalloffTrackBar;
		private Label mFalloffLabel;
		private TextBox mBrushFalloffTextBox;
		private TrackBar mBrushOpacityTrackBar;
		private Label mOpacityLabel;
		private TextBox mBrushOpacityTextBox;
		private GroupBox groupBox1;
		private GroupBox groupBox2;
		private TabControl mToolModesTabControl;
		private TabPage tabPage1;
		private TabPage tabPage2;
		private TabPage tabPage3;
		private GroupBox groupBox3;
		private Button mLoadMaskButton;
		private Button mSaveMaskButton;
		private GroupBox groupBox4;
		private Button mInvertMaskButton;
		private Button mClearMaskButton;
		private ListView mSculptingModifiersListView;
		private OpenFileDialog mLoadMaskFileDialog;
		private SaveFileDialog mSaveMaskFileDialog;
		private SplitContainer splitContainer4;
		private GroupBox groupBox5;
		private CheckBox mGrayscaleCheckBox;
		private Label label5;
		private TrackBar mColorTrackBar;
		private TextBox mColorTextBox;
		private Button mAddBrushPresetButton;
		private ContextMenuStrip mBrushesContextMenuStrip;
		private ToolStripMenuItem mDeleteToolStripMenuItem;
		private ContextMenuStrip mLayersContextMenuStrip;
		private ToolStripMenuItem importToolStripMenuItem;
		private ToolStripMenuItem exportToolStripMenuItem;
		private OpenFileDialog mImportLayerFileDialog;
		private SaveFileDialog mExportLayerFileDialog;
		private CheckBox mCreateFromRoadCheckBox;
		private SplitContainer splitContainer2;
		private Button mAddLayerButton;
		private TreeControl mTerrainLayersTreeControl;
		private ToolStripMenuItem editToolStripMenuItem;
		private ToolStripMenuItem deleteToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator1;
		private TabPage tabPage4;
		private GroupBox groupBox6;
		private ListView mRoutingSurfaceListView;
		private SplitContainer splitContainer5;
		private Label mPaintColorLabel;
		private TextBox mPaintColorTextBox;
		private CheckBox mVisualizeLayerCheckBox;
		private CheckBox mPaintIndividualCheckBox;
		private TrackBar mPaintColorTrackBar;
		private BrushMaskImage mBrushMaskImage;
		private Label label4;
		private Label label3;
		private Panel mColorPanel;
		private Panel mOpacityPanel;
		private SplitContainer splitContainer6;
		private CheckBox mShowUnroutableCheckBox;
		private CheckBox mIncludeSteepnessCheckBox;
		private SplitContainer splitContainer7;
		private Label mRoutingOpacityLabel;
		private TrackBar mRoutableOpacityTrackBar;
		private CustomToolTip mToolTip;
		private Button mClearButton;
		private Button mAutoPaintButton;
		private Label mRoutingOpacityLabel2;
		private TrackBar mRoutableOpacityTrackBar2;

		#endregion // Controls

		/// <summary>
		/// Assigned only in InitUI; it stays null until then, and handlers that dereference it
		/// would fail if they ran earlier.
		/// </summary>
		private PaintTerrainTool mTool;
		/// <summary>
		/// Created in the constructor with default brush values and replaced when a preset is
		/// double-clicked; writes through this wrapper also update the preview controls.
		/// </summary>
		private BrushWrapper mCurBrush;
		/// <summary>
		/// Brush mode saved when layer visualization is switched on and restored when it or
		/// individual painting is toggled; it holds the enum's zero value until first saved.
		/// </summary>
		private PaintTerrainTool.BrushMode mPrevBrushMode;
		/// <summary>
		/// Tool colour captured when the mouse goes down on the paint colour bar, compared on mouse
		/// up.
		/// </summary>
		private int mTempPrevColor;
		/// <summary>
		/// Routing-opacity bar value remembered when leaving painting mode and restored on return;
		/// it is 0 until painting mode has been left once.
		/// </summary>
		private int mPrevOpacity;

		#region TerrainBrushForm

		/// <summary>
		/// Returned as the base Brush type; because BrushWrapper hides shape, fallOff and opacity
		/// with new, writes made through this reference reach the base members and do not refresh
		/// the preview controls.
		/// </summary>
		public TerrainBrushesManager.Brush CurBrush
		{
			get { return mCurBrush; }
		}

		/// <summary>
		/// These accessors exist so BrushWrapper's constructors can reach the preview controls it
		/// updates.
		/// </summary>
		internal BrushMaskImage BrushMaskImageCtrl
		{
			get { return mBrushMaskImage; }
		}

		internal Panel OpacityPanelCtrl
		{
			get { return mOpacityPanel; }
		}

		internal Panel ColorPanelCtrl
		{
			get { return mColorPanel; }
		}

		/// <summary>
		/// components owns the two context menus and the tooltip, so disposing it releases them
		/// with the form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout from resources and wires every handler. Ranges set here matter to the
		/// handlers: brush size runs 1–100, opacity and falloff 0–100, and colour and both
		/// routing-opacity bars 0–255. Both routing-opacity bars share one Scroll handler, and the
		/// four tab pages are added in the order that matches BrushMode values.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TerrainBrushForm));
			this.splitContainer1 = new SplitContainer();
			this.splitContainer3 = new SplitContainer();
			this.mToolModesTabControl = new TabControl();
			this.tabPage1 = new TabPage();
			this.groupBox1 = new GroupBox();
			this.splitContainer2 = new SplitContainer();
			this.mTerrainLayersTreeControl = new TreeControl();
			this.splitContainer5 = new SplitContainer();
			this.mClearButton = new Button();
			this.mAutoPaintButton = new Button();
			this.mAddLayerButton = new Button();
			this.mRoutingOpacityLabel = new Label();
			this.mRoutableOpacityTrackBar = new TrackBar();
			this.mVisualizeLayerCheckBox = new CheckBox();
			this.mPaintIndividualCheckBox = new CheckBox();
			this.mPaintColorTrackBar = new TrackBar();
			this.mPaintColorLabel = new Label();
			this.mPaintColorTextBox = new TextBox();
			this.tabPage2 = new TabPage();
			this.splitContainer6 = new SplitContainer();
			this.groupBox3 = new GroupBox();
			this.mSculptingModifiersListView = new ListView();
			this.mShowUnroutableCheckBox = new CheckBox();
			this.tabPage3 = new TabPage();
			this.splitContainer4 = new SplitContainer();
			this.groupBox4 = new GroupBox();
			this.mCreateFromRoadCheckBox = new CheckBox();
			this.mInvertMaskButton = new Button();
			this.mLoadMaskButton = new Button();
			this.mClearMaskButton = new Button();
			this.mSaveMaskButton = new Button();
			this.groupBox5 = new GroupBox();
			this.mColorTrackBar = new TrackBar();
			this.mColorTextBox = new TextBox();
			this.label5 = new Label();
			this.mGrayscaleCheckBox = new CheckBox();
			this.tabPage4 = new TabPage();
			this.groupBox6 = new GroupBox();
			this.splitContainer7 = new SplitContainer();
			this.mRoutingSurfaceListView = new ListView();
			this.mRoutingOpacityLabel2 = new Label();
			this.mRoutableOpacityTrackBar2 = new TrackBar();
			this.mIncludeSteepnessCheckBox = new CheckBox();
			this.groupBox2 = new GroupBox();
			this.mBrushesListView = new ListView();
			this.mBrushParamsGroupBox = new GroupBox();
			this.mColorPanel = new Panel();
			this.mOpacityPanel = new Panel();
			this.label4 = new Label();
			this.label3 = new Label();
			this.mBrushMaskImage = new BrushMaskImage();
			this.mAddBrushPresetButton = new Button();
			this.mBrushFalloffTrackBar = new TrackBar();
			this.mFalloffLabel = new Label();
			this.mBrushFalloffTextBox = new TextBox();
			this.mBrushOpacityTrackBar = new TrackBar();
			this.mOpacityLabel = new Label();
			this.mBrushOpacityTextBox = new TextBox();
			this.mBrushSizeTrackBar = new TrackBar();
			this.label2 = new Label();
			this.mBrushSizeTextBox = new TextBox();
			this.label1 = new Label();
			this.mBrushShapeComboBox = new ComboBox();
			this.mLoadMaskFileDialog = new OpenFileDialog();
			this.mSaveMaskFileDialog = new SaveFileDialog();
			this.mBrushesContextMenuStrip = new ContextMenuStrip(this.components);
			this.mDeleteToolStripMenuItem = new ToolStripMenuItem();
			this.mLayersContextMenuStrip = new ContextMenuStrip(this.components);
			this.editToolStripMenuItem = new ToolStripMenuItem();
			this.deleteToolStripMenuItem = new ToolStripMenuItem();
			this.toolStripSeparator1 = new ToolStripSeparator();
			this.importToolStripMenuItem = new ToolStripMenuItem();
			this.exportToolStripMenuItem = new ToolStripMenuItem();
			this.mImportLayerFileDialog = new OpenFileDialog();
			this.mExportLayerFileDialog = new SaveFileDialog();
			this.mToolTip = new CustomToolTip(this.components);
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.splitContainer3.Panel1.SuspendLayout();
			this.splitContainer3.Panel2.SuspendLayout();
			this.splitContainer3.SuspendLayout();
			this.mToolModesTabControl.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.splitContainer2.Panel1.SuspendLayout();
			this.splitContainer2.Panel2.SuspendLayout();
			this.splitContainer2.SuspendLayout();
			this.splitContainer5.Panel1.SuspendLayout();
			this.splitContainer5.Panel2.SuspendLayout();
			this.splitContainer5.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.mRoutableOpacityTrackBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.mPaintColorTrackBar)).BeginInit();
			this.tabPage2.SuspendLayout();
			this.splitContainer6.Panel1.SuspendLayout();
			this.splitContainer6.Panel2.SuspendLayout();
			this.splitContainer6.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.tabPage3.SuspendLayout();
			this.splitContainer4.Panel1.SuspendLayout();
			this.splitContainer4.Panel2.SuspendLayout();
			this.splitContainer4.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox5.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.mColorTrackBar)).BeginInit();
			this.tabPage4.SuspendLayout();
			this.groupBox6.SuspendLayout();
			this.splitContainer7.Panel1.SuspendLayout();
			this.splitContainer7.Panel2.SuspendLayout();
			this.splitContainer7.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.mRoutableOpacityTrackBar2)).BeginInit();
			this.groupBox2.SuspendLayout();
			this.mBrushParamsGroupBox.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.mBrushFalloffTrackBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.mBrushOpacityTrackBar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.mBrushSizeTrackBar)).BeginInit();
			this.mBrushesContextMenuStrip.SuspendLayout();
			this.mLayersContextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			resources.ApplyResources(this.splitContainer1, "splitContainer1");
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Panel1.Controls.Add(this.splitContainer3);
			this.splitContainer1.Panel2.Controls.Add(this.mBrushParamsGroupBox);
			// 
			// splitContainer3
			// 
			resources.ApplyResources(this.splitContainer3, "splitContainer3");
			this.splitContainer3.FixedPanel = FixedPanel.Panel1;
			this.splitContainer3.Name = "splitContainer3";
			this.splitContainer3.Panel1.Controls.Add(this.mToolModesTabControl);
			this.splitContainer3.Panel2.Controls.Add(this.groupBox2);
			// 
			// mToolModesTabControl
			// 
			resources.ApplyResources(this.mToolModesTabControl, "mToolModesTabControl");
			this.mToolModesTabControl.Controls.Add(this.tabPage1);
			this.mToolModesTabControl.Controls.Add(this.tabPage2);
			this.mToolModesTabControl.Controls.Add(this.tabPage3);
			this.mToolModesTabControl.Controls.Add(this.tabPage4);
			this.mToolModesTabControl.Multiline = true;
			this.mToolModesTabControl.Name = "mToolModesTabControl";
			this.mToolModesTabControl.SelectedIndex = 0;
			this.mToolModesTabControl.SelectedIndexChanged += new System.EventHandler(this.mToolModesTabControl_SelectedIndexChanged);
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.groupBox1);
			resources.ApplyResources(this.tabPage1, "tabPage1");
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.splitContainer2);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// splitContainer2
			// 
			resources.ApplyResources(this.splitContainer2, "splitContainer2");
			this.splitContainer2.FixedPanel = FixedPanel.Panel2;
			this.splitContainer2.Name = "splitContainer2";
			this.splitContainer2.Panel1.Controls.Add(this.mTerrainLayersTreeControl);
			this.splitContainer2.Panel2.Controls.Add(this.splitContainer5);
			// 
			// mTerrainLayersTreeControl
			// 
			this.mTerrainLayersTreeControl.AutoEdit = false;
			resources.ApplyResources(this.mTerrainLayersTreeControl, "mTerrainLayersTreeControl");
			this.mTerrainLayersTreeControl.FocusNode = null;
			this.mTerrainLayersTreeControl.HotBackColor = Color.Empty;
			this.mTerrainLayersTreeControl.HotForeColor = Color.Empty;
			this.mTerrainLayersTreeControl.Name = "mTerrainLayersTreeControl";
			this.mTerrainLayersTreeControl.SelectedNode = null;
			this.mTerrainLayersTreeControl.SelectedNoFocusBackColor = SystemColors.Control;
			this.mTerrainLayersTreeControl.SelectMode = SelectMode.Single;
			this.mTerrainLayersTreeControl.VerticalGranularity = VerticalGranularity.Node;
			this.mTerrainLayersTreeControl.MouseUp += new MouseEventHandler(this.mTerrainLayersTreeControl_MouseUp);
			this.mTerrainLayersTreeControl.AfterSelect += new NodeEventHandler(this.mTerrainLayersTreeControl_AfterSelect);
			// 
			// splitContainer5
			// 
			resources.ApplyResources(this.splitContainer5, "splitContainer5");
			this.splitContainer5.FixedPanel = FixedPanel.Panel1;
			this.splitContainer5.Name = "splitContainer5";
			this.splitContainer5.Panel1.Controls.Add(this.mClearButton);
			this.splitContainer5.Panel1.Controls.Add(this.mAutoPaintButton);
			this.splitContainer5.Panel1.Controls.Add(this.mAddLayerButton);
			this.splitContainer5.Panel2.Controls.Add(this.mRoutingOpacityLabel);
			this.splitContainer5.Panel2.Controls.Add(this.mRoutableOpacityTrackBar);
			this.splitContainer5.Panel2.Controls.Add(this.mVisualizeLayerCheckBox);
			this.splitContainer5.Panel2.Controls.Add(this.mPaintIndividualCheckBox);
			this.splitContainer5.Panel2.Controls.Add(this.mPaintColorTrackBar);
			this.splitContainer5.Panel2.Controls.Add(this.mPaintColorLabel);
			this.splitContainer5.Panel2.Controls.Add(this.mPaintColorTextBox);
			// 
			// mClearButton
			// 
			resources.ApplyResources(this.mClearButton, "mClearButton");
			this.mClearButton.AutoEllipsis = true;
			this.mClearButton.Name = "mClearButton";
			this.mClearButton.UseVisualStyleBackColor = true;
			this.mClearButton.Click += new System.EventHandler(this.mClearButton_Click);
			// 
			// mAutoPaintButton
			// 
			resources.ApplyResources(this.mAutoPaintButton, "mAutoPaintButton");
			this.mAutoPaintButton.AutoEllipsis = true;
			this.mAutoPaintButton.Name = "mAutoPaintButton";
			this.mAutoPaintButton.UseVisualStyleBackColor = true;
			this.mAutoPaintButton.Click += new System.EventHandler(this.mAutoPaintButton_Click);
			// 
			// mAddLayerButton
			// 
			this.mAddLayerButton.AutoEllipsis = true;
			resources.ApplyResources(this.mAddLayerButton, "mAddLayerButton");
			this.mAddLayerButton.Name = "mAddLayerButton";
			this.mToolTip.SetToolTip(this.mAddLayerButton, resources.GetString("mAddLayerButton.ToolTip"));
			this.mAddLayerButton.UseVisualStyleBackColor = true;
			this.mAddLayerButton.Click += new System.EventHandler(this.mAddLayerButton_Click);
			// 
			// mRoutingOpacityLabel
			// 
			this.mRoutingOpacityLabel.AutoEllipsis = true;
			resources.ApplyResources(this.mRoutingOpacityLabel, "mRoutingOpacityLabel");
			this.mRoutingOpacityLabel.Name = "mRoutingOpacityLabel";
			// 
			// mRoutableOpacityTrackBar
			// 
			resources.ApplyResources(this.mRoutableOpacityTrackBar, "mRoutableOpacityTrackBar");
			this.mRoutableOpacityTrackBar.Maximum = kDefaultColorVal;
			this.mRoutableOpacityTrackBar.Name = "mRoutableOpacityTrackBar";
			this.mRoutableOpacityTrackBar.TickStyle = TickStyle.None;
			this.mRoutableOpacityTrackBar.Scroll += new System.EventHandler(this.mRoutableOpacityTrackBar_Scroll);
			// 
			// mVisualizeLayerCheckBox
			// 
			resources.ApplyResources(this.mVisualizeLayerCheckBox, "mVisualizeLayerCheckBox");
			this.mVisualizeLayerCheckBox.AutoCheck = false;
			this.mVisualizeLayerCheckBox.AutoEllipsis = true;
			this.mVisualizeLayerCheckBox.Name = "mVisualizeLayerCheckBox";
			this.mVisualizeLayerCheckBox.UseVisualStyleBackColor = true;
			this.mVisualizeLayerCheckBox.Click += new System.EventHandler(this.mVisualizeLayerCheckBox_Click);
			// 
			// mPaintIndividualCheckBox
			// 
			resources.ApplyResources(this.mPaintIndividualCheckBox, "mPaintIndividualCheckBox");
			this.mPaintIndividualCheckBox.AutoCheck = false;
			this.mPaintIndividualCheckBox.AutoEllipsis = true;
			this.mPaintIndividualCheckBox.Name = "mPaintIndividualCheckBox";
			this.mPaintIndividualCheckBox.UseVisualStyleBackColor = true;
			this.mPaintIndividualCheckBox.Click += new System.EventHandler(this.mPaintIndividualCheckBox_Click);
			// 
			// mPaintColorTrackBar
			// 
			resources.ApplyResources(this.mPaintColorTrackBar, "mPaintColorTrackBar");
			this.mPaintColorTrackBar.Maximum = kDefaultColorVal;
			this.mPaintColorTrackBar.Name = "mPaintColorTrackBar";
			this.mPaintColorTrackBar.TickStyle = TickStyle.None;
			this.mPaintColorTrackBar.Scroll += new System.EventHandler(this.mPaintColorTrackBar_Scroll);
			this.mPaintColorTrackBar.MouseDown += new MouseEventHandler(this.mPaintColorTrackBar_MouseDown);
			this.mPaintColorTrackBar.MouseUp += new MouseEventHandler(this.mPaintColorTrackBar_MouseUp);
			// 
			// mPaintColorLabel
			// 
			this.mPaintColorLabel.AutoEllipsis = true;
			resources.ApplyResources(this.mPaintColorLabel, "mPaintColorLabel");
			this.mPaintColorLabel.Name = "mPaintColorLabel";
			// 
			// mPaintColorTextBox
			// 
			resources.ApplyResources(this.mPaintColorTextBox, "mPaintColorTextBox");
			this.mPaintColorTextBox.Name = "mPaintColorTextBox";
			this.mPaintColorTextBox.TextChanged += new System.EventHandler(this.mPaintColorTextBox_TextChanged);
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.splitContainer6);
			resources.ApplyResources(this.tabPage2, "tabPage2");
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// splitContainer6
			// 
			resources.ApplyResources(this.splitContainer6, "splitContainer6");
			this.splitContainer6.FixedPanel = FixedPanel.Panel2;
			this.splitContainer6.Name = "splitContainer6";
			this.splitContainer6.Panel1.Controls.Add(this.groupBox3);
			this.splitContainer6.Panel2.Controls.Add(this.mShowUnroutableCheckBox);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.mSculptingModifiersListView);
			resources.ApplyResources(this.groupBox3, "groupBox3");
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.TabStop = false;
			// 
			// mSculptingModifiersListView
			// 
			resources.ApplyResources(this.mSculptingModifiersListView, "mSculptingModifiersListView");
			this.mSculptingModifiersListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			this.mSculptingModifiersListView.HideSelection = false;
			this.mSculptingModifiersListView.MultiSelect = false;
			this.mSculptingModifiersListView.Name = "mSculptingModifiersListView";
			this.mSculptingModifiersListView.Sorting = SortOrder.Ascending;
			this.mSculptingModifiersListView.UseCompatibleStateImageBehavior = false;
			this.mSculptingModifiersListView.View = View.List;
			// 
			// mShowUnroutableCheckBox
			// 
			resources.ApplyResources(this.mShowUnroutableCheckBox, "mShowUnroutableCheckBox");
			this.mShowUnroutableCheckBox.AutoCheck = false;
			this.mShowUnroutableCheckBox.Name = "mShowUnroutableCheckBox";
			this.mShowUnroutableCheckBox.UseVisualStyleBackColor = true;
			this.mShowUnroutableCheckBox.Click += new System.EventHandler(this.mShowUnroutableCheckBox_Clicked);
			// 
			// tabPage3
			// 
			this.tabPage3.Controls.Add(this.splitContainer4);
			resources.ApplyResources(this.tabPage3, "tabPage3");
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.UseVisualStyleBackColor = true;
			// 
			// splitContainer4
			// 
			resources.ApplyResources(this.splitContainer4, "splitContainer4");
			this.splitContainer4.FixedPanel = FixedPanel.Panel1;
			this.splitContainer4.Name = "splitContainer4";
			this.splitContainer4.Panel1.Controls.Add(this.groupBox4);
			this.splitContainer4.Panel2.Controls.Add(this.groupBox5);
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.mCreateFromRoadCheckBox);
			this.groupBox4.Controls.Add(this.mInvertMaskButton);
			this.groupBox4.Controls.Add(this.mLoadMaskButton);
			this.groupBox4.Controls.Add(this.mClearMaskButton);
			this.groupBox4.Controls.Add(this.mSaveMaskButton);
			resources.ApplyResources(this.groupBox4, "groupBox4");
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.TabStop = false;
			// 
			// mCreateFromRoadCheckBox
			// 
			resources.ApplyResources(this.mCreateFromRoadCheckBox, "mCreateFromRoadCheckBox");
			this.mCreateFromRoadCheckBox.AutoEllipsis = true;
			this.mCreateFromRoadCheckBox.Name = "mCreateFromRoadCheckBox";
			this.mCreateFromRoadCheckBox.UseVisualStyleBackColor = true;
			this.mCreateFromRoadCheckBox.CheckedChanged += new System.EventHandler(this.mCreateFromRoadCheckBox_CheckedChanged);
			// 
			// mInvertMaskButton
			// 
			resources.ApplyResources(this.mInvertMaskButton, "mInvertMaskButton");
			this.mInvertMaskButton.AutoEllipsis = true;
			this.mInvertMaskButton.Name = "mInvertMaskButton";
			this.mToolTip.SetToolTip(this.mInvertMaskButton, resources.GetString("mInvertMaskButton.ToolTip"));
			this.mInvertMaskButton.UseVisualStyleBackColor = true;
			this.mInvertMaskButton.Click += new System.EventHandler(this.mInvertMaskButton_Click);
			// 
			// mLoadMaskButton
			// 
			resources.ApplyResources(this.mLoadMaskButton, "mLoadMaskButton");
			this.mLoadMaskButton.AutoEllipsis = true;
			this.mLoadMaskButton.Name = "mLoadMaskButton";
			this.mToolTip.SetToolTip(this.mLoadMaskButton, resources.GetString("mLoadMaskButton.ToolTip"));
			this.mLoadMaskButton.UseVisualStyleBackColor = true;
			this.mLoadMaskButton.Click += new System.EventHandler(this.mLoadMaskButton_Click);
			// 
			// mClearMaskButton
			// 
			this.mClearMaskButton.AutoEllipsis = true;
			resources.ApplyResources(this.mClearMaskButton, "mClearMaskButton");
			this.mClearMaskButton.Name = "mClearMaskButton";
			this.mToolTip.SetToolTip(this.mClearMaskButton, resources.GetString("mClearMaskButton.ToolTip"));
			this.mClearMaskButton.UseVisualStyleBackColor = true;
			this.mClearMaskButton.Click += new System.EventHandler(this.mClearMaskButton_Click);
			// 
			// mSaveMaskButton
			// 
			this.mSaveMaskButton.AutoEllipsis = true;
			resources.ApplyResources(this.mSaveMaskButton, "mSaveMaskButton");
			this.mSaveMaskButton.Name = "mSaveMaskButton";
			this.mToolTip.SetToolTip(this.mSaveMaskButton, resources.GetString("mSaveMaskButton.ToolTip"));
			this.mSaveMaskButton.UseVisualStyleBackColor = true;
			this.mSaveMaskButton.Click += new System.EventHandler(this.mSaveMaskButton_Click);
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.Add(this.mColorTrackBar);
			this.groupBox5.Controls.Add(this.mColorTextBox);
			this.groupBox5.Controls.Add(this.label5);
			this.groupBox5.Controls.Add(this.mGrayscaleCheckBox);
			resources.ApplyResources(this.groupBox5, "groupBox5");
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.TabStop = false;
			// 
			// mColorTrackBar
			// 
			resources.ApplyResources(this.mColorTrackBar, "mColorTrackBar");
			this.mColorTrackBar.Maximum = kDefaultColorVal;
			this.mColorTrackBar.Name = "mColorTrackBar";
			this.mColorTrackBar.TickStyle = TickStyle.None;
			this.mColorTrackBar.Scroll += new System.EventHandler(this.mColorTrackBar_Scroll);
			// 
			// mColorTextBox
			// 
			resources.ApplyResources(this.mColorTextBox, "mColorTextBox");
			this.mColorTextBox.Name = "mColorTextBox";
			this.mColorTextBox.TextChanged += new System.EventHandler(this.mColorTextBox_TextChanged);
			// 
			// label5
			// 
			this.label5.AutoEllipsis = true;
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// mGrayscaleCheckBox
			// 
			resources.ApplyResources(this.mGrayscaleCheckBox, "mGrayscaleCheckBox");
			this.mGrayscaleCheckBox.AutoCheck = false;
			this.mGrayscaleCheckBox.AutoEllipsis = true;
			this.mGrayscaleCheckBox.Name = "mGrayscaleCheckBox";
			this.mGrayscaleCheckBox.UseVisualStyleBackColor = true;
			this.mGrayscaleCheckBox.Click += new System.EventHandler(this.mGrayScaleCheckBox_Click);
			// 
			// tabPage4
			// 
			this.tabPage4.Controls.Add(this.groupBox6);
			resources.ApplyResources(this.tabPage4, "tabPage4");
			this.tabPage4.Name = "tabPage4";
			this.tabPage4.UseVisualStyleBackColor = true;
			// 
			// groupBox6
			// 
			this.groupBox6.Controls.Add(this.splitContainer7);
			resources.ApplyResources(this.groupBox6, "groupBox6");
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.TabStop = false;
			// 
			// splitContainer7
			// 
			resources.ApplyResources(this.splitContainer7, "splitContainer7");
			this.splitContainer7.FixedPanel = FixedPanel.Panel2;
			this.splitContainer7.Name = "splitContainer7";
			this.splitContainer7.Panel1.Controls.Add(this.mRoutingSurfaceListView);
			this.splitContainer7.Panel2.Controls.Add(this.mRoutingOpacityLabel2);
			this.splitContainer7.Panel2.Controls.Add(this.mRoutableOpacityTrackBar2);
			this.splitContainer7.Panel2.Controls.Add(this.mIncludeSteepnessCheckBox);
			// 
			// mRoutingSurfaceListView
			// 
			resources.ApplyResources(this.mRoutingSurfaceListView, "mRoutingSurfaceListView");
			this.mRoutingSurfaceListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
			this.mRoutingSurfaceListView.HideSelection = false;
			this.mRoutingSurfaceListView.MultiSelect = false;
			this.mRoutingSurfaceListView.Name = "mRoutingSurfaceListView";
			this.mRoutingSurfaceListView.UseCompatibleStateImageBehavior = false;
			this.mRoutingSurfaceListView.View = View.List;
			// 
			// mRoutingOpacityLabel2
			// 
			this.mRoutingOpacityLabel2.AutoEllipsis = true;
			resources.ApplyResources(this.mRoutingOpacityLabel2, "mRoutingOpacityLabel2");
			this.mRoutingOpacityLabel2.Name = "mRoutingOpacityLabel2";
			// 
			// mRoutableOpacityTrackBar2
			// 
			resources.ApplyResources(this.mRoutableOpacityTrackBar2, "mRoutableOpacityTrackBar2");
			this.mRoutableOpacityTrackBar2.Maximum = kDefaultColorVal;
			this.mRoutableOpacityTrackBar2.Name = "mRoutableOpacityTrackBar2";
			this.mRoutableOpacityTrackBar2.TickStyle = TickStyle.None;
			this.mRoutableOpacityTrackBar2.Scroll += new System.EventHandler(this.mRoutableOpacityTrackBar_Scroll);
			// 
			// mIncludeSteepnessCheckBox
			// 
			this.mIncludeSteepnessCheckBox.AutoCheck = false;
			resources.ApplyResources(this.mIncludeSteepnessCheckBox, "mIncludeSteepnessCheckBox");
			this.mIncludeSteepnessCheckBox.Name = "mIncludeSteepnessCheckBox";
			this.mIncludeSteepnessCheckBox.UseVisualStyleBackColor = true;
			this.mIncludeSteepnessCheckBox.Click += new System.EventHandler(this.mIncludeSteepnessCheckBox_Click);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.mBrushesListView);
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// mBrushesListView
			// 
			resources.ApplyResources(this.mBrushesListView, "mBrushesListView");
			this.mBrushesListView.HideSelection = false;
			this.mBrushesListView.MultiSelect = false;
			this.mBrushesListView.Name = "mBrushesListView";
			this.mBrushesListView.UseCompatibleStateImageBehavior = false;
			this.mBrushesListView.View = View.List;
			this.mBrushesListView.DoubleClick += new System.EventHandler(this.mBrushesListView_DoubleClick);
			this.mBrushesListView.MouseUp += new MouseEventHandler(this.mBrushesListView_MouseUp);
			// 
			// mBrushParamsGroupBox
			// 
			this.mBrushParamsGroupBox.Controls.Add(this.mColorPanel);
			this.mBrushParamsGroupBox.Controls.Add(this.mOpacityPanel);
			this.mBrushParamsGroupBox.Controls.Add(this.label4);
			this.mBrushParamsGroupBox.Controls.Add(this.label3);
			this.mBrushParamsGroupBox.Controls.Add(this.mBrushMaskImage);
			this.mBrushParamsGroupBox.Controls.Add(this.mAddBrushPresetButton);
			this.mBrushParamsGroupBox.Controls.Add(this.mBrushFalloffTrackBar);
			this.mBrushParamsGroupBox.Controls.Add(this.mFalloffLabel);
			this.mBrushParamsGroupBox.Controls.Add(this.mBrushFalloffTextBox);
			this.mBrushParamsGroupBox.Controls.Add(this.mBrushOpacityTrackBar);
			this.mBrushParamsGroupBox.Controls.Add(this.mOpacityLabel);
			this.mBrushParamsGroupBox.Controls.Add(this.mBrushOpacityTextBox);
			this.mBrushParamsGroupBox.Controls.Add(this.mBrushSizeTrackBar);
			this.mBrushParamsGroupBox.Controls.Add(this.label2);
			this.mBrushParamsGroupBox.Controls.Add(this.mBrushSizeTextBox);
			this.mBrushParamsGroupBox.Controls.Add(this.label1);
			this.mBrushParamsGroupBox.Controls.Add(this.mBrushShapeComboBox);
			resources.ApplyResources(this.mBrushParamsGroupBox, "mBrushParamsGroupBox");
			this.mBrushParamsGroupBox.Name = "mBrushParamsGroupBox";
			this.mBrushParamsGroupBox.TabStop = false;
			// 
			// mColorPanel
			// 
			resources.ApplyResources(this.mColorPanel, "mColorPanel");
			this.mColorPanel.BackColor = Color.Black;
			this.mColorPanel.BorderStyle = BorderStyle.FixedSingle;
			this.mColorPanel.Name = "mColorPanel";
			// 
			// mOpacityPanel
			// 
			resources.ApplyResources(this.mOpacityPanel, "mOpacityPanel");
			this.mOpacityPanel.BackColor = Color.Black;
			this.mOpacityPanel.BorderStyle = BorderStyle.FixedSingle;
			this.mOpacityPanel.Name = "mOpacityPanel";
			// 
			// label4
			// 
			this.label4.AutoEllipsis = true;
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// label3
			// 
			this.label3.AutoEllipsis = true;
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// mBrushMaskImage
			// 
			this.mBrushMaskImage.BackColor = Color.Black;
			this.mBrushMaskImage.BorderStyle = BorderStyle.FixedSingle;
			this.mBrushMaskImage.Falloff = 100u;
			this.mBrushMaskImage.ForeColor = Color.White;
			resources.ApplyResources(this.mBrushMaskImage, "mBrushMaskImage");
			this.mBrushMaskImage.Name = "mBrushMaskImage";
			this.mBrushMaskImage.Shape = TerrainBrushesManager.Brush.Shape.kCircle;
			// 
			// mAddBrushPresetButton
			// 
			resources.ApplyResources(this.mAddBrushPresetButton, "mAddBrushPresetButton");
			this.mAddBrushPresetButton.Image = WorldBuilderCS.Properties.Resources.addBrushPreset;
			this.mAddBrushPresetButton.Name = "mAddBrushPresetButton";
			this.mToolTip.SetToolTip(this.mAddBrushPresetButton, resources.GetString("mAddBrushPresetButton.ToolTip"));
			this.mAddBrushPresetButton.UseVisualStyleBackColor = true;
			this.mAddBrushPresetButton.Click += new System.EventHandler(this.mAddBrushPresetButton_Click);
			// 
			// mBrushFalloffTrackBar
			// 
			resources.ApplyResources(this.mBrushFalloffTrackBar, "mBrushFalloffTrackBar");
			this.mBrushFalloffTrackBar.Maximum = 100;
			this.mBrushFalloffTrackBar.Name = "mBrushFalloffTrackBar";
			this.mBrushFalloffTrackBar.TickStyle = TickStyle.None;
			this.mBrushFalloffTrackBar.Scroll += new System.EventHandler(this.mBrushFalloffTrackBar_Scroll);
			// 
			// mFalloffLabel
			// 
			this.mFalloffLabel.AutoEllipsis = true;
			resources.ApplyResources(this.mFalloffLabel, "mFalloffLabel");
			this.mFalloffLabel.Name = "mFalloffLabel";
			// 
			// mBrushFalloffTextBox
			// 
			resources.ApplyResources(this.mBrushFalloffTextBox, "mBrushFalloffTextBox");
			this.mBrushFalloffTextBox.Name = "mBrushFalloffTextBox";
			this.mBrushFalloffTextBox.TextChanged += new System.EventHandler(this.mBrushFalloffTextBox_TextChanged);
			// 
			// mBrushOpacityTrackBar
			// 
			resources.ApplyResources(this.mBrushOpacityTrackBar, "mBrushOpacityTrackBar");
			this.mBrushOpacityTrackBar.Maximum = 100;
			this.mBrushOpacityTrackBar.Name = "mBrushOpacityTrackBar";
			this.mBrushOpacityTrackBar.TickStyle = TickStyle.None;
			this.mBrushOpacityTrackBar.Scroll += new System.EventHandler(this.mBrushOpacityTrackBar_Scroll);
			// 
			// mOpacityLabel
			// 
			this.mOpacityLabel.AutoEllipsis = true;
			resources.ApplyResources(this.mOpacityLabel, "mOpacityLabel");
			this.mOpacityLabel.Name = "mOpacityLabel";
			// 
			// mBrushOpacityTextBox
			// 
			resources.ApplyResources(this.mBrushOpacityTextBox, "mBrushOpacityTextBox");
			this.mBrushOpacityTextBox.Name = "mBrushOpacityTextBox";
			this.mBrushOpacityTextBox.TextChanged += new System.EventHandler(this.mBrushOpacityTextBox_TextChanged);
			// 
			// mBrushSizeTrackBar
			// 
			resources.ApplyResources(this.mBrushSizeTrackBar, "mBrushSizeTrackBar");
			this.mBrushSizeTrackBar.Maximum = 100;
			this.mBrushSizeTrackBar.Minimum = 1;
			this.mBrushSizeTrackBar.Name = "mBrushSizeTrackBar";
			this.mBrushSizeTrackBar.TickStyle = TickStyle.None;
			this.mBrushSizeTrackBar.Value = 1;
			this.mBrushSizeTrackBar.Scroll += new System.EventHandler(this.mBrushSizeTrackBar_Scroll);
			// 
			// label2
			// 
			this.label2.AutoEllipsis = true;
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// mBrushSizeTextBox
			// 
			resources.ApplyResources(this.mBrushSizeTextBox, "mBrushSizeTextBox");
			this.mBrushSizeTextBox.Name = "mBrushSizeTextBox";
			this.mBrushSizeTextBox.TextChanged += new System.EventHandler(this.mBrushSizeTextBox_TextChanged);
			// 
			// label1
			// 
			this.label1.AutoEllipsis = true;
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// mBrushShapeComboBox
			// 
			resources.ApplyResources(this.mBrushShapeComboBox, "mBrushShapeComboBox");
			this.mBrushShapeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.mBrushShapeComboBox.FormattingEnabled = true;
			this.mBrushShapeComboBox.Name = "mBrushShapeComboBox";
			this.mBrushShapeComboBox.SelectedIndexChanged += new System.EventHandler(this.mBrushShapeComboBox_SelectedIndexChanged);
			// 
			// mLoadMaskFileDialog
			// 
			this.mLoadMaskFileDialog.DefaultExt = "png";
			resources.ApplyResources(this.mLoadMaskFileDialog, "mLoadMaskFileDialog");
			// 
			// mSaveMaskFileDialog
			// 
			this.mSaveMaskFileDialog.DefaultExt = "png";
			resources.ApplyResources(this.mSaveMaskFileDialog, "mSaveMaskFileDialog");
			// 
			// mBrushesContextMenuStrip
			// 
			resources.ApplyResources(this.mBrushesContextMenuStrip, "mBrushesContextMenuStrip");
			this.mBrushesContextMenuStrip.Items.AddRange(new ToolStripItem[] {
				this.mDeleteToolStripMenuItem});
			this.mBrushesContextMenuStrip.Name = "contextMenuStrip1";
			this.mBrushesContextMenuStrip.RenderMode = ToolStripRenderMode.System;
			this.mBrushesContextMenuStrip.ShowImageMargin = false;
			// 
			// mDeleteToolStripMenuItem
			// 
			this.mDeleteToolStripMenuItem.Name = "mDeleteToolStripMenuItem";
			resources.ApplyResources(this.mDeleteToolStripMenuItem, "mDeleteToolStripMenuItem");
			this.mDeleteToolStripMenuItem.Click += new System.EventHandler(this.mDeleteToolStripMenuItem_Click);
			// 
			// mLayersContextMenuStrip
			// 
			this.mLayersContextMenuStrip.Items.AddRange(new ToolStripItem[] {
				this.editToolStripMenuItem,
				this.deleteToolStripMenuItem,
				this.toolStripSeparator1,
				this.importToolStripMenuItem,
				this.exportToolStripMenuItem});
			this.mLayersContextMenuStrip.Name = "mLayersContextMenuStrip";
			this.mLayersContextMenuStrip.RenderMode = ToolStripRenderMode.System;
			this.mLayersContextMenuStrip.ShowImageMargin = false;
			resources.ApplyResources(this.mLayersContextMenuStrip, "mLayersContextMenuStrip");
			// 
			// editToolStripMenuItem
			// 
			this.editToolStripMenuItem.Name = "editToolStripMenuItem";
			resources.ApplyResources(this.editToolStripMenuItem, "editToolStripMenuItem");
			this.editToolStripMenuItem.Click += new System.EventHandler(this.editToolStripMenuItem_Click);
			// 
			// deleteToolStripMenuItem
			// 
			this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
			resources.ApplyResources(this.deleteToolStripMenuItem, "deleteToolStripMenuItem");
			this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// importToolStripMenuItem
			// 
			this.importToolStripMenuItem.Name = "importToolStripMenuItem";
			resources.ApplyResources(this.importToolStripMenuItem, "importToolStripMenuItem");
			this.importToolStripMenuItem.Click += new System.EventHandler(this.importToolStripMenuItem_Click);
			// 
			// exportToolStripMenuItem
			// 
			this.exportToolStripMenuItem.Name = "exportToolStripMenuItem";
			resources.ApplyResources(this.exportToolStripMenuItem, "exportToolStripMenuItem");
			this.exportToolStripMenuItem.Click += new System.EventHandler(this.exportToolStripMenuItem_Click);
			// 
			// mImportLayerFileDialog
			// 
			this.mImportLayerFileDialog.DefaultExt = "png";
			resources.ApplyResources(this.mImportLayerFileDialog, "mImportLayerFileDialog");
			// 
			// mExportLayerFileDialog
			// 
			this.mExportLayerFileDialog.DefaultExt = "png";
			resources.ApplyResources(this.mExportLayerFileDialog, "mExportLayerFileDialog");
			// 
			// TerrainBrushForm
			// 
			this.AutoScaleMode = AutoScaleMode.None;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.splitContainer1);
			this.Name = "TerrainBrushForm";
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.splitContainer3.Panel1.ResumeLayout(false);
			this.splitContainer3.Panel2.ResumeLayout(false);
			this.splitContainer3.ResumeLayout(false);
			this.mToolModesTabControl.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.splitContainer2.Panel1.ResumeLayout(false);
			this.splitContainer2.Panel2.ResumeLayout(false);
			this.splitContainer2.ResumeLayout(false);
			this.splitContainer5.Panel1.ResumeLayout(false);
			this.splitContainer5.Panel2.ResumeLayout(false);
			this.splitContainer5.Panel2.PerformLayout();
			this.splitContainer5.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.mRoutableOpacityTrackBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.mPaintColorTrackBar)).EndInit();
			this.tabPage2.ResumeLayout(false);
			this.splitContainer6.Panel1.ResumeLayout(false);
			this.splitContainer6.Panel2.ResumeLayout(false);
			this.splitContainer6.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.tabPage3.ResumeLayout(false);
			this.splitContainer4.Panel1.ResumeLayout(false);
			this.splitContainer4.Panel2.ResumeLayout(false);
			this.splitContainer4.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.groupBox5.ResumeLayout(false);
			this.groupBox5.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.mColorTrackBar)).EndInit();
			this.tabPage4.ResumeLayout(false);
			this.groupBox6.ResumeLayout(false);
			this.splitContainer7.Panel1.ResumeLayout(false);
			this.splitContainer7.Panel2.ResumeLayout(false);
			this.splitContainer7.Panel2.PerformLayout();
			this.splitContainer7.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.mRoutableOpacityTrackBar2)).EndInit();
			this.groupBox2.ResumeLayout(false);
			this.mBrushParamsGroupBox.ResumeLayout(false);
			this.mBrushParamsGroupBox.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.mBrushFalloffTrackBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.mBrushOpacityTrackBar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.mBrushSizeTrackBar)).EndInit();
			this.mBrushesContextMenuStrip.ResumeLayout(false);
			this.mLayersContextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		public TerrainBrushForm()
		{
			 // This must run before the wrapper is built, because BrushWrapper copies the preview
			 // control references at construction and would otherwise keep nulls and never update
			 // the preview.
			 InitializeComponent();
			 mCurBrush = new BrushWrapper(this);
		}

        /// <summary>
        /// Fills every list from the tool and the terrain, then pushes the tool's colour and
        /// current brush into the controls. Many assignments here raise the controls' change
        /// handlers, which write the same values back into mTool and mCurBrush.
        /// </summary>
        public void InitUI(PaintTerrainTool tool)
		{
            // Assigned first because setting SelectedIndex below can raise SelectedIndexChanged,
            // which reads mTool and resets the colour to 255.
            mTool = tool;

			mToolModesTabControl.SelectedIndex = (int)mTool.CurBrushMode;

			// Layers are appended in id order, so each node's position equals its terrain layer
			// id.
			mTerrainLayersTreeControl.Nodes.Clear();
			WorldTerrain terrain = mTool.CurWorldTerrain;
			if (terrain != null)
			{
				uint paintingLayersCount = terrain.GetPaintingLayersCount();
				for (uint layerId = 0; layerId < paintingLayersCount; layerId++)
				{
					string imageFilePath = terrain.GetPaintingLayerTextureFilePath((byte) layerId);
					string imageDir = Path.GetDirectoryName(imageFilePath);
					string imageFileExt = Path.GetExtension(imageFilePath);
					// A bare name is resolved against the main form's texture folder and given
					// .tga if it has no extension, so "grass" becomes TerrainTexturesPath combined
					// with "grass.tga".
					if (String.IsNullOrEmpty(imageDir))
					{
						imageFilePath = Path.Combine(WorldBuilderMainForm.Instance.TerrainTexturesPath, imageFilePath);
					}
					if (String.IsNullOrEmpty(imageFileExt))
					{
						imageFilePath += TerrainBrushForm.kDefaultTextureFileExt;
					}
					AddLayerNode(imageFilePath, terrain.GetLayerTerrainType((byte)layerId), terrain.GetLayerName((byte)layerId) );
				}
			}
            
			// Starts with the first node, layer 0, selected so a painting layer is always chosen
			// after loading.
			if (mTerrainLayersTreeControl.Nodes.Count > 0)
			{
				mTerrainLayersTreeControl.Nodes[0].Select();
			}

			// Each modifier is listed under its localized name, falling back to the raw name, and
			// skipped when both are empty. The list sorts ascending, so item order differs from id
			// order and readers must use the Tag.
			mSculptingModifiersListView.Clear();
			uint modifierCount = WorldTerrain.GetBrushCount();
			for (uint i = 0; i < modifierCount; i++)
			{
				uint modifierId = WorldTerrain.GetBrushID(i);
				
				string modifierName = WorldTerrain.GetBrushName(modifierId);
				string localizedModifierName = WorldBuilderUtils.GetLocalizedString("kTerrainBrushName_", modifierName);
				if (!String.IsNullOrEmpty(localizedModifierName))
				{
					AddListViewItem(mSculptingModifiersListView, localizedModifierName, (int)modifierId);
				}
				else if (!String.IsNullOrEmpty(modifierName))
				{
                    AddListViewItem(mSculptingModifiersListView, modifierName, (int)modifierId);
				}
			}

			// Each entry's Tag holds its RoutableSurfaceType value, read back by
			// GetSelectedRoutableSurface.
			mRoutingSurfaceListView.Clear();
			AddListViewItem(mRoutingSurfaceListView, Localization.Strings.kRoutableSurface_Erase, (int)PaintTerrainTool.RoutableSurfaceType.kErase);
			AddListViewItem(mRoutingSurfaceListView, Localization.Strings.kRoutableSurface_Sims, (int)PaintTerrainTool.RoutableSurfaceType.kSims);
			AddListViewItem(mRoutingSurfaceListView, Localization.Strings.kRoutableSurface_Camera, (int)PaintTerrainTool.RoutableSurfaceType.kCamera);

			// Tag holds the BrushesManager key, used later to fetch or delete the preset.
			mBrushesListView.Clear();
			foreach (KeyValuePair<int, TerrainBrushesManager.Brush> entity in mTool.BrushesManager.Brushes)
			{
				ListViewItem tempListItem = new ListViewItem();
				tempListItem.Text = mTool.BrushesManager.GetBrushName(entity.Key);
				tempListItem.Tag = entity.Key;
				mBrushesListView.Items.Add(tempListItem);
			}

			mBrushShapeComboBox.Items.Clear();
			// The combo index is cast directly to the Shape enum elsewhere, so items must stay in
			// enum order.
			string[] localizedEnumValues = WorldBuilderUtils.GetLocalizedEnumValues(typeof(TerrainBrushesManager.Brush.Shape), "kBrushShape_");
			if (localizedEnumValues != null)
			{
				mBrushShapeComboBox.Items.AddRange(localizedEnumValues);
			}

			// Must follow filling the shape combo: in sculpting mode it sets SelectedIndex to 0,
			// which throws on an empty ComboBox.
			InitBrushParamsUI(mTool.CurBrushMode);

			mGrayscaleCheckBox.Checked = mTool.IsMaskShowAlpha;
			// Text is set before Value; the TextChanged handler already parses the text, moves the
			// bar and writes the colour back to the tool.
			mColorTextBox.Text = mTool.Color.ToString();
			mColorTrackBar.Minimum = 0;
			mColorTrackBar.Maximum = kDefaultColorVal;
			mColorTrackBar.Value = mTool.Color;

			// Setting Checked raises CheckedChanged, which writes the same value back to the tool.
			mCreateFromRoadCheckBox.Checked = mTool.IsMaskUseRoads;

			mPaintColorTextBox.Text = mTool.Color.ToString();
			mPaintColorTrackBar.Minimum = 0;
			mPaintColorTrackBar.Maximum = kDefaultColorVal;
			mPaintColorTrackBar.Value = mTool.Color;

			// Each text assignment in SetBrushUI runs its TextChanged handler, which also writes
			// the value into mCurBrush and so refreshes the preview.
			SetBrushUI(mCurBrush);

			// Only routing-surface mode turns the routable overlay on here; the other modes leave
			// it as it is.
			switch (mTool.CurBrushMode)
			{
				case PaintTerrainTool.BrushMode.kMasking:
				case PaintTerrainTool.BrushMode.kVisualizeLayer:
					break;
            
				case PaintTerrainTool.BrushMode.kRoutingSurface:
					mTool.CurWorld.SetRoutableSurfaceVisible(true);
					break;
			}

			// Update the tool's brush visual size to reflect what was loaded in the UI.
			if (mCurBrush != null)
			{
                mTool.SetBrushVisualSize(mCurBrush.size);
			}
		}

        /// <summary>
        /// Sets the tab which has Text matching text passed in.
        /// <para>No action if there are no matches found.</para>
        /// </summary>
        public void SetPaintModeByText(string text)
        {
            // The comparison is exact and case-sensitive against the localized tab caption, and
            // SelectTab raises SelectedIndexChanged, which switches the tool's mode.
            foreach (TabPage page in mToolModesTabControl.TabPages)
            {
                if (page.Text == text)
                {
                    mToolModesTabControl.SelectTab(page);
                }
            }
        }

		/// <summary>
		/// Sculpting relabels opacity as strength and locks the shape to index 0; routing-surface
		/// mode disables the falloff and opacity controls, and every other mode enables them.
		/// </summary>
		private void InitBrushParamsUI(PaintTerrainTool.BrushMode brushMode)
		{
			if (brushMode == PaintTerrainTool.BrushMode.kSculpting)
			{
				mOpacityLabel.Text = Localization.Strings.kTerrainBrushes_Strength;
				mBrushShapeComboBox.Enabled = false;
				// Raises SelectedIndexChanged, which writes shape 0 into mCurBrush and the tool's
				// visual shape.
				mBrushShapeComboBox.SelectedIndex = 0;
			}
			else
			{
				mOpacityLabel.Text = Localization.Strings.kTerrainBrushes_Opacity;
				mBrushShapeComboBox.Enabled = true;
			}

			bool paramsEnabled = (brushMode != PaintTerrainTool.BrushMode.kRoutingSurface);
			mFalloffLabel.Enabled = paramsEnabled;
			mBrushFalloffTextBox.Enabled = paramsEnabled;
			mBrushFalloffTrackBar.Enabled = paramsEnabled;
			mOpacityLabel.Enabled = paramsEnabled;
			mBrushOpacityTextBox.Enabled = paramsEnabled;
			mBrushOpacityTrackBar.Enabled = paramsEnabled;
		}

		/// <summary>
		/// Toggles only the paint-colour label, text box and bar, in step with the visualize and
		/// individual-paint check boxes.
		/// </summary>
		private void EnablePaintOptions(bool bEnable)
		{
			mPaintColorLabel.Enabled = bEnable;
			mPaintColorTextBox.Enabled = bEnable;
			mPaintColorTrackBar.Enabled = bEnable;
		}

		/// <summary>
		/// Returns the position of the selected node as the layer id, so a selected third node
		/// gives 2. Nodes past position 255 are never reported because the id must fit in a byte,
		/// and it returns false when nothing is selected.
		/// </summary>
		public bool GetSelectedPaintingLayer(ref byte layerId)
		{
            int curLayerIdx = 0;
			foreach (Node node in mTerrainLayersTreeControl.Nodes)
			{
				if (node.IsSelected)
				{
					layerId = (byte)curLayerIdx;
					return true;
				}
				if (curLayerIdx >= 255)
				{
					return false;
				}
				curLayerIdx++;
			}
			return false;
		}

		/// <summary>
		/// Succeeds only with exactly one selected item and returns that item's Tag, the modifier
		/// id, rather than its list position.
		/// </summary>
		public bool GetSelectedSculptingModifier(ref int modifierId)
		{
			ListView.SelectedListViewItemCollection collection = mSculptingModifiersListView.SelectedItems;
			if (collection.Count == 1)
			{ 
				modifierId = (int) collection[0].Tag;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same rule as the modifier lookup; the Tag holds a RoutableSurfaceType value.
		/// </summary>
		internal bool GetSelectedRoutableSurface(ref int surfaceType)
		{
			ListView.SelectedListViewItemCollection collection = mRoutingSurfaceListView.SelectedItems;
			if (collection.Count == 1)
			{
				surfaceType = (int)collection[0].Tag;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Steps the brush size by addValue within the bar's range: 50 plus 5 gives 55 and returns
		/// true, while 100 plus 5 is out of range and returns false with nothing changed. The text
		/// assignment also runs the size TextChanged handler, which updates the tool's visual size.
		/// </summary>
		public bool AddBrushSizeValue(int addValue)
		{
			int val = mBrushSizeTrackBar.Value;
			val += addValue;
			if(val > 0)
			{
				if((val >= mBrushSizeTrackBar.Minimum) && (val <= mBrushSizeTrackBar.Maximum))
				{
					mBrushSizeTrackBar.Value = val;
					mBrushSizeTextBox.Text = val.ToString();

                    mCurBrush.size = (uint)val;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Tag carries the numeric id so readers do not depend on display order.
		/// </summary>
		private void AddListViewItem(ListView lv, string name, int id)
		{
			ListViewItem tempListItem = new ListViewItem();
			tempListItem.Text = name;
			tempListItem.Tag = id;
			lv.Items.Add(tempListItem);
		}

		/// <summary>
		/// Builds text such as the layer name followed by the localized terrain type in
		/// parentheses.
		/// </summary>
		private string BuildNodeName(string layerName, TerrainTypes terrainType)
		{
			string terrainTypeName = WorldBuilderUtils.GetLocalizedString("kTerrainTypes_", Enum.GetName(typeof(TerrainTypes), terrainType));
			return layerName + " (" + terrainTypeName + ")";
		}

		/// <summary>
		/// Appends a node whose tag id is one past the last node's tag id, or 0 for an empty tree.
		/// A missing texture is logged and the node is still added, just without an image.
		/// </summary>
		internal void AddLayerNode(string imageFilePath, Sims3.SimIFace.TerrainTypes terrainType, string layerName)
		{
			int tagId = 0;
			Node currentNode = mTerrainLayersTreeControl.GetLastNode();
			if(currentNode != null)
			{
				tagId = ((LayerNodeTag)currentNode.Tag).mTagId + 1;
			}
			Node node = new Node();
			if (File.Exists(imageFilePath))
			{
				Bitmap thumbnailBitmap = WorldBuilderUtils.CreateThumbnail(imageFilePath, kLayerThumbnailSize);
				if (thumbnailBitmap != null)
				{
					// The copy lets the thumbnail be disposed at once while the node keeps its own
					// bitmap.
					node.Image = new Bitmap(thumbnailBitmap);
					thumbnailBitmap.Dispose();
				}
			}
			else
			{
                Sims3.Log.gError(Localization.Strings.kTerrainBrushForm_Name, Localization.Strings.kTerrainBrushForm_CanNotAddLayerImage, imageFilePath);
			}
			node.Tooltip = imageFilePath;
			node.Tag = new LayerNodeTag(tagId, imageFilePath, terrainType, layerName);
			node.Text = this.BuildNodeName(layerName, terrainType);
			mTerrainLayersTreeControl.Nodes.Add(node);
		}

        /// <summary>
        /// Inserts at nodeIdx and uses that index as the tag id; the tag ids of the nodes after it
        /// are left unchanged.
        /// </summary>
        internal void InsertLayerNode(int nodeIdx, string imageFilePath, Sims3.SimIFace.TerrainTypes terrainType, string layerName)
		{
			Node node = new Node();
			if (File.Exists(imageFilePath))
			{
				Bitmap thumbnailBitmap = WorldBuilderUtils.CreateThumbnail(imageFilePath, kLayerThumbnailSize);
				if (thumbnailBitmap != null)
				{
					node.Image = new Bitmap(thumbnailBitmap);
					thumbnailBitmap.Dispose();
				}
			}
			else
			{
                Sims3.Log.gError(Localization.Strings.kTerrainBrushForm_Name, Localization.Strings.kTerrainBrushForm_CanNotInsertLayerImage, imageFilePath);
			}
			node.Tooltip = imageFilePath;
			node.Tag = new LayerNodeTag(nodeIdx, imageFilePath, terrainType, layerName);
			node.Text = this.BuildNodeName(layerName, terrainType);
			mTerrainLayersTreeControl.Nodes.Insert(nodeIdx, node);
		}

		/// <summary>
		/// Removes the node at the given position and stops at once so the loop does not carry on
		/// over the changed collection; an index past the end does nothing.
		/// </summary>
		internal void RemoveLayerNode(int nodeIdx)
		{
            int curLayerIdx = 0;
			foreach (Node node in mTerrainLayersTreeControl.Nodes)
			{
				if (curLayerIdx == nodeIdx)
				{
					mTerrainLayersTreeControl.Nodes.Remove(node);
					break;
				}
				curLayerIdx++;
			}
		}

		/// <summary>
		/// Replaces the thumbnail, tooltip, tag and text of the node at nodeIdx, giving it a new
		/// tag whose id is its position; an index past the end does nothing.
		/// </summary>
		internal void UpdateLayerNode(int nodeIdx, string imageFilePath, Sims3.SimIFace.TerrainTypes terrainType, string layerName)
		{
            int curLayerIdx = 0;
			foreach (Node node in mTerrainLayersTreeControl.Nodes)
			{
				if (curLayerIdx == nodeIdx)
				{
					if (File.Exists(imageFilePath))
					{
						Bitmap thumbnailBitmap = WorldBuilderUtils.CreateThumbnail(imageFilePath, kLayerThumbnailSize);
						if (thumbnailBitmap != null)
						{
							node.Image = new Bitmap(thumbnailBitmap);
							thumbnailBitmap.Dispose();
						}
					}
					else
					{
						Sims3.Log.gError(Localization.Strings.kTerrainBrushForm_Name, Localization.Strings.kTerrainBrushForm_CanNotEditLayerImage, imageFilePath);
					}
					node.Tooltip = imageFilePath;
					node.Tag = new LayerNodeTag(curLayerIdx, imageFilePath, terrainType, layerName);
					node.Text = this.BuildNodeName(layerName, terrainType);
					break;
				}
				curLayerIdx++;
			}
		}

		/// <summary>
		/// Plain concatenation, so a tag id of 3 gives the localized default name followed by "3".
		/// </summary>
		private string CreateDefaultLayerName(int layerId)
		{
			return (Localization.Strings.kTerrainLayer_DefaultName + layerId.ToString());
		}

		#endregion // TerrainBrushForm

		#region Event Handlers

		/// <summary>
		/// Any parse failure, whether empty, non-numeric or beyond Int32, shows an error box and
		/// returns false, leaving intTarget unchanged. Because callers run on every TextChanged,
		/// clearing a box shows this error.
		/// </summary>
		private bool ConvertStringToInt(ref int intTarget, string strSource)
		{
			try
			{
				intTarget = Int32.Parse(strSource);
			}
			catch
			{
				MessageBox.Show(Localization.Strings.kTerrainBrushes_NotAValidNumber, Localization.Strings.kTerrainBrushes_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			return true;
		}

		/// <summary>
		/// For example, "150" for brush size exceeds the bar's maximum of 100, so an error naming
		/// the 1–100 range is shown and neither the bar nor returnValue changes. Only in-range
		/// values move the bar.
		/// </summary>
		private bool ChangeTrackBarValue(ref int returnValue, string strValue, ref TrackBar targetTrackBar, string valueDesc)
		{
			int val = 0;
			if (ConvertStringToInt(ref val, strValue) == false)
				return false;
			if (val < targetTrackBar.Minimum ||
				val > targetTrackBar.Maximum)
			{
				MessageBox.Show(String.Format(Localization.Strings.kTerrainBrushes_BrushOutOfRange, valueDesc, targetTrackBar.Minimum, targetTrackBar.Maximum), Localization.Strings.kTerrainBrushes_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			targetTrackBar.Value = val;
			returnValue = val;
			return true;
		}

		/// <summary>
		/// Each Text assignment runs that box's TextChanged handler, which already moves the bar
		/// and writes the value into mCurBrush. The shape assignment needs brush.shape to be a
		/// valid combo index.
		/// </summary>
		private void SetBrushUI(BrushWrapper brush)
		{
			mBrushShapeComboBox.SelectedIndex	= (int)brush.shape;

			mBrushSizeTextBox.Text				= brush.size.ToString();
			mBrushSizeTrackBar.Value			= (int)brush.size;

			mBrushOpacityTextBox.Text			= brush.opacity.ToString();
			mBrushOpacityTrackBar.Value			= (int)brush.opacity;

			mBrushFalloffTextBox.Text			= brush.fallOff.ToString();
			mBrushFalloffTrackBar.Value			= (int)brush.fallOff;
		}

		/// <summary>
		/// Returns false before InitUI. Otherwise it shows the tool's current colour on the paint
		/// controls and preview; the text assignment writes the same colour back to the tool.
		/// </summary>
		internal bool OnSwapPaintColors()
		{
			if (mTool == null)
				return false;

			int tempColor = mTool.Color;
            mPaintColorTrackBar.Value = tempColor;
			mPaintColorTextBox.Text = tempColor.ToString();
			mCurBrush.ColorMult = tempColor;
			return true;
		}

		/// <summary>
		/// With no selection nothing happens, and with more than one a warning is shown. Otherwise
		/// the preset is wrapped in a new BrushWrapper so the preview tracks it, and its values are
		/// pushed into the controls.
		/// </summary>
		private void mBrushesListView_DoubleClick(object sender, System.EventArgs e)
		{
			ListView tempListView = ((ListView)sender);
			ListView.SelectedListViewItemCollection collection = tempListView.SelectedItems;
			if (collection.Count != 1)
			{
				if (collection.Count > 1)
				{
					MessageBox.Show(Localization.Strings.kTerrainBrushes_NoMultipleSelection, Localization.Strings.kTerrainBrushes_Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			else
			{
				TerrainBrushesManager.Brush curBrush = mTool.BrushesManager.GetBrush((int)collection[0].Tag);
				if (curBrush != null)
				{
					mCurBrush = new BrushWrapper(this, curBrush);
					SetBrushUI(mCurBrush);
				}
				else
					MessageBox.Show(Localization.Strings.kTerrainBrushes_CouldNotFindBrush, Localization.Strings.kTerrainBrushes_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// The text assignment runs the size TextChanged handler, which also sets the tool's visual
		/// size, so dragging updates the on-terrain brush as well.
		/// </summary>
		private void mBrushSizeTrackBar_Scroll(object sender, System.EventArgs e)
		{
			TrackBar tb = ((TrackBar)sender);

			mBrushSizeTextBox.Text = tb.Value.ToString();

            mCurBrush.size = (uint) tb.Value;
		}

		/// <summary>
		/// Besides storing the size, this is the path that keeps the tool's visual brush size in
		/// step with typed or scrolled values.
		/// </summary>
		private void mBrushSizeTextBox_TextChanged(object sender, System.EventArgs e)
		{
			int val = 0;
			if (ChangeTrackBarValue(ref val, mBrushSizeTextBox.Text, ref mBrushSizeTrackBar, Localization.Strings.kTerrainBrushes_Size))
			{
                mCurBrush.size = (uint) val;
                mTool.SetBrushVisualSize(val);
			}
		}

		/// <summary>
		/// The index maps directly to the enum value, so index 0 is Shape value 0.
		/// </summary>
		private void mBrushShapeComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			ComboBox comboBox = ((ComboBox)sender);

			mCurBrush.shape = (TerrainBrushesManager.Brush.Shape)(uint)comboBox.SelectedIndex;
			mTool.SetBrushVisualShape(comboBox.SelectedIndex);
		}

		/// <summary>
		/// Invalid or out-of-range text leaves the stored opacity unchanged.
		/// </summary>
		private void mBrushOpacityTextBox_TextChanged(object sender, System.EventArgs e)
		{
			int val = 0;
			if (ChangeTrackBarValue(ref val, mBrushOpacityTextBox.Text, ref mBrushOpacityTrackBar, Localization.Strings.kTerrainBrushes_Opacity))
			{
				mCurBrush.opacity = (uint)val;
			}
		}

		/// <summary>
		/// The text assignment reruns the opacity TextChanged handler; the wrapper setter recolours
		/// the opacity preview panel.
		/// </summary>
		private void mBrushOpacityTrackBar_Scroll(object sender, System.EventArgs e)
		{
			TrackBar tb = ((TrackBar)sender);

			mBrushOpacityTextBox.Text = tb.Value.ToString();
			mCurBrush.opacity = (uint) tb.Value;
		}

		/// <summary>
		/// Falloff changes reach the mask preview through the wrapper's fallOff setter.
		/// </summary>
		private void mBrushFalloffTextBox_TextChanged(object sender, System.EventArgs e)
		{
			int val = 0;
			if (ChangeTrackBarValue(ref val, mBrushFalloffTextBox.Text, ref mBrushFalloffTrackBar, Localization.Strings.kTerrainBrushes_Falloff))
			{
                mCurBrush.fallOff = (uint) val;
			}
		}

		/// <summary>
		/// As with opacity, the text assignment reruns the TextChanged handler.
		/// </summary>
		private void mBrushFalloffTrackBar_Scroll(object sender, System.EventArgs e)
		{
			TrackBar tb = ((TrackBar)sender);

			mBrushFalloffTextBox.Text = tb.Value.ToString();
            mCurBrush.fallOff = (uint) tb.Value;
		}

		/// <summary>
		/// Switches the tool to the mode matching the new tab, resets every colour control and the
		/// preview to 255, and sets up the routable overlay for the new mode. It finishes by
		/// reapplying the brush size and enabling or disabling the parameter controls.
		/// </summary>
		private void mToolModesTabControl_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			PaintTerrainTool.BrushMode oldBrushMode = mTool.CurBrushMode;

			TabControl tabControl = ((TabControl)sender);
            int selectedTab = tabControl.SelectedIndex;
            // Tab order must match the BrushMode numeric values; InitUI relies on the same mapping
            // in reverse.
            mTool.CurBrushMode = (PaintTerrainTool.BrushMode)selectedTab;

			mTool.Color = kDefaultColorVal;
			mColorTrackBar.Value = kDefaultColorVal;
			mColorTextBox.Text = kDefaultColorVal.ToString();
			mCurBrush.ColorMult = kDefaultColorVal;
			mPaintColorTrackBar.Value = kDefaultColorVal;
			mPaintColorTextBox.Text = kDefaultColorVal.ToString();

			// The box has AutoCheck off, so it is cleared here by hand when visualize mode is left
			// through a tab change.
			if (oldBrushMode == PaintTerrainTool.BrushMode.kVisualizeLayer)
			{
				mVisualizeLayerCheckBox.Checked = false;
			}

			// Saved before the mode switch below forces both bars to maximum, so painting mode can
			// restore it later.
			if (oldBrushMode == PaintTerrainTool.BrushMode.kPainting)
			{
				mPrevOpacity = mRoutableOpacityTrackBar.Value;
			}

			switch (mTool.CurBrushMode)
			{
				case PaintTerrainTool.BrushMode.kPainting:
					mRoutableOpacityTrackBar.Value = mPrevOpacity;
					mRoutableOpacityTrackBar2.Value = mPrevOpacity;
					mTool.CurWorld.SetRoutableSurfaceVisible(true);
					mTool.CurWorld.ShowPhysicallyUnroutableTerrain(true);
					// The bar value becomes a 0–1 fraction, so 128 out of 255 gives about 0.5.
					mTool.CurWorld.SetRoutableSurfaceOpacity((float)mRoutableOpacityTrackBar.Value / (float)mRoutableOpacityTrackBar.Maximum);
					break;

				case PaintTerrainTool.BrushMode.kSculpting:
					mTool.CurWorld.SetRoutableSurfaceVisible(mShowUnroutableCheckBox.Checked);
					mTool.CurWorld.ShowPhysicallyUnroutableTerrain(mShowUnroutableCheckBox.Checked);
					mTool.CurWorld.SetRoutableSurfaceOpacity(1.0f);
                    mRoutableOpacityTrackBar.Value = mRoutableOpacityTrackBar.Maximum;
                    mRoutableOpacityTrackBar2.Value = mRoutableOpacityTrackBar2.Maximum;
					break;

				case PaintTerrainTool.BrushMode.kRoutingSurface:
					mTool.CurWorld.SetRoutableSurfaceVisible(true);
					mTool.CurWorld.ShowPhysicallyUnroutableTerrain(mIncludeSteepnessCheckBox.Checked);
					mTool.CurWorld.SetRoutableSurfaceOpacity(1.0f);
                    mRoutableOpacityTrackBar.Value = mRoutableOpacityTrackBar.Maximum;
                    mRoutableOpacityTrackBar2.Value = mRoutableOpacityTrackBar2.Maximum;
					break;

				// Masking and visualize-layer modes land here and hide the routable overlay.
				default:
					mTool.CurWorld.SetRoutableSurfaceVisible(false);
					break;
			}
			mTool.SetBrushVisualSize(mCurBrush.size);
			InitBrushParamsUI(mTool.CurBrushMode);
		}

		private void mClearMaskButton_Click(object sender, System.EventArgs e)
		{
			mTool.ClearMask();
		}

		private void mInvertMaskButton_Click(object sender, System.EventArgs e)
		{
			mTool.InvertMask();
		}

		/// <summary>
		/// Works only in masking mode; the cursor is set back to default after the export, and a
		/// failure reports the chosen path.
		/// </summary>
		private void mSaveMaskButton_Click(object sender, System.EventArgs e)
		{
			if(mTool.CurBrushMode == PaintTerrainTool.BrushMode.kMasking
			 && (mSaveMaskFileDialog.ShowDialog() == DialogResult.OK))
			{
				string exportFilePath = mSaveMaskFileDialog.FileName;

                this.Cursor = Cursors.WaitCursor;
                Cursor.Current = Cursors.WaitCursor;
                bool success = mTool.CurWorld.ExportMaskLayerMap(exportFilePath);
                this.Cursor = Cursors.Default;

                if (!success)
				{
					MessageBox.Show(Localization.Strings.kTerrainBrushes_UnableToExportMaskTo + " " + exportFilePath);
				}
			}
		}

		/// <summary>
		/// Mirrors the save path, importing the mask file through the world in masking mode only.
		/// </summary>
		private void mLoadMaskButton_Click(object sender, System.EventArgs e)
		{
			if(mTool.CurBrushMode == PaintTerrainTool.BrushMode.kMasking
			 && (mLoadMaskFileDialog.ShowDialog() == DialogResult.OK))
			{
				string importFilePath = mLoadMaskFileDialog.FileName;
            
                this.Cursor = Cursors.WaitCursor;
                Cursor.Current = Cursors.WaitCursor;
                bool success = mTool.CurWorld.ImportMaskLayerMap(importFilePath);
                this.Cursor = Cursors.Default;

                if (!success)
				{
					MessageBox.Show(Localization.Strings.kTerrainBrushes_UnableToImportMaskFrom + " " + importFilePath);
				}
			}
		}

		/// <summary>
		/// AutoCheck is off, so Checked still holds the state before the click; the flipped value
		/// goes to the tool and is read back into the box. It also forces masking mode without
		/// changing the tab.
		/// </summary>
		private void mGrayScaleCheckBox_Click(object sender, System.EventArgs e)
		{
			CheckBox checkBox = ((CheckBox)sender);
			mTool.IsMaskShowAlpha = !checkBox.Checked;
			checkBox.Checked = mTool.IsMaskShowAlpha;
			mTool.CurBrushMode = PaintTerrainTool.BrushMode.kMasking;
		}

		/// <summary>
		/// Valid values update the tool colour and the colour preview; invalid text leaves both
		/// unchanged.
		/// </summary>
		private void mColorTextBox_TextChanged(object sender, System.EventArgs e)
		{
			TextBox textBox = ((TextBox)sender);

			int val = 0;
			if (ChangeTrackBarValue(ref val, textBox.Text, ref mColorTrackBar, Localization.Strings.kTerrainBrushes_Color))
			{
                mTool.Color = val;
                mCurBrush.ColorMult = val;
			}
		}

		/// <summary>
		/// Setting the text reruns the TextChanged handler, which writes the same value again.
		/// </summary>
		private void mColorTrackBar_Scroll(object sender, System.EventArgs e)
		{
			TrackBar tb = ((TrackBar)sender);
			mTool.Color = tb.Value;
			mColorTextBox.Text = mTool.Color.ToString();
			mCurBrush.ColorMult = tb.Value;
		}

		/// <summary>
		/// Stores the current brush as a new preset and lists it with its manager key as Tag.
		/// </summary>
		private void mAddBrushPresetButton_Click(object sender, System.EventArgs e)
		{
			int brushId = mTool.BrushesManager.AddNewBrush(mCurBrush);
			ListViewItem newListItem = new ListViewItem();

			newListItem.Text = mTool.BrushesManager.GetBrushName(brushId);
			newListItem.Tag = brushId;
			newListItem.Selected = true;

			mBrushesListView.Items.Add(newListItem);
		}

		/// <summary>
		/// The menu opens only when the right-click lands on an item.
		/// </summary>
		private void mBrushesListView_MouseUp(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Right)
			{
				ListView tempList = ((ListView)sender);
				ListViewItem item = tempList.GetItemAt(e.X, e.Y);
				if(item != null)
				{
					mBrushesContextMenuStrip.Show(tempList, e.X, e.Y);
				}
			}
		}

		/// <summary>
		/// Each selected item is removed from the list and deleted from the manager by its Tag key;
		/// MultiSelect is off, so there is at most one.
		/// </summary>
		private void mDeleteToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
            foreach (ListViewItem listItem in mBrushesListView.SelectedItems)
            {
                mBrushesListView.Items.Remove(listItem);
                mTool.BrushesManager.DeleteBrush((int)listItem.Tag);
            }
		}

		/// <summary>
		/// The dialog opens only for the selected node, because the &amp;&amp; short-circuits, and
		/// that node's position is passed to the world as the blend layer id.
		/// </summary>
		private void importToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
            int curLayerIdx = 0;
            foreach (Node node in mTerrainLayersTreeControl.Nodes)
			{
				if(node.IsSelected && mImportLayerFileDialog.ShowDialog() == DialogResult.OK)
				{
					string importFilePath = mImportLayerFileDialog.FileName;

                    this.Cursor = Cursors.WaitCursor;
                    Cursor.Current = Cursors.WaitCursor;
                    bool success = mTool.CurWorld.ImportBlendLayerMap((byte)curLayerIdx, importFilePath);
                    this.Cursor = Cursors.Default;

                    if (!success)
					{
						MessageBox.Show(Localization.Strings.kTerrainBrushes_UnableToImportLayerFrom + " " + importFilePath);
					}
					break;
				}
				if(curLayerIdx >= 255)
					break;
				curLayerIdx++;
			}
		}

		/// <summary>
		/// Same lookup as import: the selected node's position becomes the byte layer id passed to
		/// the export.
		/// </summary>
		private void exportToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
            int curLayerIdx = 0;
			foreach (Node node in mTerrainLayersTreeControl.Nodes)
			{
				if(node.IsSelected && mExportLayerFileDialog.ShowDialog() == DialogResult.OK)
				{
					string exportFilePath = mExportLayerFileDialog.FileName;

                    this.Cursor = Cursors.WaitCursor;
                    Cursor.Current = Cursors.WaitCursor;
                    bool success = mTool.CurWorld.ExportBlendLayerMap((byte) curLayerIdx, exportFilePath);
                    this.Cursor = Cursors.Default;

                    if (!success)
					{
						MessageBox.Show(Localization.Strings.kTerrainBrushes_UnableToExportLayerTo + " " + exportFilePath);
					}
					break;
				}
				if(curLayerIdx >= 255)
					break;
				curLayerIdx++;
			}
		}

		/// <summary>
		/// Passes the check state straight to the tool's mask-from-roads setting.
		/// </summary>
		private void mCreateFromRoadCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			CheckBox checkBox = ((CheckBox)sender);
			mTool.IsMaskUseRoads = checkBox.Checked;
		}

		/// <summary>
		/// Does nothing unless both the tool and its terrain exist.
		/// </summary>
		private void mCreateFromTerrainButton_Click(object sender, System.EventArgs e)
		{
            if (mTool != null)
            {
                WorldTerrain curTerrain = mTool.CurWorldTerrain;
                if (curTerrain != null)
                {
                    curTerrain.BuildPaintingMaskFromConcavityMap();
                }
            }
		}

		/// <summary>
		/// Suggests a default name one past the last node's tag id, then submits an undo command
		/// only when the dialog returns OK with a non-empty texture path. The dialog is disposed
		/// either way.
		/// </summary>
		private void mAddLayerButton_Click(object sender, System.EventArgs e)
		{
			int newTagId = 0;
			Node currentNode = mTerrainLayersTreeControl.GetLastNode();
			if (currentNode != null)
			{
				newTagId = ((LayerNodeTag)currentNode.Tag).mTagId + 1;
			}
			string newLayerName = CreateDefaultLayerName(newTagId);
			EditColorMapDialog dialog = new EditColorMapDialog(newLayerName, String.Empty, TerrainTypes.Default);
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				string layerName = dialog.LayerName;
				string textureFilePath = dialog.LayerTextureFilePath;
				TerrainTypes terrainType = dialog.TerrainType;

				if (textureFilePath.Length > 0)
				{
					WorldBuilderMainForm.Instance.SubmitUndoCommand(new AddPaintingLayerCommand(textureFilePath, terrainType, layerName));
				}
			}
			dialog.Dispose();
		}

		/// <summary>
		/// Opens the layer set dialog modally.
		/// </summary>
		private void mManageLayerSetsButton_Click(object sender, System.EventArgs e)
		{
			TerrainLayersSetDialog dialog = new TerrainLayersSetDialog();
			dialog.ShowDialog();
		}

		/// <summary>
		/// The menu opens only when the right-click lands on a node.
		/// </summary>
		private void mTerrainLayersTreeControl_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				TreeControl tempList = ((TreeControl)sender);
				Node node = tempList.GetNodeAt(e.X, e.Y);
				if (node != null)
				{
					mLayersContextMenuStrip.Show(tempList as Control, e.X, e.Y);
				}
			}                        
		}

		/// <summary>
		/// In visualize mode, clears the previous grayscale view before showing the newly selected
		/// layer, so only one layer is shown at a time.
		/// </summary>
		private void mTerrainLayersTreeControl_AfterSelect(TreeControl tc, NodeEventArgs e)
		{
			if (mTool.CurBrushMode == PaintTerrainTool.BrushMode.kVisualizeLayer)
			{
				mTool.DisableLayerGrayscaleView();
				byte layerId = 0;
				if (GetSelectedPaintingLayer(ref layerId))
				{
                    mTool.EnableLayerGrayscaleView(layerId);
				}
			}
		}

		/// <summary>
		/// The undo command carries both old and new values, so it can be undone. It is submitted
		/// only when the new path is non-empty, the file exists, and at least one of path, type or
		/// name changed.
		/// </summary>
		private void editToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
            int curLayerIdx = 0;
			foreach (Node node in mTerrainLayersTreeControl.Nodes)
			{
				if(node.IsSelected)
				{
					LayerNodeTag tag = (LayerNodeTag)node.Tag;
					EditColorMapDialog dialog = new EditColorMapDialog(tag.mLayerName, tag.mTextureFilePath, tag.mTerrainType);
					if (dialog.ShowDialog() == DialogResult.OK)
					{
						string newLayerName = dialog.LayerName;
						string newTextureFilePath = dialog.LayerTextureFilePath;
						TerrainTypes newTerrainType = dialog.TerrainType;
						dialog.Close();

						if (newTextureFilePath.Length > 0 && File.Exists(newTextureFilePath))
						{
							string curTextureFilePath = tag.mTextureFilePath;
							TerrainTypes curTerrainType = tag.mTerrainType;
							string curLayerName = tag.mLayerName;
							if (curTextureFilePath != newTextureFilePath || curTerrainType != newTerrainType || curLayerName != newLayerName)
							{
								WorldBuilderMainForm.Instance.SubmitUndoCommand(new EditPaintingLayerCommand((byte)curLayerIdx, curTextureFilePath, newTextureFilePath, curTerrainType, newTerrainType, curLayerName, newLayerName));
							}
						}
					}
					dialog.Dispose();
					break;
				}
				if(curLayerIdx >= 255)
					break;
				curLayerIdx++;
			}
		}

		/// <summary>
		/// Refusal checks the node's tag id against the base layer id, while the command receives
		/// the node's position as the layer index.
		/// </summary>
		private void deleteToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
            int curLayerIdx = 0;
			foreach (Node node in mTerrainLayersTreeControl.Nodes)
			{
				if(node.IsSelected)
				{
					if (((LayerNodeTag)node.Tag).mTagId == kBaseLayerId) // base layer is terrain layer 0.
					{
                        MessageBox.Show(Localization.Strings.kTerrainPainting_CanNotDeleteBaseLayer);
					}
					else
					{
						LayerNodeTag tag = (LayerNodeTag)node.Tag;
						WorldBuilderMainForm.Instance.SubmitUndoCommand(new DeletePaintingLayerCommand((byte)curLayerIdx, tag.mTextureFilePath, tag.mTerrainType, tag.mLayerName));
					}
					break;
				}
				if(curLayerIdx >= 255)
					break;
				curLayerIdx++;
			}		
		}

		/// <summary>
		/// AutoCheck is off, so Checked is the state before the click. Turning it on restores the
		/// saved mode, clears visualization and enables individual painting; turning it off
		/// disables individual painting. The paint-colour controls are enabled exactly when the box
		/// becomes checked.
		/// </summary>
		private void mPaintIndividualCheckBox_Click(object sender, System.EventArgs e)
		{
			CheckBox tempCheckBox = ((CheckBox)sender);

			bool bChecked = tempCheckBox.Checked;
			if (bChecked == false)
			{
                mTool.CurBrushMode = mPrevBrushMode;
                mVisualizeLayerCheckBox.Checked = false;
                mTool.IndividualPaintMode = true;
				tempCheckBox.Checked = true;
			}
			else
			{
                mTool.IndividualPaintMode = false;
				tempCheckBox.Checked = false;
			}
			EnablePaintOptions(!bChecked);
		}

		/// <summary>
		/// Turning visualization on disables individual painting, saves the current mode and
		/// switches to kVisualizeLayer; turning it off restores the saved mode. This keeps the two
		/// check boxes mutually exclusive.
		/// </summary>
		private void mVisualizeLayerCheckBox_Click(object sender, System.EventArgs e)
		{
			CheckBox tempCheckBox = ((CheckBox)sender);

			bool bChecked = tempCheckBox.Checked;
			if (bChecked == false)
			{
                mTool.IndividualPaintMode = false;
				mPaintIndividualCheckBox.Checked = false;

                mPrevBrushMode = mTool.CurBrushMode;
                mTool.CurBrushMode = PaintTerrainTool.BrushMode.kVisualizeLayer;
				tempCheckBox.Checked = true;
			}
			else
			{
                mTool.CurBrushMode = mPrevBrushMode;
				tempCheckBox.Checked = false;
			}

			EnablePaintOptions(!bChecked);
		}

		/// <summary>
		/// Same as the mask colour box, but driven by the painting tab's controls.
		/// </summary>
		private void mPaintColorTextBox_TextChanged(object sender, System.EventArgs e)
		{
			TextBox textBox = ((TextBox)sender);

			int val = 0;
			if (ChangeTrackBarValue(ref val, textBox.Text, ref mPaintColorTrackBar, Localization.Strings.kTerrainBrushes_Color))
			{
                mTool.Color = val;
                mCurBrush.ColorMult = val;
			}
		}

		private void mPaintColorTrackBar_Scroll(object sender, System.EventArgs e)
		{
			TrackBar tb = ((TrackBar)sender);
			mTool.Color = tb.Value;
			mPaintColorTextBox.Text = mTool.Color.ToString();
			mCurBrush.ColorMult = tb.Value;
		}
		
		/// <summary>
		/// Captured before the drag so the release handler can tell whether the colour changed.
		/// </summary>
		private void mPaintColorTrackBar_MouseDown(object sender, MouseEventArgs e)
		{
			mTempPrevColor = mTool.Color;
		}

		/// <summary>
		/// A drag that changes the colour leaves its starting colour in PrevColor; a click that
		/// ends on the same value leaves PrevColor alone.
		/// </summary>
		private void mPaintColorTrackBar_MouseUp(object sender, MouseEventArgs e)
		{
			if (mTempPrevColor != mTool.Color)
			{
				mTool.PrevColor = mTempPrevColor;
			}
		}

		/// <summary>
		/// AutoCheck is off, so the requested state is the inverse of the current one.
		/// </summary>
		private void mShowUnroutableCheckBox_Clicked(object sender, EventArgs e)
		{
			CheckBox tempCheckBox = sender as CheckBox;
			if (tempCheckBox != null)
			{
				CheckShowUnroutableCheckBox(!tempCheckBox.Checked);
			}
		}

		/// <summary>
		/// Shows or hides the routable surface and the physically unroutable terrain together, and
		/// keeps the box in step.
		/// </summary>
		public void CheckShowUnroutableCheckBox(bool bCheck)
		{
			if (bCheck)
			{
				mTool.CurWorld.SetRoutableSurfaceVisible(true);
				mTool.CurWorld.ShowPhysicallyUnroutableTerrain(true);
				mShowUnroutableCheckBox.Checked = true;
			}
			else
			{
				mTool.CurWorld.SetRoutableSurfaceVisible(false);
				mTool.CurWorld.ShowPhysicallyUnroutableTerrain(false);
				mShowUnroutableCheckBox.Checked = false;
			}
		}

		/// <summary>
		/// Same inversion pattern as the unroutable check box.
		/// </summary>
		private void mIncludeSteepnessCheckBox_Click(object sender, EventArgs e)
		{
			CheckBox tempCheckBox = sender as CheckBox;
			if(tempCheckBox != null)
			{
				CheckIncludeSteepnessCheckBox(!tempCheckBox.Checked);
			}
		}

		/// <summary>
		/// Toggles only the unroutable-terrain display and leaves the routable surface's visibility
		/// alone.
		/// </summary>
		public void CheckIncludeSteepnessCheckBox(bool bCheck)
		{
			mTool.CurWorld.ShowPhysicallyUnroutableTerrain(bCheck);
			mIncludeSteepnessCheckBox.Checked = bCheck;
		}

		/// <summary>
		/// Both routing-opacity bars share this handler, and each mirrors its value onto the other.
		/// Setting Value in code does not raise Scroll, so the mirroring does not loop.
		/// </summary>
		private void mRoutableOpacityTrackBar_Scroll(object sender, EventArgs e)
		{
			TrackBar tb = (TrackBar)sender;
			mTool.CurWorld.SetRoutableSurfaceOpacity((float)tb.Value / (float)tb.Maximum);
			if (tb == mRoutableOpacityTrackBar)
			{
				mRoutableOpacityTrackBar2.Value = tb.Value;
			}
			else
				mRoutableOpacityTrackBar.Value = tb.Value;
		}
		
		/// <summary>
		/// Acts only when the user answers Yes, and then only if a tool and terrain exist.
		/// </summary>
		private void mClearButton_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(Localization.Strings.kTerrainAutoPaintTool_VerifyRepaintRequest, Localization.Strings.kTerrainAutoPaintToolContentName, MessageBoxButtons.YesNo) != DialogResult.Yes) return;
            if (mTool != null)
            {
                WorldTerrain curTerrain = mTool.CurWorldTerrain;
                if (curTerrain != null)
                {
                    curTerrain.ClearToBaseLayer();
                }
            }
        }

        /// <summary>
        /// Same confirmation and null guards as Clear, but rebuilds the default blends instead.
        /// </summary>
        private void mAutoPaintButton_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(Localization.Strings.kTerrainAutoPaintTool_VerifyRepaintRequest, Localization.Strings.kTerrainAutoPaintToolContentName, MessageBoxButtons.YesNo) != DialogResult.Yes) return;
            if (mTool != null)
            {
                WorldTerrain curTerrain = mTool.CurWorldTerrain;
                if (curTerrain != null)
                {
                    curTerrain.RebuildDefaultBlends();
                }
            }
        }

		#endregion // Event Handlers

		#region BrushParameters

		/// <summary>
		/// Hides the base shape, fallOff and opacity with new, so assignments through a
		/// BrushWrapper reference also refresh the mask image and the opacity panel.
		/// </summary>
		public class BrushWrapper : TerrainBrushesManager.Brush
		{
			public new Shape shape
			{
				get { return base.shape; }
				set
				{
					base.shape = value;
					if (mBrushMaskImageCtrl != null)
					{
						mBrushMaskImageCtrl.Shape = value;
					}
				}
			}

			public new uint fallOff
			{
				get { return base.fallOff; }
				set
				{
					base.fallOff = value;
					if (mBrushMaskImageCtrl != null)
					{
						mBrushMaskImageCtrl.Falloff = value;
					}
				}
			}

			public new uint opacity
			{
				get { return base.opacity; }
				set
				{
					base.opacity = value;
					if (mOpacityPanel != null)
					{
						// Maps opacity 0–100 to a grey level 0–255: 50 gives 127.5, truncated to
						// 127. Values above 100 exceed 255, and Color.FromArgb throws for those.
						int newOpacity = (int)((float)value / 100.0f * 255.0f);
						mOpacityPanel.BackColor = Color.FromArgb(255, newOpacity, newOpacity, newOpacity);
					}
				}
			}

			/// <summary>
			/// Stores the colour as a 0–1 multiplier; 255 maps to 1.0, which is also the starting
			/// value.
			/// </summary>
			private float mColorMult = 1.0f;
			public int ColorMult
			{
				get
				{
					return (int)(mColorMult * 255);
				}
				set
				{
					mColorMult = ((float)value / 255);
					if (mColorPanel != null)
					{
						// value is used directly as the grey level, so values outside 0–255 make
						// Color.FromArgb throw.
						mColorPanel.BackColor = Color.FromArgb(255, value, value, value);
					}
				}
			}

			/// <summary>
			/// These references come from the owning form and are null-checked in each setter.
			/// </summary>
			private BrushMaskImage mBrushMaskImageCtrl;
			private Panel mOpacityPanel;
			private Panel mColorPanel;

			/// <summary>
			/// Starts from the base Brush's default values and only binds the preview controls.
			/// </summary>
			public BrushWrapper(TerrainBrushForm curBrushForm)
			{
				mBrushMaskImageCtrl = curBrushForm.BrushMaskImageCtrl;
				mOpacityPanel = curBrushForm.OpacityPanelCtrl;
				mColorPanel = curBrushForm.ColorPanelCtrl;
			}

			public BrushWrapper(TerrainBrushForm curBrushForm, TerrainBrushesManager.Brush brush)
				: base(brush)
			{
				mBrushMaskImageCtrl = curBrushForm.BrushMaskImageCtrl;
				mOpacityPanel = curBrushForm.OpacityPanelCtrl;
				mColorPanel = curBrushForm.ColorPanelCtrl;
			}
		}

		/// <summary>
		/// Stored in each layer node's Tag. mTagId is one past the previous node's for appended
		/// nodes, the insert index for inserted ones, and the position for updated ones; it is used
		/// to name new layers and to block deleting the base layer. Because it is a struct, changes
		/// are made by assigning a new tag.
		/// </summary>
		internal struct LayerNodeTag
		{
			internal int mTagId;
			internal string mTextureFilePath;
			internal TerrainTypes mTerrainType;
			internal string mLayerName;

			internal LayerNodeTag(int tagId, string textureFilePath, Sims3.SimIFace.TerrainTypes terrainType, string layerName)
			{
				mTagId = tagId;
				mTextureFilePath = textureFilePath;
				mTerrainType = terrainType;
				mLayerName = layerName;
			}
		}

		#endregion BrushParameters
	}
}

namespace WorldBuilderCS
{
  partial class RoadToolForm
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

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RoadToolForm));
            this.mPlaceRoadIntersectionRadioButton = new System.Windows.Forms.RadioButton();
            this.mPlaceRoadModeRadioButton = new System.Windows.Forms.RadioButton();
            this.mPlaceSidewalkModeRadioButton = new System.Windows.Forms.RadioButton();
            this.mPlaceSidewalkIntersectionRadioButton = new System.Windows.Forms.RadioButton();
            this.mRoadObjectTexturesTreeControl = new Crownwood.DotNetMagic.Controls.TreeControl();
            this.mAddRoadTexturesButton = new System.Windows.Forms.Button();
            this.mRoadContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.setActiveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mRefreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mRefreshToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.mEditToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mDeleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mToolTip = new WorldBuilderCS.CustomToolTip(this.components);
            this.mRoadContextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // mPlaceRoadIntersectionRadioButton
            // 
            resources.ApplyResources(this.mPlaceRoadIntersectionRadioButton, "mPlaceRoadIntersectionRadioButton");
            this.mPlaceRoadIntersectionRadioButton.AutoEllipsis = true;
            this.mPlaceRoadIntersectionRadioButton.Name = "mPlaceRoadIntersectionRadioButton";
            this.mToolTip.SetToolTip(this.mPlaceRoadIntersectionRadioButton, resources.GetString("mPlaceRoadIntersectionRadioButton.ToolTip"));
            this.mPlaceRoadIntersectionRadioButton.UseVisualStyleBackColor = true;
            this.mPlaceRoadIntersectionRadioButton.CheckedChanged += new System.EventHandler(this.mPlaceRoadIntersectionRadioButton_CheckedChanged);
            // 
            // mPlaceRoadModeRadioButton
            // 
            resources.ApplyResources(this.mPlaceRoadModeRadioButton, "mPlaceRoadModeRadioButton");
            this.mPlaceRoadModeRadioButton.AutoEllipsis = true;
            this.mPlaceRoadModeRadioButton.Name = "mPlaceRoadModeRadioButton";
            this.mToolTip.SetToolTip(this.mPlaceRoadModeRadioButton, resources.GetString("mPlaceRoadModeRadioButton.ToolTip"));
            this.mPlaceRoadModeRadioButton.UseVisualStyleBackColor = true;
            this.mPlaceRoadModeRadioButton.CheckedChanged += new System.EventHandler(this.mPlaceRoadModeRadioButton_CheckedChanged);
            // 
            // mPlaceSidewalkModeRadioButton
            // 
            resources.ApplyResources(this.mPlaceSidewalkModeRadioButton, "mPlaceSidewalkModeRadioButton");
            this.mPlaceSidewalkModeRadioButton.AutoEllipsis = true;
            this.mPlaceSidewalkModeRadioButton.Name = "mPlaceSidewalkModeRadioButton";
            this.mToolTip.SetToolTip(this.mPlaceSidewalkModeRadioButton, resources.GetString("mPlaceSidewalkModeRadioButton.ToolTip"));
            this.mPlaceSidewalkModeRadioButton.UseVisualStyleBackColor = true;
            this.mPlaceSidewalkModeRadioButton.CheckedChanged += new System.EventHandler(this.mPlaceSidewalkModeRadioButton_CheckedChanged);
            // 
            // mPlaceSidewalkIntersectionRadioButton
            // 
            resources.ApplyResources(this.mPlaceSidewalkIntersectionRadioButton, "mPlaceSidewalkIntersectionRadioButton");
            this.mPlaceSidewalkIntersectionRadioButton.AutoEllipsis = true;
            this.mPlaceSidewalkIntersectionRadioButton.Name = "mPlaceSidewalkIntersectionRadioButton";
            this.mToolTip.SetToolTip(this.mPlaceSidewalkIntersectionRadioButton, resources.GetString("mPlaceSidewalkIntersectionRadioButton.ToolTip"));
            this.mPlaceSidewalkIntersectionRadioButton.UseVisualStyleBackColor = true;
            this.mPlaceSidewalkIntersectionRadioButton.CheckedChanged += new System.EventHandler(this.mPlaceSidewalkIntersectionRadioButton_CheckedChanged);
            // 
            // mRoadObjectTexturesTreeControl
            // 
            resources.ApplyResources(this.mRoadObjectTexturesTreeControl, "mRoadObjectTexturesTreeControl");
            this.mRoadObjectTexturesTreeControl.FocusNode = null;
            this.mRoadObjectTexturesTreeControl.HotBackColor = System.Drawing.Color.Empty;
            this.mRoadObjectTexturesTreeControl.HotForeColor = System.Drawing.Color.Empty;
            this.mRoadObjectTexturesTreeControl.Name = "mRoadObjectTexturesTreeControl";
            this.mRoadObjectTexturesTreeControl.SelectedNode = null;
            this.mRoadObjectTexturesTreeControl.SelectedNoFocusBackColor = System.Drawing.SystemColors.Control;
            this.mRoadObjectTexturesTreeControl.SelectMode = Crownwood.DotNetMagic.Controls.SelectMode.Multiple;
            this.mRoadObjectTexturesTreeControl.VerticalGranularity = Crownwood.DotNetMagic.Controls.VerticalGranularity.FullItem;
            this.mRoadObjectTexturesTreeControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.mRoadObjectTexturesTreeControl_MouseUp);
            // 
            // mAddRoadTexturesButton
            // 
            resources.ApplyResources(this.mAddRoadTexturesButton, "mAddRoadTexturesButton");
            this.mAddRoadTexturesButton.AutoEllipsis = true;
            this.mAddRoadTexturesButton.Name = "mAddRoadTexturesButton";
            this.mToolTip.SetToolTip(this.mAddRoadTexturesButton, resources.GetString("mAddRoadTexturesButton.ToolTip"));
            this.mAddRoadTexturesButton.UseVisualStyleBackColor = true;
            this.mAddRoadTexturesButton.Click += new System.EventHandler(this.mAddRoadTexturesButton_Click);
            // 
            // mRoadContextMenuStrip
            // 
            resources.ApplyResources(this.mRoadContextMenuStrip, "mRoadContextMenuStrip");
            this.mRoadContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.setActiveToolStripMenuItem,
            this.mRefreshToolStripMenuItem,
            this.mRefreshToolStripSeparator,
            this.mEditToolStripMenuItem,
            this.toolStripSeparator1,
            this.mDeleteToolStripMenuItem});
            this.mRoadContextMenuStrip.Name = "contextMenuStrip1";
            this.mRoadContextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.mRoadContextMenuStrip.ShowImageMargin = false;
            // 
            // setActiveToolStripMenuItem
            // 
            this.setActiveToolStripMenuItem.Name = "setActiveToolStripMenuItem";
            resources.ApplyResources(this.setActiveToolStripMenuItem, "setActiveToolStripMenuItem");
            this.setActiveToolStripMenuItem.Click += new System.EventHandler(this.setActiveToolStripMenuItem_Click);
            // 
            // mRefreshToolStripMenuItem
            // 
            this.mRefreshToolStripMenuItem.Name = "mRefreshToolStripMenuItem";
            resources.ApplyResources(this.mRefreshToolStripMenuItem, "mRefreshToolStripMenuItem");
            this.mRefreshToolStripMenuItem.Click += new System.EventHandler(this.mRefreshToolStripMenuItem_Click);
            // 
            // mRefreshToolStripSeparator
            // 
            this.mRefreshToolStripSeparator.Name = "toolStripSeparator2";
            resources.ApplyResources(this.mRefreshToolStripSeparator, "toolStripSeparator2");
            // 
            // mEditToolStripMenuItem
            // 
            this.mEditToolStripMenuItem.Name = "mEditToolStripMenuItem";
            resources.ApplyResources(this.mEditToolStripMenuItem, "mEditToolStripMenuItem");
            this.mEditToolStripMenuItem.Click += new System.EventHandler(this.mEditToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // mDeleteToolStripMenuItem
            // 
            this.mDeleteToolStripMenuItem.Name = "mDeleteToolStripMenuItem";
            resources.ApplyResources(this.mDeleteToolStripMenuItem, "mDeleteToolStripMenuItem");
            this.mDeleteToolStripMenuItem.Click += new System.EventHandler(this.mDeleteToolStripMenuItem_Click);
            // 
            // RoadToolForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.mRoadObjectTexturesTreeControl);
            this.Controls.Add(this.mPlaceSidewalkIntersectionRadioButton);
            this.Controls.Add(this.mAddRoadTexturesButton);
            this.Controls.Add(this.mPlaceRoadIntersectionRadioButton);
            this.Controls.Add(this.mPlaceRoadModeRadioButton);
            this.Controls.Add(this.mPlaceSidewalkModeRadioButton);
            this.Name = "RoadToolForm";
            this.mRoadContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);

    }

    #endregion
    
    private System.Windows.Forms.RadioButton mPlaceRoadIntersectionRadioButton;
    private System.Windows.Forms.RadioButton mPlaceRoadModeRadioButton;
    private System.Windows.Forms.RadioButton mPlaceSidewalkModeRadioButton;
    private System.Windows.Forms.RadioButton mPlaceSidewalkIntersectionRadioButton;
    private Crownwood.DotNetMagic.Controls.TreeControl mRoadObjectTexturesTreeControl;
    private System.Windows.Forms.Button mAddRoadTexturesButton;
    private System.Windows.Forms.ContextMenuStrip mRoadContextMenuStrip;
    private System.Windows.Forms.ToolStripMenuItem mDeleteToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem setActiveToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private CustomToolTip mToolTip;
    private System.Windows.Forms.ToolStripMenuItem mRefreshToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator mRefreshToolStripSeparator;
    private System.Windows.Forms.ToolStripMenuItem mEditToolStripMenuItem;
    }
}

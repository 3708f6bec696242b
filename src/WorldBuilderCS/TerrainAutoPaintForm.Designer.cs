namespace WorldBuilderCS {
    public partial class TerrainAutoPaintForm : System.Windows.Forms.Form {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button mRepaintTerrainButton;
        private System.Windows.Forms.SplitContainer splitContainer3;
        private System.Windows.Forms.CheckBox mBaseRock1CheckBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox mBaseGrass2CheckBox;
        private System.Windows.Forms.CheckBox mBaseGrass1CheckBox;
        private System.Windows.Forms.CheckBox mBaseSand2CheckBox;
        private System.Windows.Forms.CheckBox mBaseSand1CheckBox;
        private System.Windows.Forms.CheckBox mBaseDirt2CheckBox;
        private System.Windows.Forms.CheckBox mBaseDirt1CheckBox;
        private System.Windows.Forms.CheckBox mBaseRock2CheckBox;
        private System.Windows.Forms.CheckBox mConcaveGrass2CheckBox;
        private System.Windows.Forms.CheckBox mConcaveGrass1CheckBox;
        private System.Windows.Forms.CheckBox mConcaveSand2CheckBox;
        private System.Windows.Forms.CheckBox mConcaveSand1CheckBox;
        private System.Windows.Forms.CheckBox mConcaveDirt2CheckBox;
        private System.Windows.Forms.CheckBox mConcaveDirt1CheckBox;
        private System.Windows.Forms.CheckBox mConcaveRock2CheckBox;
        private System.Windows.Forms.CheckBox mConcaveRock1CheckBox;
        private System.Windows.Forms.NumericUpDown mBaseSand2UpDown;
        private System.Windows.Forms.NumericUpDown mBaseSand1UpDown;
        private System.Windows.Forms.NumericUpDown mBaseDirt2UpDown;
        private System.Windows.Forms.NumericUpDown mBaseDirt1UpDown;
        private System.Windows.Forms.NumericUpDown mBaseRock2UpDown;
        private System.Windows.Forms.NumericUpDown mBaseRock1UpDown;
        private System.Windows.Forms.NumericUpDown mBaseGrass2UpDown;
        private System.Windows.Forms.NumericUpDown mBaseGrass1UpDown;
        private CustomToolTip mToolTip;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TerrainAutoPaintForm));
            this.label1 = new System.Windows.Forms.Label();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.mBaseGrass2UpDown = new System.Windows.Forms.NumericUpDown();
            this.mBaseGrass1UpDown = new System.Windows.Forms.NumericUpDown();
            this.mBaseSand2UpDown = new System.Windows.Forms.NumericUpDown();
            this.mBaseSand1UpDown = new System.Windows.Forms.NumericUpDown();
            this.mBaseDirt2UpDown = new System.Windows.Forms.NumericUpDown();
            this.mBaseDirt1UpDown = new System.Windows.Forms.NumericUpDown();
            this.mBaseRock2UpDown = new System.Windows.Forms.NumericUpDown();
            this.mBaseRock1UpDown = new System.Windows.Forms.NumericUpDown();
            this.mBaseGrass2CheckBox = new System.Windows.Forms.CheckBox();
            this.mBaseGrass1CheckBox = new System.Windows.Forms.CheckBox();
            this.mBaseSand2CheckBox = new System.Windows.Forms.CheckBox();
            this.mBaseSand1CheckBox = new System.Windows.Forms.CheckBox();
            this.mBaseDirt2CheckBox = new System.Windows.Forms.CheckBox();
            this.mBaseDirt1CheckBox = new System.Windows.Forms.CheckBox();
            this.mBaseRock2CheckBox = new System.Windows.Forms.CheckBox();
            this.mBaseRock1CheckBox = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.mConcaveGrass2CheckBox = new System.Windows.Forms.CheckBox();
            this.mConcaveGrass1CheckBox = new System.Windows.Forms.CheckBox();
            this.mConcaveSand2CheckBox = new System.Windows.Forms.CheckBox();
            this.mConcaveSand1CheckBox = new System.Windows.Forms.CheckBox();
            this.mConcaveDirt2CheckBox = new System.Windows.Forms.CheckBox();
            this.mConcaveDirt1CheckBox = new System.Windows.Forms.CheckBox();
            this.mConcaveRock2CheckBox = new System.Windows.Forms.CheckBox();
            this.mConcaveRock1CheckBox = new System.Windows.Forms.CheckBox();
            this.splitContainer3 = new System.Windows.Forms.SplitContainer();
            this.mRepaintTerrainButton = new System.Windows.Forms.Button();
            this.mToolTip = new WorldBuilderCS.CustomToolTip(this.components);
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mBaseGrass2UpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mBaseGrass1UpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mBaseSand2UpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mBaseSand1UpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mBaseDirt2UpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mBaseDirt1UpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mBaseRock2UpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mBaseRock1UpDown)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.splitContainer3.Panel1.SuspendLayout();
            this.splitContainer3.Panel2.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.DarkRed;
            this.label1.Name = "label1";
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer3);
            // 
            // splitContainer2
            // 
            resources.ApplyResources(this.splitContainer2, "splitContainer2");
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.groupBox1);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.groupBox2);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.mBaseGrass2UpDown);
            this.groupBox1.Controls.Add(this.mBaseGrass1UpDown);
            this.groupBox1.Controls.Add(this.mBaseSand2UpDown);
            this.groupBox1.Controls.Add(this.mBaseSand1UpDown);
            this.groupBox1.Controls.Add(this.mBaseDirt2UpDown);
            this.groupBox1.Controls.Add(this.mBaseDirt1UpDown);
            this.groupBox1.Controls.Add(this.mBaseRock2UpDown);
            this.groupBox1.Controls.Add(this.mBaseRock1UpDown);
            this.groupBox1.Controls.Add(this.mBaseGrass2CheckBox);
            this.groupBox1.Controls.Add(this.mBaseGrass1CheckBox);
            this.groupBox1.Controls.Add(this.mBaseSand2CheckBox);
            this.groupBox1.Controls.Add(this.mBaseSand1CheckBox);
            this.groupBox1.Controls.Add(this.mBaseDirt2CheckBox);
            this.groupBox1.Controls.Add(this.mBaseDirt1CheckBox);
            this.groupBox1.Controls.Add(this.mBaseRock2CheckBox);
            this.groupBox1.Controls.Add(this.mBaseRock1CheckBox);
            this.groupBox1.Controls.Add(this.label3);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // mBaseGrass2UpDown
            // 
            resources.ApplyResources(this.mBaseGrass2UpDown, "mBaseGrass2UpDown");
            this.mBaseGrass2UpDown.Name = "mBaseGrass2UpDown";
            // 
            // mBaseGrass1UpDown
            // 
            resources.ApplyResources(this.mBaseGrass1UpDown, "mBaseGrass1UpDown");
            this.mBaseGrass1UpDown.Name = "mBaseGrass1UpDown";
            // 
            // mBaseSand2UpDown
            // 
            resources.ApplyResources(this.mBaseSand2UpDown, "mBaseSand2UpDown");
            this.mBaseSand2UpDown.Name = "mBaseSand2UpDown";
            // 
            // mBaseSand1UpDown
            // 
            resources.ApplyResources(this.mBaseSand1UpDown, "mBaseSand1UpDown");
            this.mBaseSand1UpDown.Name = "mBaseSand1UpDown";
            // 
            // mBaseDirt2UpDown
            // 
            resources.ApplyResources(this.mBaseDirt2UpDown, "mBaseDirt2UpDown");
            this.mBaseDirt2UpDown.Name = "mBaseDirt2UpDown";
            // 
            // mBaseDirt1UpDown
            // 
            resources.ApplyResources(this.mBaseDirt1UpDown, "mBaseDirt1UpDown");
            this.mBaseDirt1UpDown.Name = "mBaseDirt1UpDown";
            // 
            // mBaseRock2UpDown
            // 
            resources.ApplyResources(this.mBaseRock2UpDown, "mBaseRock2UpDown");
            this.mBaseRock2UpDown.Name = "mBaseRock2UpDown";
            // 
            // mBaseRock1UpDown
            // 
            resources.ApplyResources(this.mBaseRock1UpDown, "mBaseRock1UpDown");
            this.mBaseRock1UpDown.Name = "mBaseRock1UpDown";
            // 
            // mBaseGrass2CheckBox
            // 
            resources.ApplyResources(this.mBaseGrass2CheckBox, "mBaseGrass2CheckBox");
            this.mBaseGrass2CheckBox.Name = "mBaseGrass2CheckBox";
            this.mBaseGrass2CheckBox.UseVisualStyleBackColor = true;
            // 
            // mBaseGrass1CheckBox
            // 
            resources.ApplyResources(this.mBaseGrass1CheckBox, "mBaseGrass1CheckBox");
            this.mBaseGrass1CheckBox.Name = "mBaseGrass1CheckBox";
            this.mBaseGrass1CheckBox.UseVisualStyleBackColor = true;
            // 
            // mBaseSand2CheckBox
            // 
            resources.ApplyResources(this.mBaseSand2CheckBox, "mBaseSand2CheckBox");
            this.mBaseSand2CheckBox.Name = "mBaseSand2CheckBox";
            this.mBaseSand2CheckBox.UseVisualStyleBackColor = true;
            // 
            // mBaseSand1CheckBox
            // 
            resources.ApplyResources(this.mBaseSand1CheckBox, "mBaseSand1CheckBox");
            this.mBaseSand1CheckBox.Name = "mBaseSand1CheckBox";
            this.mBaseSand1CheckBox.UseVisualStyleBackColor = true;
            // 
            // mBaseDirt2CheckBox
            // 
            resources.ApplyResources(this.mBaseDirt2CheckBox, "mBaseDirt2CheckBox");
            this.mBaseDirt2CheckBox.Name = "mBaseDirt2CheckBox";
            this.mBaseDirt2CheckBox.UseVisualStyleBackColor = true;
            // 
            // mBaseDirt1CheckBox
            // 
            resources.ApplyResources(this.mBaseDirt1CheckBox, "mBaseDirt1CheckBox");
            this.mBaseDirt1CheckBox.Name = "mBaseDirt1CheckBox";
            this.mBaseDirt1CheckBox.UseVisualStyleBackColor = true;
            // 
            // mBaseRock2CheckBox
            // 
            resources.ApplyResources(this.mBaseRock2CheckBox, "mBaseRock2CheckBox");
            this.mBaseRock2CheckBox.Name = "mBaseRock2CheckBox";
            this.mBaseRock2CheckBox.UseVisualStyleBackColor = true;
            // 
            // mBaseRock1CheckBox
            // 
            resources.ApplyResources(this.mBaseRock1CheckBox, "mBaseRock1CheckBox");
            this.mBaseRock1CheckBox.Name = "mBaseRock1CheckBox";
            this.mBaseRock1CheckBox.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.mConcaveGrass2CheckBox);
            this.groupBox2.Controls.Add(this.mConcaveGrass1CheckBox);
            this.groupBox2.Controls.Add(this.mConcaveSand2CheckBox);
            this.groupBox2.Controls.Add(this.mConcaveSand1CheckBox);
            this.groupBox2.Controls.Add(this.mConcaveDirt2CheckBox);
            this.groupBox2.Controls.Add(this.mConcaveDirt1CheckBox);
            this.groupBox2.Controls.Add(this.mConcaveRock2CheckBox);
            this.groupBox2.Controls.Add(this.mConcaveRock1CheckBox);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // mConcaveGrass2CheckBox
            // 
            resources.ApplyResources(this.mConcaveGrass2CheckBox, "mConcaveGrass2CheckBox");
            this.mConcaveGrass2CheckBox.Name = "mConcaveGrass2CheckBox";
            this.mConcaveGrass2CheckBox.UseVisualStyleBackColor = true;
            // 
            // mConcaveGrass1CheckBox
            // 
            resources.ApplyResources(this.mConcaveGrass1CheckBox, "mConcaveGrass1CheckBox");
            this.mConcaveGrass1CheckBox.Name = "mConcaveGrass1CheckBox";
            this.mConcaveGrass1CheckBox.UseVisualStyleBackColor = true;
            // 
            // mConcaveSand2CheckBox
            // 
            resources.ApplyResources(this.mConcaveSand2CheckBox, "mConcaveSand2CheckBox");
            this.mConcaveSand2CheckBox.Name = "mConcaveSand2CheckBox";
            this.mConcaveSand2CheckBox.UseVisualStyleBackColor = true;
            // 
            // mConcaveSand1CheckBox
            // 
            resources.ApplyResources(this.mConcaveSand1CheckBox, "mConcaveSand1CheckBox");
            this.mConcaveSand1CheckBox.Name = "mConcaveSand1CheckBox";
            this.mConcaveSand1CheckBox.UseVisualStyleBackColor = true;
            // 
            // mConcaveDirt2CheckBox
            // 
            resources.ApplyResources(this.mConcaveDirt2CheckBox, "mConcaveDirt2CheckBox");
            this.mConcaveDirt2CheckBox.Name = "mConcaveDirt2CheckBox";
            this.mConcaveDirt2CheckBox.UseVisualStyleBackColor = true;
            // 
            // mConcaveDirt1CheckBox
            // 
            resources.ApplyResources(this.mConcaveDirt1CheckBox, "mConcaveDirt1CheckBox");
            this.mConcaveDirt1CheckBox.Name = "mConcaveDirt1CheckBox";
            this.mConcaveDirt1CheckBox.UseVisualStyleBackColor = true;
            // 
            // mConcaveRock2CheckBox
            // 
            resources.ApplyResources(this.mConcaveRock2CheckBox, "mConcaveRock2CheckBox");
            this.mConcaveRock2CheckBox.Name = "mConcaveRock2CheckBox";
            this.mConcaveRock2CheckBox.UseVisualStyleBackColor = true;
            // 
            // mConcaveRock1CheckBox
            // 
            resources.ApplyResources(this.mConcaveRock1CheckBox, "mConcaveRock1CheckBox");
            this.mConcaveRock1CheckBox.Name = "mConcaveRock1CheckBox";
            this.mConcaveRock1CheckBox.UseVisualStyleBackColor = true;
            // 
            // splitContainer3
            // 
            resources.ApplyResources(this.splitContainer3, "splitContainer3");
            this.splitContainer3.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer3.Name = "splitContainer3";
            // 
            // splitContainer3.Panel1
            // 
            this.splitContainer3.Panel1.Controls.Add(this.mRepaintTerrainButton);
            // 
            // splitContainer3.Panel2
            // 
            this.splitContainer3.Panel2.Controls.Add(this.label1);
            // 
            // mRepaintTerrainButton
            // 
            resources.ApplyResources(this.mRepaintTerrainButton, "mRepaintTerrainButton");
            this.mRepaintTerrainButton.Name = "mRepaintTerrainButton";
            this.mToolTip.SetToolTip(this.mRepaintTerrainButton, resources.GetString("mRepaintTerrainButton.ToolTip"));
            this.mRepaintTerrainButton.UseVisualStyleBackColor = true;
            this.mRepaintTerrainButton.Click += new System.EventHandler(this.mRepaintTerrainButton_Click);
            // 
            // TerrainAutoPaintForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.splitContainer1);
            this.Name = "TerrainAutoPaintForm";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mBaseGrass2UpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mBaseGrass1UpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mBaseSand2UpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mBaseSand1UpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mBaseDirt2UpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mBaseDirt1UpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mBaseRock2UpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mBaseRock1UpDown)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.splitContainer3.Panel1.ResumeLayout(false);
            this.splitContainer3.Panel2.ResumeLayout(false);
            this.splitContainer3.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}

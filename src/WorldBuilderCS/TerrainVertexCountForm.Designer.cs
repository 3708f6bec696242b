namespace WorldBuilderCS
{
    partial class TerrainVertexCountForm
    {
        private CustomToolTip mToolTip;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.GroupBox mHighLodGroupBox;
        private System.Windows.Forms.GroupBox mLowLodGroupBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown mHLodMaxChunkVertsUpDown;
        private System.Windows.Forms.NumericUpDown mHLodTotalVertsUpDown;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox mHLodSplitToleranceTextBox;
        private System.Windows.Forms.TextBox mHLodVertsBeforeTextBox;
        private System.Windows.Forms.TextBox mHLodTrianglesAfterTextBox;
        private System.Windows.Forms.TextBox mHLodVertsAfterTextBox;
        private System.Windows.Forms.TextBox mHLodTrianglesBeforeTextBox;
        private System.Windows.Forms.Button mHighLodApplyButton;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Button mLowLodApplyButton;
        private System.Windows.Forms.TextBox mLLodSplitToleranceTextBox;
        private System.Windows.Forms.NumericUpDown mLLodTotalVertsUpDown;
        private System.Windows.Forms.NumericUpDown mLLodMaxChunkVertsUpDown;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox mLLodTrianglesBeforeTextBox;
        private System.Windows.Forms.TextBox mLLodTrianglesAfterTextBox;
        private System.Windows.Forms.TextBox mLLodVertsAfterTextBox;
        private System.Windows.Forms.TextBox mLLodVertsBeforeTextBox;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private Sims3.CSHost.WorldTerrain mTerrain;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TerrainVertexCountForm));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.mHLodMaxChunkVertsUpDown = new System.Windows.Forms.NumericUpDown();
            this.mHLodTotalVertsUpDown = new System.Windows.Forms.NumericUpDown();
            this.mHLodSplitToleranceTextBox = new System.Windows.Forms.TextBox();
            this.mHighLodApplyButton = new System.Windows.Forms.Button();
            this.mHighLodGroupBox = new System.Windows.Forms.GroupBox();
            this.label7 = new System.Windows.Forms.Label();
            this.mHLodTrianglesBeforeTextBox = new System.Windows.Forms.TextBox();
            this.mHLodTrianglesAfterTextBox = new System.Windows.Forms.TextBox();
            this.mHLodVertsAfterTextBox = new System.Windows.Forms.TextBox();
            this.mHLodVertsBeforeTextBox = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.mLowLodGroupBox = new System.Windows.Forms.GroupBox();
            this.label8 = new System.Windows.Forms.Label();
            this.mLLodTrianglesBeforeTextBox = new System.Windows.Forms.TextBox();
            this.mLLodTrianglesAfterTextBox = new System.Windows.Forms.TextBox();
            this.mLLodVertsAfterTextBox = new System.Windows.Forms.TextBox();
            this.mLLodVertsBeforeTextBox = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.mLowLodApplyButton = new System.Windows.Forms.Button();
            this.mLLodSplitToleranceTextBox = new System.Windows.Forms.TextBox();
            this.mLLodTotalVertsUpDown = new System.Windows.Forms.NumericUpDown();
            this.mLLodMaxChunkVertsUpDown = new System.Windows.Forms.NumericUpDown();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.mToolTip = new WorldBuilderCS.CustomToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.mHLodMaxChunkVertsUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mHLodTotalVertsUpDown)).BeginInit();
            this.mHighLodGroupBox.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.mLowLodGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mLLodTotalVertsUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mLLodMaxChunkVertsUpDown)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // mHLodMaxChunkVertsUpDown
            // 
            resources.ApplyResources(this.mHLodMaxChunkVertsUpDown, "mHLodMaxChunkVertsUpDown");
            this.mHLodMaxChunkVertsUpDown.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.mHLodMaxChunkVertsUpDown.Name = "mHLodMaxChunkVertsUpDown";
            // 
            // mHLodTotalVertsUpDown
            // 
            resources.ApplyResources(this.mHLodTotalVertsUpDown, "mHLodTotalVertsUpDown");
            this.mHLodTotalVertsUpDown.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.mHLodTotalVertsUpDown.Name = "mHLodTotalVertsUpDown";
            // 
            // mHLodSplitToleranceTextBox
            // 
            resources.ApplyResources(this.mHLodSplitToleranceTextBox, "mHLodSplitToleranceTextBox");
            this.mHLodSplitToleranceTextBox.Name = "mHLodSplitToleranceTextBox";
            this.mHLodSplitToleranceTextBox.ReadOnly = true;
            // 
            // mHighLodApplyButton
            // 
            resources.ApplyResources(this.mHighLodApplyButton, "mHighLodApplyButton");
            this.mHighLodApplyButton.Name = "mHighLodApplyButton";
            this.mToolTip.SetToolTip(this.mHighLodApplyButton, resources.GetString("mHighLodApplyButton.ToolTip"));
            this.mHighLodApplyButton.UseVisualStyleBackColor = true;
            this.mHighLodApplyButton.Click += new System.EventHandler(this.mHighLodApplyButton_Click);
            // 
            // mHighLodGroupBox
            // 
            this.mHighLodGroupBox.Controls.Add(this.label7);
            this.mHighLodGroupBox.Controls.Add(this.mHLodTrianglesBeforeTextBox);
            this.mHighLodGroupBox.Controls.Add(this.mHLodTrianglesAfterTextBox);
            this.mHighLodGroupBox.Controls.Add(this.mHLodVertsAfterTextBox);
            this.mHighLodGroupBox.Controls.Add(this.mHLodVertsBeforeTextBox);
            this.mHighLodGroupBox.Controls.Add(this.label6);
            this.mHighLodGroupBox.Controls.Add(this.label4);
            this.mHighLodGroupBox.Controls.Add(this.label3);
            this.mHighLodGroupBox.Controls.Add(this.mHighLodApplyButton);
            this.mHighLodGroupBox.Controls.Add(this.mHLodSplitToleranceTextBox);
            this.mHighLodGroupBox.Controls.Add(this.mHLodTotalVertsUpDown);
            this.mHighLodGroupBox.Controls.Add(this.mHLodMaxChunkVertsUpDown);
            this.mHighLodGroupBox.Controls.Add(this.label5);
            this.mHighLodGroupBox.Controls.Add(this.label2);
            this.mHighLodGroupBox.Controls.Add(this.label1);
            resources.ApplyResources(this.mHighLodGroupBox, "mHighLodGroupBox");
            this.mHighLodGroupBox.Name = "mHighLodGroupBox";
            this.mHighLodGroupBox.TabStop = false;
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // mHLodTrianglesBeforeTextBox
            // 
            resources.ApplyResources(this.mHLodTrianglesBeforeTextBox, "mHLodTrianglesBeforeTextBox");
            this.mHLodTrianglesBeforeTextBox.Name = "mHLodTrianglesBeforeTextBox";
            this.mHLodTrianglesBeforeTextBox.ReadOnly = true;
            // 
            // mHLodTrianglesAfterTextBox
            // 
            resources.ApplyResources(this.mHLodTrianglesAfterTextBox, "mHLodTrianglesAfterTextBox");
            this.mHLodTrianglesAfterTextBox.Name = "mHLodTrianglesAfterTextBox";
            this.mHLodTrianglesAfterTextBox.ReadOnly = true;
            // 
            // mHLodVertsAfterTextBox
            // 
            resources.ApplyResources(this.mHLodVertsAfterTextBox, "mHLodVertsAfterTextBox");
            this.mHLodVertsAfterTextBox.Name = "mHLodVertsAfterTextBox";
            this.mHLodVertsAfterTextBox.ReadOnly = true;
            // 
            // mHLodVertsBeforeTextBox
            // 
            resources.ApplyResources(this.mHLodVertsBeforeTextBox, "mHLodVertsBeforeTextBox");
            this.mHLodVertsBeforeTextBox.Name = "mHLodVertsBeforeTextBox";
            this.mHLodVertsBeforeTextBox.ReadOnly = true;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.mHighLodGroupBox);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.mLowLodGroupBox);
            // 
            // mLowLodGroupBox
            // 
            this.mLowLodGroupBox.Controls.Add(this.label8);
            this.mLowLodGroupBox.Controls.Add(this.mLLodTrianglesBeforeTextBox);
            this.mLowLodGroupBox.Controls.Add(this.mLLodTrianglesAfterTextBox);
            this.mLowLodGroupBox.Controls.Add(this.mLLodVertsAfterTextBox);
            this.mLowLodGroupBox.Controls.Add(this.mLLodVertsBeforeTextBox);
            this.mLowLodGroupBox.Controls.Add(this.label9);
            this.mLowLodGroupBox.Controls.Add(this.label10);
            this.mLowLodGroupBox.Controls.Add(this.label11);
            this.mLowLodGroupBox.Controls.Add(this.mLowLodApplyButton);
            this.mLowLodGroupBox.Controls.Add(this.mLLodSplitToleranceTextBox);
            this.mLowLodGroupBox.Controls.Add(this.mLLodTotalVertsUpDown);
            this.mLowLodGroupBox.Controls.Add(this.mLLodMaxChunkVertsUpDown);
            this.mLowLodGroupBox.Controls.Add(this.label12);
            this.mLowLodGroupBox.Controls.Add(this.label13);
            this.mLowLodGroupBox.Controls.Add(this.label14);
            resources.ApplyResources(this.mLowLodGroupBox, "mLowLodGroupBox");
            this.mLowLodGroupBox.Name = "mLowLodGroupBox";
            this.mLowLodGroupBox.TabStop = false;
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // mLLodTrianglesBeforeTextBox
            // 
            resources.ApplyResources(this.mLLodTrianglesBeforeTextBox, "mLLodTrianglesBeforeTextBox");
            this.mLLodTrianglesBeforeTextBox.Name = "mLLodTrianglesBeforeTextBox";
            this.mLLodTrianglesBeforeTextBox.ReadOnly = true;
            // 
            // mLLodTrianglesAfterTextBox
            // 
            resources.ApplyResources(this.mLLodTrianglesAfterTextBox, "mLLodTrianglesAfterTextBox");
            this.mLLodTrianglesAfterTextBox.Name = "mLLodTrianglesAfterTextBox";
            this.mLLodTrianglesAfterTextBox.ReadOnly = true;
            // 
            // mLLodVertsAfterTextBox
            // 
            resources.ApplyResources(this.mLLodVertsAfterTextBox, "mLLodVertsAfterTextBox");
            this.mLLodVertsAfterTextBox.Name = "mLLodVertsAfterTextBox";
            this.mLLodVertsAfterTextBox.ReadOnly = true;
            // 
            // mLLodVertsBeforeTextBox
            // 
            resources.ApplyResources(this.mLLodVertsBeforeTextBox, "mLLodVertsBeforeTextBox");
            this.mLLodVertsBeforeTextBox.Name = "mLLodVertsBeforeTextBox";
            this.mLLodVertsBeforeTextBox.ReadOnly = true;
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // mLowLodApplyButton
            // 
            resources.ApplyResources(this.mLowLodApplyButton, "mLowLodApplyButton");
            this.mLowLodApplyButton.Name = "mLowLodApplyButton";
            this.mToolTip.SetToolTip(this.mLowLodApplyButton, resources.GetString("mLowLodApplyButton.ToolTip"));
            this.mLowLodApplyButton.UseVisualStyleBackColor = true;
            this.mLowLodApplyButton.Click += new System.EventHandler(this.mLowLodApplyButton_Click);
            // 
            // mLLodSplitToleranceTextBox
            // 
            resources.ApplyResources(this.mLLodSplitToleranceTextBox, "mLLodSplitToleranceTextBox");
            this.mLLodSplitToleranceTextBox.Name = "mLLodSplitToleranceTextBox";
            this.mLLodSplitToleranceTextBox.ReadOnly = true;
            // 
            // mLLodTotalVertsUpDown
            // 
            resources.ApplyResources(this.mLLodTotalVertsUpDown, "mLLodTotalVertsUpDown");
            this.mLLodTotalVertsUpDown.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.mLLodTotalVertsUpDown.Name = "mLLodTotalVertsUpDown";
            // 
            // mLLodMaxChunkVertsUpDown
            // 
            resources.ApplyResources(this.mLLodMaxChunkVertsUpDown, "mLLodMaxChunkVertsUpDown");
            this.mLLodMaxChunkVertsUpDown.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.mLLodMaxChunkVertsUpDown.Name = "mLLodMaxChunkVertsUpDown";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // splitContainer2
            // 
            resources.ApplyResources(this.splitContainer2, "splitContainer2");
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.splitContainer1);
            // 
            // TerrainVertexCountForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.splitContainer2);
            this.Name = "TerrainVertexCountForm";
            ((System.ComponentModel.ISupportInitialize)(this.mHLodMaxChunkVertsUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mHLodTotalVertsUpDown)).EndInit();
            this.mHighLodGroupBox.ResumeLayout(false);
            this.mHighLodGroupBox.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.mLowLodGroupBox.ResumeLayout(false);
            this.mLowLodGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mLLodTotalVertsUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mLLodMaxChunkVertsUpDown)).EndInit();
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}

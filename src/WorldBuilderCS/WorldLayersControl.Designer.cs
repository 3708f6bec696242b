namespace WorldBuilderCS {
    
    
    /// <summary>
    /// Summary description for WorldLayersControl.
    /// </summary>
    partial class WorldLayersControl {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                Shutdown();
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorldLayersControl));
            this.mSearchableTreeControl = new ToolUtil.SearchableTreeControl();
            this.SuspendLayout();
            // 
            // mSearchableTreeControl
            // 
            this.mSearchableTreeControl.AllowDrop = true;
            resources.ApplyResources(this.mSearchableTreeControl, "mSearchableTreeControl");
            this.mSearchableTreeControl.FilterLabelName = "Filter:";
            this.mSearchableTreeControl.Name = "mSearchableTreeControl";
            // 
            // WorldLayersControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.mSearchableTreeControl);
            this.Name = "WorldLayersControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }
        #endregion

        private ToolUtil.SearchableTreeControl mSearchableTreeControl;
    }
}

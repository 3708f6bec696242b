using System.Drawing;
using System.Windows.Forms;

namespace WorldBuilderCS
{
    /// <summary>
    /// Export world (internal edition): the pattern of the string table keys whose texts are exported
    /// with the world. Empty means the keys under the world file's name.
    /// </summary>
    public class WorldTextExportDialog : Form
    {
        private Label mPatternLabel;
        private TextBox mPatternTextBox;
        private Button mOkButton;
        private Button mCancelButton;

        public string HalExportKeyPattern
        {
            // Trimmed, so input of only spaces counts as empty, which the label says means the
            // world file's name.
            get { return mPatternTextBox.Text.Trim(); }
        }

        public WorldTextExportDialog()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.mPatternLabel = new Label();
            this.mPatternTextBox = new TextBox();
            this.mOkButton = new Button();
            this.mCancelButton = new Button();
            this.SuspendLayout();
            // 
            // mPatternLabel
            // 
            this.mPatternLabel.Location = new Point(12, 12);
            this.mPatternLabel.Size = new Size(336, 32);
            this.mPatternLabel.Text = "String key pattern of the world's texts (empty: the world file's name followed by /):";
            // 
            // mPatternTextBox
            // 
            this.mPatternTextBox.Location = new Point(12, 48);
            this.mPatternTextBox.Size = new Size(336, 20);
            // 
            // mOkButton
            // 
            this.mOkButton.DialogResult = DialogResult.OK;
            this.mOkButton.Location = new Point(192, 80);
            this.mOkButton.Size = new Size(75, 23);
            this.mOkButton.Text = "OK";
            // 
            // mCancelButton
            // 
            this.mCancelButton.DialogResult = DialogResult.Cancel;
            this.mCancelButton.Location = new Point(273, 80);
            this.mCancelButton.Size = new Size(75, 23);
            this.mCancelButton.Text = "Cancel";
            // 
            // WorldTextExportDialog
            // 
            this.AcceptButton = this.mOkButton;
            this.CancelButton = this.mCancelButton;
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(360, 115);
            this.Controls.Add(this.mPatternLabel);
            this.Controls.Add(this.mPatternTextBox);
            this.Controls.Add(this.mOkButton);
            this.Controls.Add(this.mCancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "WorldTextExportDialog";
            this.Text = "Export World Texts";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

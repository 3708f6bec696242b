/*
 * A fixed dialog naming the program and showing its version; its OK button is both the accept and
 * the cancel button, so Enter and Escape both close it.
 */
using System.Drawing;
using System.Windows.Forms;
using WorldBuilderCS.Localization;

namespace WorldBuilderCS
{
    /// <summary>
    /// Help > Version: the program's name and version.
    /// </summary>
    public class AboutForm : Form
    {
        private Label mNameLabel;
        private Label mVersionLabel;
        private Button mOkButton;

        public AboutForm()
        {
            InitializeComponent();
            this.Text = Strings.kApp_About;
            mNameLabel.Text = Strings.kAppName;
            // The version is read from the assembly that holds this form, once, at construction.
            mVersionLabel.Text = typeof(AboutForm).Assembly.GetName().Version.ToString();
        }

        private void InitializeComponent()
        {
            this.mNameLabel = new Label();
            this.mVersionLabel = new Label();
            this.mOkButton = new Button();
            this.SuspendLayout();
            // 
            // mNameLabel
            // 
            this.mNameLabel.Font = new Font(this.Font.FontFamily, 12F, FontStyle.Bold);
            this.mNameLabel.Location = new Point(12, 12);
            this.mNameLabel.Size = new Size(276, 24);
            // 
            // mVersionLabel
            // 
            this.mVersionLabel.Location = new Point(12, 42);
            this.mVersionLabel.Size = new Size(276, 20);
            // 
            // mOkButton
            // 
            this.mOkButton.DialogResult = DialogResult.OK;
            this.mOkButton.Location = new Point(213, 72);
            this.mOkButton.Size = new Size(75, 23);
            this.mOkButton.Text = "OK";
            // 
            // AboutForm
            // 
            this.AcceptButton = this.mOkButton;
            this.CancelButton = this.mOkButton;
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(300, 107);
            this.Controls.Add(this.mNameLabel);
            this.Controls.Add(this.mVersionLabel);
            this.Controls.Add(this.mOkButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "AboutForm";
            this.ResumeLayout(false);
        }
    }
}

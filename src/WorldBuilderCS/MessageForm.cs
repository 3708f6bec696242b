/*
 * Shows a long text read-only in a scrollable box beside an icon, with one OK button that both
 * Enter and Escape press; the constructor fills in the controls that InitializeComponent builds.
 */
using System.Drawing;
using System.Windows.Forms;

namespace WorldBuilderCS
{
    /// <summary>
    /// A message box for long texts (the world save log): an icon, the text in a scrollable box and OK.
    /// </summary>
    public class MessageForm : Form
    {
        private PictureBox mIconBox;
        private TextBox mTextBox;
        private Button mOkButton;

        public MessageForm(string text, string caption, Icon icon)
        {
            InitializeComponent();
            this.Text = caption;
            mIconBox.Image = icon.ToBitmap();
            // Line ends are made uniform first, because a multiline TextBox needs CRLF to break
            // lines. For example, "a\nb\r\nc" becomes "a\nb\nc" and then "a\r\nb\r\nc"; without
            // the first Replace, each existing "\r\n" would turn into "\r\r\n".
            mTextBox.Text = text.Replace("\r\n", "\n").Replace("\n", "\r\n");
            mTextBox.Select(0, 0);
        }

        private void InitializeComponent()
        {
            this.mIconBox = new PictureBox();
            this.mTextBox = new TextBox();
            this.mOkButton = new Button();
            this.SuspendLayout();
            // 
            // mIconBox
            // 
            this.mIconBox.Location = new Point(12, 12);
            this.mIconBox.Size = new Size(32, 32);
            // 
            // mTextBox
            // 
            this.mTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.mTextBox.Location = new Point(56, 12);
            this.mTextBox.Multiline = true;
            this.mTextBox.ReadOnly = true;
            this.mTextBox.ScrollBars = ScrollBars.Vertical;
            this.mTextBox.Size = new Size(432, 240);
            // 
            // mOkButton
            // 
            this.mOkButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.mOkButton.DialogResult = DialogResult.OK;
            this.mOkButton.Location = new Point(413, 264);
            this.mOkButton.Size = new Size(75, 23);
            this.mOkButton.Text = "OK";
            // 
            // MessageForm
            // 
            this.AcceptButton = this.mOkButton;
            this.CancelButton = this.mOkButton;
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(500, 299);
            this.Controls.Add(this.mIconBox);
            this.Controls.Add(this.mTextBox);
            this.Controls.Add(this.mOkButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(300, 200);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "MessageForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

// Replacement for the tool library's start-up wait window (ToolUtil.StartupWaitForm): a small window with a
// message, shown while a long start-up step runs.
using System.Drawing;
using System.Windows.Forms;

namespace ToolUtil
{
    public class StartupWaitForm : Form
    {
        private static StartupWaitForm sForm;

        public static void ShowWaitForm(string label)
        {
            CloseForm();
            sForm = new StartupWaitForm();
            sForm.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            sForm.StartPosition = FormStartPosition.CenterScreen;
            sForm.ClientSize = new Size(300, 60);
            sForm.Controls.Add(new Label { Text = label, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            sForm.Show();
            sForm.Refresh();
        }

        public static void CloseForm()
        {
            if (sForm != null)
            {
                sForm.Close();
                sForm.Dispose();
                sForm = null;
            }
        }
    }
}

// Stand-in for the tool library's revision-control forms (ToolUtil.RevisionControl.PendingFilesForm, ClientSpecForm):
// the pending check-outs list and the client-spec picker, for a client that never reaches a server.
using System.Windows.Forms;
using Sims3.RevisionControl;

namespace ToolUtil.RevisionControl
{
    /// <summary>Files open in the world's changelist, shown docked as "Pending Check Outs".</summary>
    public class PendingFilesForm
    {
        private ListBox mFileList = new ListBox();
        private RCS mRCS;
        private string mChangeList = string.Empty;
        private ValidateChangeList mValidate;

        public Control RCSTreeControl
        {
            get { return mFileList; }
        }

        public bool HasFilesToSubmit
        {
            get { return mFileList.Items.Count > 0; }
        }

        public void Init(RCS rcs, string changeList, string[] files, ValidateChangeList validate)
        {
            mRCS = rcs;
            mChangeList = changeList;
            mValidate = validate;
            mFileList.Items.Clear();
            if (files != null)
            {
                mFileList.Items.AddRange(files);
            }
        }

        public void Shutdown()
        {
            mFileList.Items.Clear();
            mRCS = null;
        }

        public bool SubmitAllFiles(string changeList)
        {
            if (mRCS == null || !mRCS.Connected)
            {
                return false;
            }
            string error;
            return mValidate == null || mValidate(ref changeList, new string[0], RCSFileSubmitEventType.World, out error);
        }

        public void RevertAllFiles(string changeList)
        {
            mFileList.Items.Clear();
        }
    }

    /// <summary>Asks for the server, user and client spec to connect with.</summary>
    public class ClientSpecForm : Form
    {
        private TextBox mServer = new TextBox();
        private TextBox mUser = new TextBox();
        private TextBox mClient = new TextBox();

        public ClientSpecForm(RCS rcs)
        {
            Text = "Client Spec";
            mServer.Text = rcs.ServerName;
            mUser.Text = rcs.UserName;
            FlowLayoutPanel panel = new FlowLayoutPanel();
            panel.Dock = DockStyle.Fill;
            panel.FlowDirection = FlowDirection.TopDown;
            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            panel.Controls.AddRange(new Control[] { new Label { Text = "Server" }, mServer, new Label { Text = "User" }, mUser,
                new Label { Text = "Client" }, mClient, ok });
            Controls.Add(panel);
            AcceptButton = ok;
        }

        public string ServerName { get { return mServer.Text; } }
        public string UserName { get { return mUser.Text; } }
        public string SelectedClient { get { return mClient.Text; } }
    }
}

/*
 * A dialog that lists the given layer nodes by their text, all checked at first, and hands back
 * the nodes whose boxes are still checked.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;

namespace WorldBuilderCS
{
    /// <summary>
    /// Cluster / uncluster trees: which layers' trees to take. All layers are checked at first.
    /// </summary>
    public class ClusterTreesDialog : Form
    {
        private List<Node> mLayerNodes;
        private CheckedListBox mLayersListBox;
        private Button mOkButton;
        private Button mCancelButton;

        public ClusterTreesDialog(List<Node> layerNodes)
        {
            InitializeComponent();
            mLayerNodes = layerNodes;
            // Items are added in list order, so a list-box index is also an index into
            // mLayerNodes.
            foreach (Node node in layerNodes)
            {
                mLayersListBox.Items.Add(node.Text, true);
            }
        }

        /// <summary>
        /// Returns the checked nodes in list order; the list is empty when none are checked.
        /// </summary>
        public List<Node> GetCheckedItems()
        {
            List<Node> checkedNodes = new List<Node>();
            foreach (int index in mLayersListBox.CheckedIndices)
            {
                checkedNodes.Add(mLayerNodes[index]);
            }
            return checkedNodes;
        }

        private void InitializeComponent()
        {
            this.mLayersListBox = new CheckedListBox();
            this.mOkButton = new Button();
            this.mCancelButton = new Button();
            this.SuspendLayout();
            // 
            // mLayersListBox
            // 
            this.mLayersListBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.mLayersListBox.CheckOnClick = true;
            this.mLayersListBox.IntegralHeight = false;
            this.mLayersListBox.Location = new Point(12, 12);
            this.mLayersListBox.Size = new Size(256, 200);
            // 
            // mOkButton
            // 
            this.mOkButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.mOkButton.DialogResult = DialogResult.OK;
            this.mOkButton.Location = new Point(112, 224);
            this.mOkButton.Size = new Size(75, 23);
            this.mOkButton.Text = "OK";
            // 
            // mCancelButton
            // 
            this.mCancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.mCancelButton.DialogResult = DialogResult.Cancel;
            this.mCancelButton.Location = new Point(193, 224);
            this.mCancelButton.Size = new Size(75, 23);
            this.mCancelButton.Text = "Cancel";
            // 
            // ClusterTreesDialog
            // 
            this.AcceptButton = this.mOkButton;
            this.CancelButton = this.mCancelButton;
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(280, 259);
            this.Controls.Add(this.mLayersListBox);
            this.Controls.Add(this.mOkButton);
            this.Controls.Add(this.mCancelButton);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "ClusterTreesDialog";
            this.Text = WorldBuilderCS.Localization.Strings.kLayerSelectDialog_Title;
            this.ResumeLayout(false);
        }
    }
}

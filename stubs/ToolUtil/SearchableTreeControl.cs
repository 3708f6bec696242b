// Replacement for the tool library's searchable tree (ToolUtil.SearchableTreeControl): a filter box over a
// Crownwood TreeControl; while the box holds text, the nodes whose text does not contain it (and that hold no
// node that does) are taken out of the tree, and they go back in when the filter changes or is cleared.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;

namespace ToolUtil
{
    public class SearchableTreeControl : UserControl
    {
        private struct HiddenNode
        {
            public Node mParent;
            public int mIndex;
            public Node mNode;
        }

        private Label mFilterLabel = new Label();
        private TextBox mFilterBox = new TextBox();
        private TreeControl mTreeControl = new TreeControl();
        private List<HiddenNode> mHidden = new List<HiddenNode>();

        public event EventHandler FilterChanged;

        public SearchableTreeControl()
        {
            Panel filterPanel = new Panel();
            filterPanel.Dock = DockStyle.Top;
            filterPanel.Height = mFilterBox.Height;
            mFilterBox.Dock = DockStyle.Fill;
            mFilterLabel.Dock = DockStyle.Left;
            mFilterLabel.AutoSize = true;
            mFilterLabel.TextAlign = ContentAlignment.MiddleLeft;
            filterPanel.Controls.Add(mFilterBox);
            filterPanel.Controls.Add(mFilterLabel);
            mTreeControl.Dock = DockStyle.Fill;
            Controls.Add(mTreeControl);
            Controls.Add(filterPanel);
            mFilterBox.TextChanged += OnFilterTextChanged;
        }

        public TreeControl TreeControl
        {
            get { return mTreeControl; }
        }

        public string FilterLabelName
        {
            get { return mFilterLabel.Text; }
            set { mFilterLabel.Text = value; }
        }

        public override bool AllowDrop
        {
            get { return mTreeControl.AllowDrop; }
            set
            {
                base.AllowDrop = value;
                mTreeControl.AllowDrop = value;
            }
        }

        /// <summary>Empties the filter box and puts every hidden node back.</summary>
        public void ClearFilter()
        {
            mFilterBox.Text = string.Empty;
        }

        private void OnFilterTextChanged(object sender, EventArgs e)
        {
            mTreeControl.BeginUpdate();
            for (int i = mHidden.Count - 1; i >= 0; i--)
            {
                NodeCollection nodes = mHidden[i].mParent == null ? mTreeControl.Nodes : mHidden[i].mParent.Nodes;
                nodes.Insert(Math.Min(mHidden[i].mIndex, nodes.Count), mHidden[i].mNode);
            }
            mHidden.Clear();
            if (mFilterBox.Text.Length > 0)
            {
                HideUnmatched(null, mTreeControl.Nodes, mFilterBox.Text);
            }
            mTreeControl.EndUpdate();
            if (FilterChanged != null)
            {
                FilterChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>Takes out the nodes that neither match nor hold a match; true when one stays.</summary>
        private bool HideUnmatched(Node parent, NodeCollection nodes, string filter)
        {
            bool anyShown = false;
            foreach (Node node in nodes)
            {
                bool childShown = HideUnmatched(node, node.Nodes, filter);
                if (childShown || node.Text.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    anyShown = true;
                    continue;
                }
                HiddenNode hidden;
                hidden.mParent = parent;
                hidden.mIndex = nodes.IndexOf(node);
                hidden.mNode = node;
                mHidden.Add(hidden);
                node.Remove();
            }
            return anyShown;
        }
    }
}

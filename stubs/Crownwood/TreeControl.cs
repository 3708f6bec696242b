// Replacement for Crownwood.DotNetMagic's tree control (Crownwood.DotNetMagic.Controls): TreeControl, Node, their
// collections, events and enums, on the WinForms TreeView (multi-select, keys, per-node images and context menus added).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls
{
    public enum SelectMode { Single, Multiple, AlwaysOne, AlwaysMulti }

    public enum VerticalGranularity { Node, FullItem }

    public enum ClickExpandAction { Toggle }

    public delegate void NodeEventHandler(TreeControl tc, NodeEventArgs e);
    public delegate void CancelNodeEventHandler(TreeControl tc, CancelNodeEventArgs e);
    public delegate void StartDragEventHandler(TreeControl tc, StartDragEventArgs e);
    public delegate void NodeDragEventHandler(TreeControl tc, Node n, DragEventArgs e);
    public delegate void LabelEditEventHandler(object sender, LabelEditEventArgs e);

    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(Node node) { Node = node; }
        public Node Node { get; private set; }
    }

    public class CancelNodeEventArgs : CancelEventArgs
    {
        public CancelNodeEventArgs(Node node) { Node = node; }
        public Node Node { get; private set; }
    }

    public class StartDragEventArgs : CancelNodeEventArgs
    {
        public StartDragEventArgs(Node node) : base(node) { }
    }

    // Label is the edited text (null when the user left it unchanged); Cancel keeps the old text.
    public class LabelEditEventArgs : CancelNodeEventArgs
    {
        public LabelEditEventArgs(Node node, string label) : base(node) { Label = label; }
        public string Label { get; private set; }
    }

    public class Node : TreeNode
    {
        private Image mImage;

        public Node() { Selectable = true; }
        public Node(string text) : base(text) { Selectable = true; }

        public object Key { get; set; }
        public bool Selectable { get; set; }
        public string Tooltip { get { return ToolTipText; } set { ToolTipText = value; } }
        public new Node Parent { get { return base.Parent as Node; } }
        public new NodeCollection Nodes { get { return new NodeCollection(base.Nodes, null, this); } }
        public new bool IsSelected { get { return Tree != null && Tree.mSelected.Contains(this); } }
        internal TreeControl Tree { get { return TreeView as TreeControl; } }

        public Image Image
        {
            get { return mImage; }
            set
            {
                mImage = value;
                if (Tree != null)
                {
                    Tree.ShowImages(this);
                }
            }
        }

        // Selects the node: alone when the tree selects one node, beside the others when it selects many.
        public void Select()
        {
            if (Tree != null)
            {
                Tree.SelectNode(this, Tree.IsMulti);
            }
        }

        public new void Remove()
        {
            TreeControl tree = Tree;
            base.Remove();
            if (tree != null)
            {
                tree.ForgetRemoved();
            }
        }

        public void CollapseAll() { Collapse(false); }
    }

    public class NodeCollection : IEnumerable<Node>
    {
        private TreeNodeCollection mNodes;
        private TreeControl mTree;
        private Node mOwner;

        internal NodeCollection(TreeNodeCollection nodes, TreeControl tree, Node owner)
        {
            mNodes = nodes;
            mTree = tree;
            mOwner = owner;
        }

        private TreeControl Tree { get { return mTree ?? mOwner.Tree; } }
        public int Count { get { return mNodes.Count; } }
        public Node this[int index] { get { return (Node)mNodes[index]; } }
        public int IndexOf(Node node) { return mNodes.IndexOf(node); }

        public void Add(Node node) { Insert(mNodes.Count, node); }

        public void Insert(int index, Node node)
        {
            mNodes.Insert(index, node);
            if (Tree != null)
            {
                Tree.ShowImages(node);
            }
        }

        public void AddRange(Node[] nodes)
        {
            foreach (Node node in nodes)
            {
                Add(node);
            }
        }

        public void Remove(Node node)
        {
            if (mNodes.Contains(node))
            {
                node.Remove();
            }
        }

        public void RemoveAt(int index) { this[index].Remove(); }

        public void Clear()
        {
            TreeControl tree = Tree;
            mNodes.Clear();
            if (tree != null)
            {
                tree.ForgetRemoved();
            }
        }

        // Enumerates a copy, so callers may remove nodes while they walk the collection.
        public IEnumerator<Node> GetEnumerator()
        {
            Node[] nodes = new Node[mNodes.Count];
            mNodes.CopyTo(nodes, 0);
            return ((IEnumerable<Node>)nodes).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class SelectedNodeCollection : IEnumerable<Node>
    {
        private Node[] mNodes;

        internal SelectedNodeCollection(List<Node> nodes) { mNodes = nodes.ToArray(); }

        public int Count { get { return mNodes.Length; } }
        public IEnumerator<Node> GetEnumerator() { return ((IEnumerable<Node>)mNodes).GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    // Selection is kept here (the TreeView selects one node only); selected nodes are painted in the highlight
    // colours. Ctrl+click adds or removes a node when the SelectMode allows many; a right click selects the node
    // under the mouse and then opens ContextMenuNode or ContextMenuSpace.
    public class TreeControl : TreeView
    {
        internal List<Node> mSelected = new List<Node>();
        private Dictionary<Image, int> mImageIndex = new Dictionary<Image, int>();
        private bool mChanging;
        private bool mUserSelect;
        private Node mDownNode;

        public TreeControl()
        {
            HideSelection = false;
            DrawMode = TreeViewDrawMode.OwnerDrawText;
            LabelEdit = true;
            ShowNodeToolTips = true;
        }

        public new event NodeEventHandler AfterSelect;
        public event NodeEventHandler AfterDeselect;
        public new event LabelEditEventHandler BeforeLabelEdit;
        public new event LabelEditEventHandler AfterLabelEdit;
        public event StartDragEventHandler NodeDrag;
        public event NodeDragEventHandler NodeDragOver;
        public event NodeDragEventHandler NodeDragDrop;
        public event CancelNodeEventHandler ShowContextMenuNode;
        public event CancelEventHandler ShowContextMenuSpace;

        public SelectMode SelectMode { get; set; }
        /// <summary>
        /// VerticalGranularity, GroupDoubleClickExpand, FocusNode, HotBackColor, HotForeColor and
        /// SelectedNoFocusBackColor are only stored in this stub. No node is painted in the hot
        /// colours under the mouse, and FocusNode never follows clicks or keys, unlike the
        /// Crownwood tree, which paints and tracks these itself.
        /// </summary>
        public VerticalGranularity VerticalGranularity { get; set; }
        public ClickExpandAction GroupDoubleClickExpand { get; set; }
        public Node FocusNode { get; set; }
        public Color HotBackColor { get; set; }
        public Color HotForeColor { get; set; }
        public Color SelectedNoFocusBackColor { get; set; }
        public ContextMenu ContextMenuNode { get; set; }
        public ContextMenu ContextMenuSpace { get; set; }
        public bool AutoEdit { get { return LabelEdit; } set { LabelEdit = value; } }
        public new NodeCollection Nodes { get { return new NodeCollection(base.Nodes, this, null); } }
        public SelectedNodeCollection SelectedNodes { get { return new SelectedNodeCollection(mSelected); } }
        internal bool IsMulti { get { return SelectMode == SelectMode.Multiple || SelectMode == SelectMode.AlwaysMulti; } }

        public new Node SelectedNode
        {
            get { return mSelected.Count > 0 ? mSelected[mSelected.Count - 1] : null; }
            set
            {
                if (value == null)
                {
                    DeselectAll();
                }
                else
                {
                    value.Select();
                }
            }
        }

        public new Node GetNodeAt(int x, int y) { return base.GetNodeAt(x, y) as Node; }

        public Node GetNodeFromKey(object key) { return FindKey(base.Nodes, key); }

        // The last node in display order.
        public Node GetLastNode()
        {
            TreeNode last = base.Nodes.Count > 0 ? base.Nodes[base.Nodes.Count - 1] : null;
            while (last != null && last.LastNode != null)
            {
                last = last.LastNode;
            }
            return (Node)last;
        }

        // Collapses every node (the TreeView keeps its selected node's parents open, so that selection is dropped
        // first; the selected nodes stay selected).
        public new void CollapseAll()
        {
            SetNativeSelection(null);
            base.CollapseAll();
        }

        public void DeselectAll()
        {
            foreach (Node node in mSelected.ToArray())
            {
                Deselect(node);
            }
            SetNativeSelection(null);
        }

        private static Node FindKey(TreeNodeCollection nodes, object key)
        {
            foreach (TreeNode child in nodes)
            {
                Node node = (Node)child;
                Node found = Equals(node.Key, key) ? node : FindKey(child.Nodes, key);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        internal void SelectNode(Node node, bool add)
        {
            if (!node.Selectable)
            {
                return;
            }
            if (!add)
            {
                foreach (Node other in mSelected.ToArray())
                {
                    if (other != node)
                    {
                        Deselect(other);
                    }
                }
            }
            SetNativeSelection(node);
            if (!mSelected.Contains(node))
            {
                mSelected.Add(node);
                node.BackColor = SystemColors.Highlight;
                node.ForeColor = SystemColors.HighlightText;
                if (AfterSelect != null)
                {
                    AfterSelect(this, new NodeEventArgs(node));
                }
            }
        }

        private void Deselect(Node node)
        {
            mSelected.Remove(node);
            node.BackColor = Color.Empty;
            node.ForeColor = Color.Empty;
            if (AfterDeselect != null)
            {
                AfterDeselect(this, new NodeEventArgs(node));
            }
        }

        private void SetNativeSelection(Node node)
        {
            mChanging = true;
            base.SelectedNode = node;
            mChanging = false;
        }

        // A click selects the node alone, or with Ctrl (when many may be selected) toggles it.
        private void ClickNode(Node node)
        {
            if (IsMulti && (ModifierKeys & Keys.Control) != 0 && mSelected.Contains(node))
            {
                Deselect(node);
                SetNativeSelection(SelectedNode);
            }
            else
            {
                SelectNode(node, IsMulti && (ModifierKeys & Keys.Control) != 0);
            }
        }

        internal void ForgetRemoved()
        {
            foreach (Node node in mSelected.ToArray())
            {
                if (node.TreeView != this)
                {
                    Deselect(node);
                }
            }
        }

        // Gives the node and its children their images in the tree's image list; the list takes the size of the
        // first image (64 pixels at most) and keeps a blank image 0 for nodes without one.
        internal void ShowImages(Node node)
        {
            if (node.Image != null && ImageList == null)
            {
                ImageList = new ImageList();
                ImageList.ColorDepth = ColorDepth.Depth32Bit;
                ImageList.ImageSize = new Size(Math.Min(node.Image.Width, 64), Math.Min(node.Image.Height, 64));
                ImageList.Images.Add(new Bitmap(ImageList.ImageSize.Width, ImageList.ImageSize.Height));
            }
            if (node.Image != null && !mImageIndex.ContainsKey(node.Image))
            {
                mImageIndex[node.Image] = ImageList.Images.Count;
                ImageList.Images.Add(node.Image);
            }
            node.ImageIndex = node.SelectedImageIndex = node.Image != null ? mImageIndex[node.Image] : 0;
            foreach (Node child in node.Nodes)
            {
                ShowImages(child);
            }
        }

        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            Node node = e.Node as Node;
            e.Cancel = !mChanging && node != null && !node.Selectable;
            mUserSelect = !mChanging && (e.Action == TreeViewAction.ByMouse || e.Action == TreeViewAction.ByKeyboard);
            base.OnBeforeSelect(e);
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            if (!mChanging && mUserSelect && e.Node is Node)
            {
                ClickNode((Node)e.Node);
            }
        }

        // Each node's text in its own colours (the highlight colours while it is selected): Mono draws the selected
        // node of a tree without the focus in the node's colour on the control colour, near-white on light grey.
        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            base.OnDrawNode(e);
            using (Brush back = new SolidBrush(e.Node.BackColor))
            {
                e.Graphics.FillRectangle(back, e.Bounds);
            }
            Color fore = e.Node.ForeColor.IsEmpty ? ForeColor : e.Node.ForeColor;
            TextRenderer.DrawText(e.Graphics, e.Node.Text, e.Node.NodeFont ?? Font, e.Bounds, fore, TextFormatFlags.NoPrefix |
                TextFormatFlags.NoPadding | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The TreeView raises no selection for a click on its own selected node, nor for a right click.
            Node node = mDownNode = GetNodeAt(e.X, e.Y);
            if (node != null && ((e.Button == MouseButtons.Left && node == base.SelectedNode) ||
                                 (e.Button == MouseButtons.Right && !mSelected.Contains(node))))
            {
                ClickNode(node);
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            mDownNode = null;
            if (e.Button != MouseButtons.Right)
            {
                return;
            }
            Node node = GetNodeAt(e.X, e.Y);
            CancelEventArgs args = node != null ? new CancelNodeEventArgs(node) : new CancelEventArgs();
            if (node != null && ShowContextMenuNode != null)
            {
                ShowContextMenuNode(this, (CancelNodeEventArgs)args);
            }
            else if (node == null && ShowContextMenuSpace != null)
            {
                ShowContextMenuSpace(this, args);
            }
            ContextMenu menu = node != null ? ContextMenuNode : ContextMenuSpace;
            if (!args.Cancel && menu != null && menu.MenuItems.Count > 0)
            {
                menu.Show(this, e.Location);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.F2 && LabelEdit && base.SelectedNode != null)
            {
                base.SelectedNode.BeginEdit();
            }
        }

        protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
        {
            base.OnBeforeLabelEdit(e);
            e.CancelEdit = RaiseLabelEdit(BeforeLabelEdit, e);
        }

        protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
        {
            base.OnAfterLabelEdit(e);
            e.CancelEdit = RaiseLabelEdit(AfterLabelEdit, e);
        }

        private bool RaiseLabelEdit(LabelEditEventHandler handler, NodeLabelEditEventArgs e)
        {
            LabelEditEventArgs args = new LabelEditEventArgs(e.Node as Node, e.Label);
            args.Cancel = e.CancelEdit;
            if (handler != null)
            {
                handler(this, args);
            }
            return args.Cancel;
        }

        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            // The node pressed on (Mono's TreeView hands its selected node as the item).
            base.OnItemDrag(e);
            Node node = mDownNode ?? e.Item as Node;
            if (node != null && NodeDrag != null)
            {
                NodeDrag(this, new StartDragEventArgs(node));
            }
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            Node node = NodeAtScreen(e);
            if (node != null && NodeDragOver != null)
            {
                NodeDragOver(this, node, e);
            }
            else if (NodeDragOver != null)
            {
                e.Effect = DragDropEffects.None;
            }
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            Node node = NodeAtScreen(e);
            if (node != null && NodeDragDrop != null)
            {
                NodeDragDrop(this, node, e);
            }
        }

        private Node NodeAtScreen(DragEventArgs e)
        {
            Point point = PointToClient(new Point(e.X, e.Y));
            return GetNodeAt(point.X, point.Y);
        }
    }
}

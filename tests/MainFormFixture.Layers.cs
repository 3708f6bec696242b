using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Sims3.CSHost;
using Xunit;

namespace WorldBuilderCS.Tests
{
    // The World Layers panel as the user drives it: its tree, its right-click menus, message boxes.
    public partial class MainFormFixture
    {
        public WorldLayersControl Layers
        {
            get { return Get<WorldLayersControl>(Form, "mWorldLayersControl"); }
        }

        public TreeControl Tree
        {
            get { return Get<TreeControl>(Layers, "mTreeControl"); }
        }

        public Node WorldNode
        {
            get { return Tree.GetNodeFromKey("WorldNodeKey"); }
        }

        public Node NodeOf(ulong key)
        {
            return Tree.GetNodeFromKey(key);
        }

        // File > New World on a flat height image (nothing hides the ground from the camera); the changes to
        // the world before are discarded.
        public void NewFlatWorld()
        {
            string path = Path.Combine(Dir, "flat.png");
            if (!File.Exists(path))
            {
                using (Bitmap bitmap = new Bitmap(128, 128, PixelFormat.Format24bppRgb))
                {
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        g.Clear(Color.FromArgb(60, 60, 60));
                    }
                    bitmap.Save(path, ImageFormat.Png);
                }
            }
            DiscardChanges();
            NewWorld(path);
        }

        // File > Close, the changes discarded.
        public void CloseWorld()
        {
            DiscardChanges();
            Click("mCloseWorldMenuItem");
            Assert.Null(World);
        }

        private void DiscardChanges()
        {
            if (World != null && World.IsModified() && Get<bool>(Form, "mbPromptSaveWorld"))
            {
                AnswerMessageBox(DialogResult.No, null);
            }
        }

        // A right click on the node (which selects it) and a click on the item of the menu it opens.
        public void ContextMenu(Node node, string item)
        {
            if (!node.IsSelected)
            {
                Tree.SelectedNode = node;
            }
            CancelNodeEventArgs e = new CancelNodeEventArgs(node);
            Call(Layers, "OnShowContextMenuNode", Tree, e);
            Assert.False(e.Cancel, "no menu on " + node.Text);
            foreach (MenuItem menuItem in Tree.ContextMenuNode.MenuItems)
            {
                if (menuItem.Text == item)
                {
                    menuItem.PerformClick();
                    Application.DoEvents();
                    return;
                }
            }
            throw new InvalidOperationException("no item " + item + " on " + node.Text);
        }

        // A right click on the tree's empty space and a click on the item of its menu.
        public void ContextMenuSpace(string item)
        {
            Call(Layers, "OnShowContextMenuSpace", Tree, new System.ComponentModel.CancelEventArgs());
            foreach (MenuItem menuItem in Tree.ContextMenuSpace.MenuItems)
            {
                if (menuItem.Text == item)
                {
                    menuItem.PerformClick();
                }
            }
        }

        // The label of the node edited (as F2 starts it) to the text and the edit ended with Enter.
        public void EditLabel(Node node, string text)
        {
            Tree.SelectedNode = node;
            node.BeginEdit();
            Get<TextBox>(Tree, "edit_text_box").Text = text;
            node.EndEdit(false);
            Application.DoEvents();
        }

        // The node dragged over the target and, when the tree lets it, dropped there.
        public DragDropEffects Drag(Node node, Node target)
        {
            DragEventArgs e = new DragEventArgs(new DataObject(node), 0, 0, 0, DragDropEffects.Move, DragDropEffects.None);
            Call(Layers, "OnNodeDragOver", Tree, target, e);
            if (e.Effect != DragDropEffects.None)
            {
                Call(Layers, "OnNodeDragDrop", Tree, target, e);
            }
            return e.Effect;
        }

        // A key pressed in the tree.
        public void Key(Keys key)
        {
            Call(Tree, "OnKeyDown", new KeyEventArgs(key));
        }

        // Save As, Close and Open of the world file.
        public void ReopenWorld(string path)
        {
            SaveWorldAs(path);
            CloseWorld();
            Answer<OpenFileDialog>(path);
            Click("mOpenWorldMenuItem");
        }

        // World > Add Layer; returns the new layer's node.
        public Node AddLayer()
        {
            ContextMenu(WorldNode, "Add Layer");
            return Tree.SelectedNode;
        }

        // The next message box is answered with the result (as its button gives it); its text is handed to seen.
        public static void AnswerMessageBox(DialogResult result, Action<string> seen = null)
        {
            Answer<Form>(form => form.GetType().Name == "MessageBoxForm", form =>
            {
                if (seen != null)
                {
                    seen(Get<string>(form, "msgbox_text"));
                }
                form.DialogResult = result;
            });
        }

        // The next popup menu shown on the control (a ContextMenu) is answered with a click on the item. The
        // menu's own loop runs no timers: the answer comes from another thread through Invoke.
        public static void AnswerPopupMenu(Control control, string item)
        {
            Control grab = (Control)control.FindForm() ?? control.TopLevelControl;
            Func<bool> answer = delegate
            {
                object tracker = Get<object>(grab, "active_tracker");
                if (tracker == null)
                {
                    return false;
                }
                Menu menu = Get<Menu>(tracker, "TopMenu");
                tracker.GetType().GetMethod("Deactivate", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, Type.EmptyTypes, null).Invoke(tracker, null);
                foreach (MenuItem menuItem in menu.MenuItems)
                {
                    if (menuItem.Text == item)
                    {
                        menuItem.PerformClick();
                    }
                }
                return true;
            };
            Thread thread = new Thread(delegate()
            {
                for (int i = 0; i < 100; i++)
                {
                    Thread.Sleep(50);
                    if ((bool)grab.Invoke(answer))
                    {
                        return;
                    }
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        // Places a lot with the Lots tab's tool: its corner, the end of its first side, the end of the second.
        public void PlaceLot(Sims3.Math.Vector3 corner, Sims3.Math.Vector3 side, Sims3.Math.Vector3 far)
        {
            Answer<NewLotInfoDialog>(dialog => Get<Button>(dialog, "mOkButton").PerformClick());
            foreach (Sims3.Math.Vector3 point in new Sims3.Math.Vector3[] { corner, side, far })
            {
                Sims3.Math.Vector3 world = point;
                Sims3.Math.Vector2 screen = new Sims3.Math.Vector2();
                WorldWrap.GetScreenCoordinates(ref world, ref screen);
                Call(Form, "mRenderPanel_MouseMove", Get<Control>(Form, "mRenderPanel"), new MouseEventArgs(MouseButtons.None, 0, (int)screen.x, (int)screen.y, 0));
                ClickRenderPanel(point);
            }
            Application.DoEvents();
        }

        // Places a visual effect at the world's centre as the object browser does (on the active layer).
        public WorldBuilderCS.WorldHost.RCSGameObject AddEffect(string name)
        {
            Type type = typeof(WorldBuilderMainForm).Assembly.GetType("WorldBuilderCS.CmdAddEffectObject");
            object cmd = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { name, name, false }, null);
            Assert.True((bool)Call(cmd, "CreateEffectObject"), "no effect " + name);
            Call(Form, "SubmitUndoCommand", cmd);
            return Get<WorldBuilderCS.WorldHost.RCSGameObject>(cmd, "mGameObject");
        }
    }
}

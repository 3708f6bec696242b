using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Xunit;

namespace WorldBuilderCS.Tests
{
    // The World Layers panel as the user drives it (its tree's empty space, label edits, drags, keys), popup menus.
    public partial class MainFormFixture
    {
        // File > New World on a flat height image (nothing hides the ground from the camera); the changes to
        // the world before are discarded.
        public void NewFlatWorld()
        {
            DiscardChanges();
            // Grey 60 at every pixel gives level ground.
            NewWorld(GreyImage("flat", 128, (x, z) => 60));
        }

        // A right click on the tree's empty space and a click on the item of its menu.
        public void ContextMenuSpace(string item)
        {
            // The handler is called directly with the tree as sender. Every item whose text
            // matches is clicked, and an unknown item clicks nothing.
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
            // The drag offers only Move and starts at None. The tree's drag-over sets the effect,
            // a drop is made only if it allowed one, and the effect is returned so a refusal can
            // be checked.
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
            // SaveWorldAs refuses a path that already exists, so each reopen needs a path not yet
            // saved.
            SaveWorldAs(path);
            CloseWorld();
            // The answer is set before the click, since the menu item shows the dialog modally and
            // returns only after it closes.
            Answer<OpenFileDialog>(path);
            Click("mOpenWorldMenuItem");
        }

        // The next popup menu shown on the control (a ContextMenu) is answered with a click on the item. The
        // menu's own loop runs no timers: the answer comes from another thread through Invoke.
        public static void AnswerPopupMenu(Control control, string item)
        {
            // A control on no form is answered through its top-level control.
            Control grab = (Control)control.FindForm() ?? control.TopLevelControl;
            Func<bool> answer = delegate
            {
                // The field active_tracker is set only while a menu is up; returning false tells
                // the thread to try again.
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
                // There are 100 tries 50 ms apart, so the menu has about 5 seconds to show before
                // the thread gives up with it unanswered.
                for (int i = 0; i < 100; i++)
                {
                    Thread.Sleep(50);
                    // Invoke runs answer on the control's thread, inside the menu's loop, and
                    // waits for its result.
                    if ((bool)grab.Invoke(answer))
                    {
                        return;
                    }
                }
            });
            // As a background thread, it never keeps the test process alive.
            thread.IsBackground = true;
            thread.Start();
        }

        // Places a visual effect at the world's centre as the object browser does (on the active layer).
        public WorldBuilderCS.WorldHost.RCSGameObject AddEffect(string name)
        {
            Type type = typeof(WorldBuilderMainForm).Assembly.GetType("WorldBuilderCS.CmdAddEffectObject");
            // The command's class and constructor are not public, so both are reached through
            // reflection.
            object cmd = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { name, name, false }, null);
            Assert.True((bool)Call(cmd, "CreateEffectObject"), "no effect " + name);
            // The command is submitted only once its effect object exists, through the form's undo
            // path.
            Call(Form, "SubmitUndoCommand", cmd);
            return Get<WorldBuilderCS.WorldHost.RCSGameObject>(cmd, "mGameObject");
        }
    }
}

using System;
using System.Reflection;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Sims3.CSHost;
using Sims3.Math;
using WorldBuilderCS.WorldHost;
using Xunit;

namespace WorldBuilderCS.Tests
{
    // The render panel's mouse and keys as a user drives them, for the road and object jobs.
    public partial class MainFormFixture
    {
        public Control RenderPanel
        {
            get { return Get<Control>(Form, "mRenderPanel"); }
        }

        // Clicks a toolbar button with the mouse (a toggle button turns on its press).
        public void PressButton(string button)
        {
            ToolStripItem item = Get<ToolStripItem>(Form, button);
            MouseEventArgs left = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
            Call(item, "OnMouseDown", left);
            item.PerformClick();
            Call(item, "OnMouseUp", left);
            Application.DoEvents();
        }

        public MouseEventArgs MouseAt(Vector3 world, MouseButtons button, int clicks)
        {
            Vector2 screen = new Vector2();
            Assert.True(WorldWrap.GetScreenCoordinates(ref world, ref screen));
            return new MouseEventArgs(button, clicks, (int)Math.Round(screen.x), (int)Math.Round(screen.y), 0);
        }

        public void MouseDown(Vector3 world, int clicks = 1)
        {
            Call(Form, "mRenderPanel_MouseDown", RenderPanel, MouseAt(world, MouseButtons.Left, clicks));
        }

        public void MouseMove(Vector3 world, MouseButtons buttons = MouseButtons.Left)
        {
            Call(Form, "mRenderPanel_MouseMove", RenderPanel, MouseAt(world, buttons, 0));
        }

        public void MouseUp(Vector3 world)
        {
            Call(Form, "mRenderPanel_MouseUp", RenderPanel, MouseAt(world, MouseButtons.Left, 1));
        }

        // Presses the left button at one point, drags in steps to another and lets go there.
        public void Drag(Vector3 from, Vector3 to)
        {
            MouseDown(from);
            for (int i = 1; i <= 4; i++)
            {
                MouseMove(from + (to - from) * (i / 4.0f));
            }
            MouseUp(to);
        }

        // A key pressed in the main window (its key preview) with the modifiers held.
        public void MainKey(Keys modifiers, Keys key)
        {
            Hold(modifiers);
            try
            {
                Call(Form, "mMainForm_KeyDown", Form, new KeyEventArgs(modifiers | key));
            }
            finally
            {
                Hold(Keys.None);
            }
        }

        // Double-clicks the first entry of a Metadata browser list (Game Objects, Effects, Trees) that starts with entry.
        public void DoubleClickMetadata(string list, string entry = "")
        {
            foreach (Node group in Form.MetadataView.Nodes)
            {
                foreach (Node node in group.Nodes)
                {
                    if (group.Text == list && node.Text.StartsWith(entry))
                    {
                        Form.MetadataView.SelectedNode = node;
                        Call(Form, "mMetaDataView_DoubleClick", Form.MetadataView, EventArgs.Empty);
                        return;
                    }
                }
            }
            Assert.True(false, list + " does not list " + entry);
        }

        public RCSGameObject Selected
        {
            get { return Get<RCSGameObject>(Form, "mSelectedObject"); }
        }

        // The World Layers panel's node of a game object.
        public Node LayersNode(ulong objectId)
        {
            return Get<TreeControl>(Get<WorldLayersControl>(Form, "mWorldLayersControl"), "mTreeControl").GetNodeFromKey(objectId);
        }

        // Holds the modifier keys (Control.ModifierKeys) as the X keyboard reports them.
        public static void Hold(Keys modifiers)
        {
            Type x11 = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11");
            object keyboard = x11.GetField("Keyboard", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(null);
            byte[] state = Get<byte[]>(keyboard, "key_state_table");
            state[0x10] = (byte)((modifiers & Keys.Shift) != 0 ? 0x80 : 0);
            state[0x11] = (byte)((modifiers & Keys.Control) != 0 ? 0x80 : 0);
            Assert.Equal(modifiers, Control.ModifierKeys);
        }
    }
}

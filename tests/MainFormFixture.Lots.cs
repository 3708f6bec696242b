using System;
using System.Reflection;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Sims3.CSHost;
using Sims3.Math;
using Xunit;

namespace WorldBuilderCS.Tests
{
    public partial class MainFormFixture
    {
        public TreeControl LayersTree
        {
            get { return Get<TreeControl>(Get<object>(Form, "mWorldLayersControl"), "mTreeControl"); }
        }

        // The program's string of that name (WorldBuilderCS.Localization.Strings).
        public static string Text(string name)
        {
            Type strings = typeof(WorldBuilderMainForm).Assembly.GetType("WorldBuilderCS.Localization.Strings");
            return (string)strings.GetProperty(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        }

        // Right-click on the World Layers node of key, then the menu item of that text.
        public void LayersMenu(object key, string item)
        {
            Node node = LayersTree.GetNodeFromKey(key);
            Call(Get<object>(Form, "mWorldLayersControl"), "OnShowContextMenuNode", LayersTree, new CancelNodeEventArgs(node));
            foreach (MenuItem menuItem in LayersTree.ContextMenuNode.MenuItems)
            {
                if (menuItem.Text == item)
                {
                    menuItem.PerformClick();
                    return;
                }
            }
            throw new ArgumentException(item);
        }

        // World > Add Layer, then Make Active on the new layer; its node is returned.
        public Node AddActiveLayer()
        {
            Node world = LayersTree.GetNodeFromKey("WorldNodeKey");
            LayersMenu("WorldNodeKey", Text("kMenu_AddLayer"));
            Node layer = world.Nodes[world.Nodes.Count - 1];
            LayersMenu(layer.Key, Text("kMenu_MakeActive"));
            return layer;
        }

        // Runs the action, answering a message box it shows with result; the box's caption is returned.
        public static string AnswerMessageBoxDuring(DialogResult result, Action action)
        {
            bool running = true;
            string caption = null;
            Answer<Form>(dialog => running && dialog.GetType().Name == "MessageBoxForm", dialog =>
            {
                caption = dialog.Text;
                dialog.DialogResult = result;
            });
            action();
            running = false;
            return caption;
        }

        // The point of the terrain at (x, z).
        public Vector3 Ground(float x, float z)
        {
            return new Vector3(x, World.GetTerrainHeight(x, z), z);
        }

        // Mouse event arguments at the render panel's screen point of a world position.
        public MouseEventArgs RenderPanelMouse(Vector3 world)
        {
            Vector2 screen = new Vector2();
            Assert.True(WorldWrap.GetScreenCoordinates(ref world, ref screen));
            return new MouseEventArgs(MouseButtons.Left, 1, (int)screen.x, (int)screen.y, 0);
        }

        public void MoveOverRenderPanel(Vector3 world)
        {
            Call(Form, "mRenderPanel_MouseMove", Get<Control>(Form, "mRenderPanel"), RenderPanelMouse(world));
        }

        // A press at from, a drag to to, and the release there.
        public void DragOnRenderPanel(Vector3 from, Vector3 to)
        {
            Control panel = Get<Control>(Form, "mRenderPanel");
            Call(Form, "mRenderPanel_MouseDown", panel, RenderPanelMouse(from));
            Call(Form, "mRenderPanel_MouseMove", panel, RenderPanelMouse(to));
            Call(Form, "mRenderPanel_MouseUp", panel, RenderPanelMouse(to));
        }

        public void KeyDownOnRenderPanel(Keys key)
        {
            Call(Form, "mRenderPanel_KeyDown", Get<Control>(Form, "mRenderPanel"), new KeyEventArgs(key));
        }

        // Lots tab > new lot, then DrawLot.
        public void PlaceLot(Vector3 corner, Vector3 sideEnd, Vector3 farSide, Action<NewLotInfoDialog> fill)
        {
            Click("mNewLotButton");
            DrawLot(corner, sideEnd, farSide, fill);
        }

        // With the new lot tool: a click at the corner, one at the end of the first side and one after
        // moving out to the far side; the lot dialog is handed to fill.
        public void DrawLot(Vector3 corner, Vector3 sideEnd, Vector3 farSide, Action<NewLotInfoDialog> fill)
        {
            // The dialog opens inside the last click, if at all: then the answer is withdrawn.
            bool placing = true;
            Answer<NewLotInfoDialog>(dialog => placing, fill);
            ClickRenderPanel(corner);
            ClickRenderPanel(sideEnd);
            MoveOverRenderPanel(farSide);
            ClickRenderPanel(farSide);
            placing = false;
        }
    }
}

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Sims3.CSHost;
using Sims3.Math;
using Xunit;

namespace WorldBuilderCS.Tests
{
    public partial class MainFormFixture
    {
        // A grey image of size by size pixels with the grey level grey(x, z) at pixel (x, z).
        public string GreyImage(string name, int size, Func<int, int, int> grey)
        {
            string path = Path.Combine(Dir, name + ".png");
            using (Bitmap bitmap = new Bitmap(size, size, PixelFormat.Format24bppRgb))
            {
                for (int z = 0; z < size; z++)
                {
                    for (int x = 0; x < size; x++)
                    {
                        int v = grey(x, z);
                        bitmap.SetPixel(x, z, Color.FromArgb(v, v, v));
                    }
                }
                bitmap.Save(path, ImageFormat.Png);
            }
            return path;
        }

        // Ctrl held down or let go, as Control.ModifierKeys reads it (the key state of Mono's X11 keyboard).
        public static void HoldCtrl(bool down)
        {
            Type x11 = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUIX11");
            object keyboard = x11.GetField("Keyboard", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            Get<byte[]>(keyboard, "key_state_table")[(int)Keys.ControlKey] = down ? (byte)0x80 : (byte)0;
        }

        // A key pressed with Ctrl held, on the main form (which previews keys) and then the render panel.
        public void CtrlKey(Keys key)
        {
            HoldCtrl(true);
            try
            {
                KeyEventArgs e = new KeyEventArgs(Keys.Control | key);
                Call(Form, "mMainForm_KeyDown", Form, e);
                if (!e.Handled)
                {
                    Call(Form, "mRenderPanel_KeyDown", Get<Control>(Form, "mRenderPanel"), e);
                }
            }
            finally
            {
                HoldCtrl(false);
            }
        }

        // Left-button mouse event arguments at the render panel's point of a world position.
        public MouseEventArgs TerrainMouse(Vector3 world)
        {
            Vector2 screen = new Vector2();
            Assert.True(WorldWrap.GetScreenCoordinates(ref world, ref screen));
            return new MouseEventArgs(MouseButtons.Left, 1, (int)screen.x, (int)screen.y, 0);
        }

        // A press on the first point, a drag over the others and the release on the last.
        public void StrokeOnRenderPanel(params Vector3[] points)
        {
            Control panel = Get<Control>(Form, "mRenderPanel");
            Call(Form, "mRenderPanel_MouseDown", panel, TerrainMouse(points[0]));
            foreach (Vector3 point in points)
            {
                Call(Form, "mRenderPanel_MouseMove", panel, TerrainMouse(point));
            }
            Call(Form, "mRenderPanel_MouseUp", panel, TerrainMouse(points[points.Length - 1]));
        }

        // A toggle button is pressed with the mouse (its state flips on the press), then clicked.
        public void PressToggle(string button)
        {
            ToolStripItem item = Get<ToolStripItem>(Form, button);
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0);
            Call(item, "OnMouseDown", e);
            item.PerformClick();
            Call(item, "OnMouseUp", e);
            Application.DoEvents();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Sims3.CSHost;
using Sims3.Math;
using WorldBuilderCS.Config;
using Xunit;

namespace WorldBuilderCS.Tests
{
    // The main form as Main starts it (config, constructor, Init, Show), shared by the tests of the
    // "MainForm" collection, which run one after another; and the ways the areas' tests drive it.
    public partial class MainFormFixture : IDisposable
    {
        public WorldBuilderMainForm Form;
        public string Dir;

        /// <summary>
        /// Dir is unique to each fixture, so its files never clash with another run's; Dispose
        /// deletes it.
        /// </summary>
        public MainFormFixture()
        {
            Dir = Path.Combine(Path.GetTempPath(), "wbtests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            string exeDir = AppDomain.CurrentDomain.BaseDirectory;
            WBXmlConfigFile config = new WBXmlConfigFile();
            // The config is read and applied before the form is built, since the constructor takes
            // it.
            Assert.True(config.Init("WorldBuilderUserConfig.xml"));
            WBXmlConfigFile.ProcessConfigData(config);
            // Under the test runner the program's folder is the runner's: seed the user's textures
            // from the build output as the program's start does from beside its exe.
            Directory.CreateDirectory(config.SourceTexturesPath);
            foreach (string file in Directory.GetFiles(Path.Combine(exeDir, "UserData/SourceTextures")))
            {
                string dest = Path.Combine(config.SourceTexturesPath, Path.GetFileName(file));
                // Files already present are kept: File.Copy would throw on them, and an existing
                // file is never replaced.
                if (!File.Exists(dest))
                {
                    File.Copy(file, dest);
                }
            }
            Form = new WorldBuilderMainForm(config);
            // Init returns false on failure, and the fixture stops there rather than run tests on
            // a half-made form.
            Assert.True(Form.Init(exeDir));
            Form.Show();
            // DoEvents lets the shown form handle its queued messages before the first test.
            Application.DoEvents();
        }

        public void Dispose()
        {
            Form.Shutdown(true);
            Form.Dispose();
            // Dialogs the program left undisposed are disposed here, not by finalizers at unload.
            foreach (Form dialog in sAnswered)
            {
                dialog.Dispose();
            }
            // Dir is deleted last, after the form that writes into it has shut down.
            Directory.Delete(Dir, true);
        }

        /// <summary>
        /// This holds every dialog any answer handled, across all tests, for Dispose.
        /// </summary>
        private static List<Form> sAnswered = new List<Form>();

        public World World
        {
            // It is null while no world is open, as CloseWorld asserts.
            get { return Get<World>(Form, "mWorld"); }
        }

        // A grey image of size by size pixels with the grey level grey(x, z) at pixel (x, z).
        public string GreyImage(string name, int size, Func<int, int, int> grey)
        {
            // The image is written under Dir, so it goes away with the fixture.
            string path = Path.Combine(Dir, name + ".png");
            using (Bitmap bitmap = new Bitmap(size, size, PixelFormat.Format24bppRgb))
            {
                for (int z = 0; z < size; z++)
                {
                    for (int x = 0; x < size; x++)
                    {
                        // grey must return 0 to 255, or Color.FromArgb throws.
                        int v = grey(x, z);
                        bitmap.SetPixel(x, z, Color.FromArgb(v, v, v));
                    }
                }
                bitmap.Save(path, ImageFormat.Png);
            }
            return path;
        }

        // A grey height image: a round hill in the middle of a flat plain.
        public string HeightImage(string name, int size)
        {
            return GreyImage(name, size, (x, z) =>
            {
                // For size 128 the hill is centred on pixel (64, 64) with grey 220. It falls to 93
                // at 32 pixels out and 23 at 64, and tends to 20 on the plain; the int cast
                // truncates.
                double d = Math.Sqrt((x - size / 2) * (x - size / 2) + (z - size / 2) * (z - size / 2));
                return (int)(20 + 200 * Math.Exp(-(d / (size / 4.0)) * (d / (size / 4.0))));
            });
        }

        // File > New World on a height image, through the New World dialog.
        public void NewWorld(string heightImage)
        {
            // The answer is set before the click. The menu item shows the dialog modally and
            // returns only once it is closed, and the answer's timer fills it from inside that
            // loop.
            Answer<NewWorldDialog>(dialog =>
            {
                Get<TextBox>(dialog, "mImageFileTextBox").Text = heightImage;
                Get<Button>(dialog, "buttonOk").PerformClick();
            });
            Click("mNewWorldMenuItem");
            Assert.NotNull(World);
        }

        // File > Save World As..., through the save dialog; the save results are read and closed.
        public string SaveWorldAs(string path)
        {
            // A path that already exists is refused, so a save never replaces a file.
            Assert.False(File.Exists(path), path + " would be replaced");
            string results = null;
            // Two answers wait in turn: the save dialog first, then the results form shown after
            // the save.
            Answer<SaveFileDialog>(path);
            Answer<MessageForm>(form =>
            {
                results = Get<TextBox>(form, "mTextBox").Text;
                form.Close();
            });
            Click("mSaveAsMenuItem");
            return results;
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
            // The save prompt appears only for a modified world with prompting on. An answer set
            // up otherwise would stay waiting and catch some later message box.
            if (World != null && World.IsModified() && Get<bool>(Form, "mbPromptSaveWorld"))
            {
                AnswerMessageBox(DialogResult.No, null);
            }
        }

        // The program's string of that name (WorldBuilderCS.Localization.Strings).
        public static string Text(string name)
        {
            Type strings = typeof(WorldBuilderMainForm).Assembly.GetType("WorldBuilderCS.Localization.Strings");
            // The Strings properties are static and not public. For an unknown name GetProperty
            // returns null, and the call throws NullReferenceException.
            return (string)strings.GetProperty(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        }

        // The point of the terrain at (x, z).
        public Vector3 Ground(float x, float z)
        {
            // The height is the terrain's at that spot, so the point projects onto the ground a
            // user would click.
            return new Vector3(x, World.GetTerrainHeight(x, z), z);
        }

        public void Click(string menuItemOrButton)
        {
            Get<ToolStripItem>(Form, menuItemOrButton).PerformClick();
            // DoEvents runs the messages the click queued before the caller checks the results.
            Application.DoEvents();
        }

        // Clicks a toolbar button with the mouse (a toggle button turns on its press).
        public void PressButton(string button)
        {
            ToolStripItem item = Get<ToolStripItem>(Form, button);
            MouseEventArgs left = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
            // The down comes before PerformClick and the up after, in the order of a real press.
            Call(item, "OnMouseDown", left);
            item.PerformClick();
            Call(item, "OnMouseUp", left);
            Application.DoEvents();
        }

        // Double-clicks the first entry of a Metadata browser list (Game Objects, Effects, Trees) that starts with entry.
        public void DoubleClickMetadata(string list, string entry = "")
        {
            foreach (Node group in Form.MetadataView.Nodes)
            {
                foreach (Node node in group.Nodes)
                {
                    // The list is matched by its group's text; the first node in that group
                    // starting with entry is taken.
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

        public Control RenderPanel
        {
            get { return Get<Control>(Form, "mRenderPanel"); }
        }

        // The render panel's mouse goes to the pixel a world position falls in or, while this is set, to the
        // nearest pixel. A pixel spans about 0.4 m of ground, and a few tests' results hang on which of the
        // two they were written for (the road and object tests set it).
        public bool NearestPixel;

        // Mouse event arguments at the render panel's screen point of a world position.
        public MouseEventArgs RenderPanelMouse(Vector3 world, MouseButtons buttons = MouseButtons.Left, int clicks = 1)
        {
            Vector2 screen = new Vector2();
            Assert.True(WorldWrap.GetScreenCoordinates(ref world, ref screen));
            if (NearestPixel)
            {
                // For example, 12.7 truncates to 12 by the int cast below but rounds to 13 here.
                screen.Set((float)Math.Round(screen.x), (float)Math.Round(screen.y));
            }
            return new MouseEventArgs(buttons, clicks, (int)screen.x, (int)screen.y, 0);
        }

        // The mouse moved over the render panel to a world position, with the buttons held.
        public void MoveOverRenderPanel(Vector3 world, MouseButtons buttons = MouseButtons.None)
        {
            // A clicks value of 0 marks a move with no press.
            Call(Form, "mRenderPanel_MouseMove", RenderPanel, RenderPanelMouse(world, buttons, 0));
        }

        // Clicks on the render panel at the screen point of a world position (clicks 2: the second
        // click of a double-click).
        public void ClickRenderPanel(Vector3 world, int clicks = 1)
        {
            Call(Form, "mRenderPanel_MouseDown", RenderPanel, RenderPanelMouse(world, MouseButtons.Left, clicks));
            // The up always carries one click, even for the second click of a double-click.
            Call(Form, "mRenderPanel_MouseUp", RenderPanel, RenderPanelMouse(world));
        }

        // A press of the left button on the first point, a drag over the others in turn and the release
        // on the last (a brush dabs with a drag from a point to the same point).
        public void DragOnRenderPanel(params Vector3[] points)
        {
            // points needs at least one entry; a single one gives a press and release in place
            // with no move.
            Call(Form, "mRenderPanel_MouseDown", RenderPanel, RenderPanelMouse(points[0]));
            for (int i = 1; i < points.Length; i++)
            {
                MoveOverRenderPanel(points[i], MouseButtons.Left);
            }
            Call(Form, "mRenderPanel_MouseUp", RenderPanel, RenderPanelMouse(points[points.Length - 1]));
        }

        public void KeyDownOnRenderPanel(Keys key)
        {
            Call(Form, "mRenderPanel_KeyDown", RenderPanel, new KeyEventArgs(key));
        }

        // Holds the modifier keys (Control.ModifierKeys) as the X keyboard reports them.
        public static void Hold(Keys modifiers)
        {
            Type x11 = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11");
            object keyboard = x11.GetField("Keyboard", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(null);
            byte[] state = Get<byte[]>(keyboard, "key_state_table");
            // Only the Shift and Control entries are written, each set or cleared from modifiers;
            // the assert checks that Control.ModifierKeys reads back the same.
            state[0x10] = (byte)((modifiers & Keys.Shift) != 0 ? 0x80 : 0);
            state[0x11] = (byte)((modifiers & Keys.Control) != 0 ? 0x80 : 0);
            Assert.Equal(modifiers, Control.ModifierKeys);
        }

        // A key pressed with Ctrl held, on the main form (which previews keys) and then the render panel.
        public void CtrlKey(Keys key)
        {
            Hold(Keys.Control);
            try
            {
                KeyEventArgs e = new KeyEventArgs(Keys.Control | key);
                // The same args go on to the render panel, so a key the main form marks Handled
                // never reaches it.
                Call(Form, "mMainForm_KeyDown", Form, e);
                if (!e.Handled)
                {
                    Call(Form, "mRenderPanel_KeyDown", RenderPanel, e);
                }
            }
            finally
            {
                // Ctrl is released in finally so no later test sees it held.
                Hold(Keys.None);
            }
        }

        public WorldLayersControl Layers
        {
            get { return Get<WorldLayersControl>(Form, "mWorldLayersControl"); }
        }

        // The World Layers panel's tree.
        public TreeControl Tree
        {
            get { return Get<TreeControl>(Layers, "mTreeControl"); }
        }

        public Node WorldNode
        {
            get { return Tree.GetNodeFromKey("WorldNodeKey"); }
        }

        // The World Layers node of a layer, lot or game object.
        public Node NodeOf(ulong key)
        {
            return Tree.GetNodeFromKey(key);
        }

        // A right click on the World Layers node (which selects it) and a click on the item of the menu it opens.
        public void ContextMenu(Node node, string item)
        {
            // The node is selected first, as a right click does; a node already selected is left
            // as it is.
            if (!node.IsSelected)
            {
                Tree.SelectedNode = node;
            }
            CancelNodeEventArgs e = new CancelNodeEventArgs(node);
            Call(Layers, "OnShowContextMenuNode", Tree, e);
            // A cancelled event means the node has no menu.
            Assert.False(e.Cancel, "no menu on " + node.Text);
            foreach (MenuItem menuItem in Tree.ContextMenuNode.MenuItems)
            {
                // Only the first matching item is clicked; with none, the loop falls through to
                // the throw.
                if (menuItem.Text == item)
                {
                    menuItem.PerformClick();
                    Application.DoEvents();
                    return;
                }
            }
            throw new InvalidOperationException("no item " + item + " on " + node.Text);
        }

        // World > Add Layer; returns the new layer's node.
        public Node AddLayer()
        {
            ContextMenu(WorldNode, "Add Layer");
            // The new layer's node is read as the tree's selection after the command.
            return Tree.SelectedNode;
        }

        // World > Add Layer, then Make Active on the new layer; returns its node.
        public Node AddActiveLayer()
        {
            Node layer = AddLayer();
            // Make Active is taken from the new layer's own menu.
            ContextMenu(layer, "Make Active");
            return layer;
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
            // The move over the far side comes before its click, as a user's mouse reaches it.
            MoveOverRenderPanel(farSide);
            ClickRenderPanel(farSide);
            placing = false;
        }

        // The next message box is answered with the result (as its button gives it); its text is handed to seen.
        public static void AnswerMessageBox(DialogResult result, Action<string> seen = null)
        {
            // Mono's message box form is matched by its type name, and its text is read before the
            // result is set. Setting DialogResult on the modal box closes it with that result.
            Answer<Form>(form => form.GetType().Name == "MessageBoxForm", form =>
            {
                if (seen != null)
                {
                    seen(Get<string>(form, "msgbox_text"));
                }
                form.DialogResult = result;
            });
        }

        // The next modal dialog of type T that opens is handed to fill, which closes it.
        public static void Answer<T>(Action<T> fill) where T : Form
        {
            Answer<T>(dialog => true, fill);
        }

        public static void Answer<T>(Predicate<T> accept, Action<T> fill) where T : Form
        {
            // A Windows Forms timer ticks on the UI thread, and also within a modal dialog's loop,
            // so the answer runs while ShowDialog waits.
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms)
                {
                    T dialog = open as T;
                    // Only a visible modal form counts. Until one is accepted, the timer keeps
                    // ticking 50 ms apart.
                    if (dialog != null && dialog.Visible && dialog.Modal && accept(dialog))
                    {
                        // The timer is stopped before fill, since fill may open further dialogs
                        // whose loops would otherwise tick it again on this same dialog.
                        timer.Stop();
                        timer.Dispose();
                        // The dialog is kept for Dispose, because closing a modal form does not
                        // dispose it.
                        sAnswered.Add(dialog);
                        fill(dialog);
                        return;
                    }
                }
            };
            timer.Start();
        }

        // The next file dialog of type T is answered as a user does: the path typed as the file
        // name, then Open or Save pressed.
        public static void Answer<T>(string path) where T : FileDialog
        {
            Answer<Form>(dialog => dialog.GetType().Name == "DialogForm", dialog =>
            {
                // The predicate takes any DialogForm; its owner field is the FileDialog holding
                // the name box and buttons.
                T fileDialog = Get<object>(dialog, "owner") as T;
                // Mono's file view makes image thumbnails on a thread that holds a lock while it waits for this one,
                // and Open or Save waits for that lock to stop the thread: it is stopped here without the lock.
                object view = Get<object>(fileDialog, "mwfFileView");
                object thumbnails = Get<object>(view, "thumbCreator");
                if (thumbnails != null)
                {
                    Set(thumbnails, "stopped", true);
                    Set(view, "thumbCreator", null);
                }
                Get<ComboBox>(fileDialog, "fileNameComboBox").Text = path;
                Get<Button>(fileDialog, "openSaveButton").PerformClick();
            });
        }

        public static T Get<T>(object o, string name)
        {
            // Base types are walked because GetField does not return a base class's private
            // fields.
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                {
                    return (T)field.GetValue(o);
                }
            }
            throw new MissingFieldException(o.GetType().Name, name);
        }

        public static void Set(object o, string name, object value)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                // Only instance fields are searched here, unlike Get.
                FieldInfo field = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                {
                    field.SetValue(o, value);
                    return;
                }
            }
            throw new MissingFieldException(o.GetType().Name, name);
        }

        public static object Call(object o, string name, params object[] args)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                // DeclaredOnly lists each type's own methods once, most derived first, so an
                // override is found before what it overrides. Methods match on name and argument
                // count only, and the first one listed wins.
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == name && method.GetParameters().Length == args.Length)
                    {
                        try
                        {
                            return method.Invoke(o, args);
                        }
                        catch (TargetInvocationException e)
                        {
                            // The inner exception is rethrown so a test sees the handler's own
                            // failure, not the reflection wrapper.
                            throw e.InnerException;
                        }
                    }
                }
            }
            throw new MissingMethodException(o.GetType().Name, name);
        }
    }

    /// <summary>
    /// The form is built once for the whole collection and disposed after its last test.
    /// </summary>
    [CollectionDefinition("MainForm")]
    public class MainFormCollection : ICollectionFixture<MainFormFixture>
    {
    }
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Sims3.CSHost;
using WorldBuilderCS.Config;
using Xunit;

namespace WorldBuilderCS.Tests
{
    // The main form as Main starts it (config, constructor, Init, Show), shared by the tests of the
    // "MainForm" collection, which run one after another.
    public partial class MainFormFixture : IDisposable
    {
        public WorldBuilderMainForm Form;
        public string Dir;

        public MainFormFixture()
        {
            Dir = Path.Combine(Path.GetTempPath(), "wbtests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            string exeDir = AppDomain.CurrentDomain.BaseDirectory;
            WBXmlConfigFile config = new WBXmlConfigFile();
            Assert.True(config.Init("WorldBuilderUserConfig.xml"));
            WBXmlConfigFile.ProcessConfigData(config);
            // Under the test runner the program's folder is the runner's: seed the user's textures
            // from the build output as the program's start does from beside its exe.
            Directory.CreateDirectory(config.SourceTexturesPath);
            foreach (string file in Directory.GetFiles(Path.Combine(exeDir, "UserData/SourceTextures")))
            {
                string dest = Path.Combine(config.SourceTexturesPath, Path.GetFileName(file));
                if (!File.Exists(dest))
                {
                    File.Copy(file, dest);
                }
            }
            Form = new WorldBuilderMainForm(config);
            Assert.True(Form.Init(exeDir));
            Form.Show();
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
            Directory.Delete(Dir, true);
        }

        private static List<Form> sAnswered = new List<Form>();

        public World World
        {
            get { return Get<World>(Form, "mWorld"); }
        }

        // A grey height image: a round hill in the middle of a flat plain.
        public string HeightImage(string name, int size)
        {
            string path = Path.Combine(Dir, name + ".png");
            using (Bitmap bitmap = new Bitmap(size, size, PixelFormat.Format24bppRgb))
            {
                for (int y = 0; y < size; y++)
                {
                    for (int x = 0; x < size; x++)
                    {
                        double d = Math.Sqrt((x - size / 2) * (x - size / 2) + (y - size / 2) * (y - size / 2));
                        int v = (int)(20 + 200 * Math.Exp(-(d / (size / 4.0)) * (d / (size / 4.0))));
                        bitmap.SetPixel(x, y, Color.FromArgb(v, v, v));
                    }
                }
                bitmap.Save(path, ImageFormat.Png);
            }
            return path;
        }

        // File > New World on a height image, through the New World dialog.
        public void NewWorld(string heightImage)
        {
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
            Assert.False(File.Exists(path), path + " would be replaced");
            string results = null;
            Answer<SaveFileDialog>(path);
            Answer<MessageForm>(form =>
            {
                results = Get<TextBox>(form, "mTextBox").Text;
                form.Close();
            });
            Click("mSaveAsMenuItem");
            return results;
        }

        public void Click(string menuItemOrButton)
        {
            Get<ToolStripItem>(Form, menuItemOrButton).PerformClick();
            Application.DoEvents();
        }

        // Clicks on the render panel at the screen point of a world position.
        public void ClickRenderPanel(Sims3.Math.Vector3 world)
        {
            Sims3.Math.Vector2 screen = new Sims3.Math.Vector2();
            Assert.True(WorldWrap.GetScreenCoordinates(ref world, ref screen));
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, (int)screen.x, (int)screen.y, 0);
            Control panel = Get<Control>(Form, "mRenderPanel");
            Call(Form, "mRenderPanel_MouseDown", panel, e);
            Call(Form, "mRenderPanel_MouseUp", panel, e);
        }

        // The next modal dialog of type T that opens is handed to fill, which closes it.
        public static void Answer<T>(Action<T> fill) where T : Form
        {
            Answer<T>(dialog => true, fill);
        }

        public static void Answer<T>(Predicate<T> accept, Action<T> fill) where T : Form
        {
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms)
                {
                    T dialog = open as T;
                    if (dialog != null && dialog.Visible && dialog.Modal && accept(dialog))
                    {
                        timer.Stop();
                        timer.Dispose();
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
                T fileDialog = Get<object>(dialog, "owner") as T;
                Get<ComboBox>(fileDialog, "fileNameComboBox").Text = path;
                Get<Button>(fileDialog, "openSaveButton").PerformClick();
            });
        }

        public static T Get<T>(object o, string name)
        {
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
                            throw e.InnerException;
                        }
                    }
                }
            }
            throw new MissingMethodException(o.GetType().Name, name);
        }
    }

    [CollectionDefinition("MainForm")]
    public class MainFormCollection : ICollectionFixture<MainFormFixture>
    {
    }
}

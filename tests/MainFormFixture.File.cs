using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace WorldBuilderCS.Tests
{
    // The File, View and Help menus' prompts as the user answers them.
    public partial class MainFormFixture
    {
        // A text of the program's string table.
        public static string Str(string key)
        {
            Type strings = typeof(WorldBuilderMainForm).Assembly.GetType("WorldBuilderCS.Localization.Strings");
            return (string)strings.GetProperty(key, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(null, null);
        }

        // The next message box is answered with the result; its text is handed to seen.
        public static void AnswerPrompt(DialogResult result, Action<string> seen)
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

        // The next file dialog is cancelled.
        public static void CancelFileDialog()
        {
            Answer<Form>(dialog => dialog.GetType().Name == "DialogForm", dialog =>
                Get<Button>(Get<object>(dialog, "owner"), "cancelButton").PerformClick());
        }

        // File > Close World, the changes thrown away.
        public void Discard()
        {
            if (World != null && World.IsModified() && Get<bool>(Form, "mbPromptSaveWorld"))
            {
                AnswerPrompt(DialogResult.No, null);
            }
            Click("mCloseWorldMenuItem");
            Assert.Null(World);
        }

        // A World Layers menu command on a node, as the node's right-click menu runs it.
        public void LayerCommand(object node, string handler)
        {
            object layers = Get<object>(Form, "mWorldLayersControl");
            Set(layers, "mContextMenuNode", node);
            Call(layers, handler, null, EventArgs.Empty);
        }
    }
}

using System.Windows.Forms;

namespace WorldBuilderCS.Tests
{
    // The File, View and Help menus' prompts as the user answers them.
    public partial class MainFormFixture
    {
        // The next file dialog is cancelled.
        public static void CancelFileDialog()
        {
            // Mono's file dialogs open as a DialogForm whose owner is the FileDialog itself.
            Answer<Form>(dialog => dialog.GetType().Name == "DialogForm", dialog =>
                Get<Button>(Get<object>(dialog, "owner"), "cancelButton").PerformClick());
        }
    }
}

using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace WorldBuilderCS.Tests
{
    // The File, View and Help menus' prompts as the user answers them.
    public partial class MainFormFixture
    {
        // The next file dialog is cancelled.
        public static void CancelFileDialog()
        {
            Answer<Form>(dialog => dialog.GetType().Name == "DialogForm", dialog =>
                Get<Button>(Get<object>(dialog, "owner"), "cancelButton").PerformClick());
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

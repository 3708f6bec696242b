using System;
using System.Windows.Forms;
using Sims3.Math;

namespace WorldBuilderCS.Tests
{
    public partial class MainFormFixture
    {
        // Runs the action, answering a message box it shows with result; the box's caption is returned.
        public static string AnswerMessageBoxDuring(DialogResult result, Action action)
        {
            bool running = true;
            string caption = null;
            // The flag running is cleared once the action returns, so a box that opens later is
            // left alone; caption stays null if the action showed none.
            Answer<Form>(dialog => running && dialog.GetType().Name == "MessageBoxForm", dialog =>
            {
                caption = dialog.Text;
                dialog.DialogResult = result;
            });
            action();
            running = false;
            return caption;
        }

        // Lots tab > new lot, then DrawLot.
        public void PlaceLot(Vector3 corner, Vector3 sideEnd, Vector3 farSide, Action<NewLotInfoDialog> fill)
        {
            Click("mNewLotButton");
            DrawLot(corner, sideEnd, farSide, fill);
        }
    }
}

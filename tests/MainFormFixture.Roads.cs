using System.Windows.Forms;
using Sims3.Math;
using WorldBuilderCS.WorldHost;

namespace WorldBuilderCS.Tests
{
    // The render panel's drags, the main window's keys and the selection, for the road and object jobs.
    public partial class MainFormFixture
    {
        // Presses the left button at one point, drags in four steps to another and lets go there.
        public void DragInSteps(Vector3 from, Vector3 to)
        {
            // For example, from (0, 0, 0) to (40, 0, 0) the step is (10, 0, 0): moves through 10,
            // 20 and 30, and the release at 40.
            Vector3 step = (to - from) * 0.25f;
            DragOnRenderPanel(from, from + step, from + step * 2, from + step * 3, to);
        }

        // A key pressed in the main window (its key preview) with the modifiers held.
        public void MainKey(Keys modifiers, Keys key)
        {
            // The finally releases the modifiers even if the handler throws, since the held state
            // is shared by every later test.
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

        public RCSGameObject Selected
        {
            get { return Get<RCSGameObject>(Form, "mSelectedObject"); }
        }
    }
}

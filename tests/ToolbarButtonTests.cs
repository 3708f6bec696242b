/*
 * Checks that the pushed button's Image follows its Pushed and Enabled state, and that clicks
 * count only while it is enabled.
 */
using System.Drawing;
using WorldBuilderCS.Controls;
using Xunit;

namespace WorldBuilderCS.Tests
{
    public class ToolbarButtonTests
    {
        [Fact]
        public void PushedButtonShowsItsStateAndIgnoresClicksWhileDisabled()
        {
            Bitmap defaultImage = new Bitmap(1, 1);
            Bitmap pressedImage = new Bitmap(1, 1);
            Bitmap disabledImage = new Bitmap(1, 1);
            CAWPushedButtonControl button = new CAWPushedButtonControl();
            button.DefaultImage = defaultImage;
            button.PressedImage = pressedImage;
            button.DisabledImage = disabledImage;
            int clicks = 0;
            button.Click += delegate { clicks++; };

            // While pushed, the pressed image is shown.
            button.Pushed = true;
            Assert.Same(pressedImage, button.Image);

            // Disabling overrides the pushed look and PerformClick fires no Click.
            button.Enabled = false;
            Assert.Same(disabledImage, button.Image);
            button.PerformClick();
            Assert.Equal(0, clicks);

            // Re-enabling brings back the pressed image, since Pushed is still true.
            button.Enabled = true;
            Assert.Same(pressedImage, button.Image);
            button.PerformClick();
            Assert.Equal(1, clicks);

            button.Pushed = false;
            Assert.Same(defaultImage, button.Image);
        }
    }
}

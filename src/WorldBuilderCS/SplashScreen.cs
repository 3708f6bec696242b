/*
 * Shows a borderless, screen-centred form that takes its background and its client size from a
 * bitmap resource chosen by the current UI culture.
 */
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace WorldBuilderCS
{
    /// <summary>
    /// Borderless start-up picture in the UI language (English when there is none for it).
    /// </summary>
    public class SplashScreen : Form
    {
        public SplashScreen()
        {
            // The culture name is lower-cased with dashes turned into underscores, so fr-FR looks
            // for worldbuilder_splash_fr_fr.
            string name = "worldbuilder_splash_" + CultureInfo.CurrentUICulture.Name.ToLowerInvariant().Replace('-', '_');
            // The as cast gives null both when no resource has that name and when it is not a
            // bitmap, and either way the English picture is used.
            Bitmap image = Properties.Resources.ResourceManager.GetObject(name, Properties.Resources.Culture) as Bitmap;
            if (image == null)
            {
                image = Properties.Resources.worldbuilder_splash_en_us;
            }

            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            BackgroundImage = image;
            ClientSize = image.Size;
        }
    }
}

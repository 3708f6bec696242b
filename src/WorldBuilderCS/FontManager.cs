using System;
using System.Drawing;
using System.Drawing.Text;
using System.Threading;
using System.Windows.Forms;

namespace WorldBuilderCS
{
    /// <summary>
    /// Chooses the UI font for the current UI language and gives it to forms as their ambient font.
    /// </summary>
    public class FontManager
    {
        // Per language (culture name prefix, tried in order): installed fonts that show its script,
        // in order of preference. Other languages keep the default UI font.
        private static readonly string[][] kScriptFonts = new string[][]
        {
            new string[] { "ja", "Meiryo UI", "MS UI Gothic", "Noto Sans CJK JP" },
            new string[] { "zh-CN", "Microsoft YaHei", "SimSun", "Noto Sans CJK SC" },
            new string[] { "zh", "Microsoft JhengHei", "PMingLiU", "Noto Sans CJK TC" },
            new string[] { "th", "Tahoma", "Noto Sans Thai" },
        };

        private static readonly FontManager sInstance = new FontManager();

        private Font mAmbientFont = Control.DefaultFont;

        public static FontManager Instance
        {
            get { return sInstance; }
        }

        public void Init()
        {
            mAmbientFont = Control.DefaultFont;

            string culture = Thread.CurrentThread.CurrentUICulture.Name;
            foreach (string[] entry in kScriptFonts)
            {
                if (culture.StartsWith(entry[0], StringComparison.OrdinalIgnoreCase))
                {
                    FontFamily[] installed = new InstalledFontCollection().Families;
                    for (int i = 1; i < entry.Length; ++i)
                    {
                        if (Array.Exists(installed, delegate(FontFamily f) { return f.Name == entry[i]; }))
                        {
                            mAmbientFont = new Font(entry[i], Control.DefaultFont.SizeInPoints);
                            return;
                        }
                    }
                    return;
                }
            }
        }

        public void SetAmbientFont(Control control)
        {
            control.Font = mAmbientFont;
        }
    }
}

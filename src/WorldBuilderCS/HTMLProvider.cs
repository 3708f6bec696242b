/*
 * Turns a local HTML page shipped with the program into plain text and shows it in a read-only
 * modal box. The page path comes from the Context name, GetPageText strips out the markup, and
 * ShowLocalPage reports any failure to read the file in a message box.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using WorldBuilderCS.Localization;

namespace WorldBuilderCS
{
    /// <summary>
    /// Shows the local pages shipped with the program (Pages/*.html in the program's folder) as plain text.
    /// </summary>
    public static class HTMLProvider
    {
        public enum Context
        {
            kCredits
        }

        private const string kPagesFolder = "Pages";

        public static string GetLocalPagePath(Context context)
        {
            // Substring(1) drops the leading 'k' of the enum name, so kCredits maps to
            // Pages\Credits.html under the program's base directory.
            return Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, kPagesFolder), context.ToString().Substring(1) + ".html");
        }

        public static string GetPageText(string html)
        {
            // Singleline lets "." match newlines, and the greedy match removes everything from the
            // first <head> to the last </head>.
            string body = Regex.Replace(html, "<head>.*</head>", string.Empty, RegexOptions.Singleline | RegexOptions.IgnoreCase);
            string text = WebUtility.HtmlDecode(Regex.Replace(body, "<[^>]*>", string.Empty));
            // This collapses spaces and tabs around every line break and normalizes the break to
            // \r\n, which a multiline TextBox needs. For example, " a \n  b " becomes "a\r\nb".
            return Regex.Replace(text.Trim(), @"[ \t]*\r?\n[ \t]*", "\r\n");
        }

        public static void ShowLocalPage(Context context)
        {
            string text;
            try
            {
                // Any exception here, such as a missing file, is shown as an error message and no
                // page window opens.
                text = GetPageText(File.ReadAllText(GetLocalPagePath(context)));
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message, Strings.kErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            using (Form form = new Form())
            {
                TextBox textBox = new TextBox();
                textBox.Dock = DockStyle.Fill;
                textBox.Multiline = true;
                textBox.ReadOnly = true;
                textBox.ScrollBars = ScrollBars.Vertical;
                textBox.Text = text;
                Button closeButton = new Button();
                closeButton.Dock = DockStyle.Bottom;
                closeButton.DialogResult = DialogResult.OK;
                closeButton.Text = "OK";
                form.Controls.Add(textBox);
                form.Controls.Add(closeButton);
                // Enter and Esc both close the window through the same button.
                form.AcceptButton = form.CancelButton = closeButton;
                form.ClientSize = new Size(420, 260);
                form.ShowInTaskbar = false;
                form.StartPosition = FormStartPosition.CenterParent;
                form.Text = Strings.kApp_Credits;
                // Keeps the whole text from being shown selected when the text box takes focus.
                textBox.Select(0, 0);
                form.ShowDialog();
            }
        }
    }
}

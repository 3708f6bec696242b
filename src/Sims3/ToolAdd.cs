/*
 * Turns an add-command string into a destination, a resource key and a resource file, and Run
 * passes all three to PackageTool.PackageTool_Add. The constructor does all the parsing, so a
 * malformed command fails at construction rather than at Run. With " -a " the key is built from a
 * hash of the resource file's name; otherwise it is read from the command.
 */
namespace Sims3
{
    using System.IO;
    using System.Text.RegularExpressions;


    public class ToolAdd : PackageTool
    {
        private string mDestination;
        private string mResourceKey;
        private string mResourceFile;
        private bool mHashFilename;

        public ToolAdd(string cmd)
        {
            // Contains needs a space on both sides, so "-a" as the very first or last token of the
            // command does not set hashing.
            if (cmd.Contains(" -a "))
            {
                mHashFilename = true;
            }

            // Parse arguments
            MatchCollection mc = Regex.Matches(cmd, kFilePattern, kRegexOptions);
            // Hashing expects two path matches (destination and file); otherwise three
            // (destination, key, file). Any other count throws.
            if ((mHashFilename && mc.Count != 2) || (!mHashFilename && mc.Count != 3))
            {
                throw new PackageToolException("Invalid command: " + cmd);
            }

            if (mHashFilename)
            {
                mDestination = Fixup(mc[0].Value);
                mResourceFile = Fixup(mc[1].Value);
                string filename = Path.GetFileNameWithoutExtension(mResourceFile);
                uint group = 0x00;
                uint instanceHigh = 0x00;
                // 64 bit hash of filename
                mResourceKey = string.Format("{0}:{1}:{2}", group, instanceHigh, Utils.HashString64(filename).ToString("x"));
            }
            else
            {
                mDestination = Fixup(mc[0].Value);
                mResourceKey = Fixup(mc[1].Value);
                mResourceFile = Fixup(mc[2].Value);
            }
        }

        public override bool Run()
        {
            return PackageTool.PackageTool_Add(mDestination, mResourceKey, mResourceFile);
        }
    }
}

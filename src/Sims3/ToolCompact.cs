/*
 * Parses a compact command that must name exactly one file, keeps that path after Fixup, and on
 * Run compacts the package into it through PackageTool_Compact.
 */
using System.Text.RegularExpressions;

namespace Sims3
{
    public class ToolCompact : PackageTool
    {
        private string mOutputFile;

		public ToolCompact(string cmd)
		{
            MatchCollection matches = System.Text.RegularExpressions.Regex.Matches(cmd, kFilePattern, kRegexOptions);

            if (matches.Count != 1)
            {
                throw new PackageToolException("Invalid command: " + cmd);
            }

            mOutputFile = Fixup(matches[0].Value);
        }

        public override bool Run()
        {
            return PackageTool_Compact(mOutputFile);
        }
    }
}

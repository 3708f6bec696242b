/*
 * Parses one command string into four arguments and runs a package merge with them; the
 * constructor must succeed before Run can pass them on.
 */
using System.Text.RegularExpressions;

namespace Sims3
{
    public class ToolMerge : PackageTool
    {
        private string mOutputFile;
        private string mInputFile;
        private string mLayerPattern;
        private string mLotPattern;

        public ToolMerge(string cmd)
        {
            MatchCollection m = Regex.Matches(cmd, kFilePattern, kRegexOptions);
            // Exactly four matches are required, so a command with three or five is rejected.
            if (m.Count != 4)
            {
                throw new PackageToolException("Invalid command: " + cmd);
            }
            // Match order sets meaning: output, input, layer pattern, lot pattern.
            mOutputFile = Fixup(m[0].Value);
            mInputFile = Fixup(m[1].Value);
            mLayerPattern = Fixup(m[2].Value);
            mLotPattern = Fixup(m[3].Value);
        }

        public override bool Run()
        {
            return PackageTool_Merge(mOutputFile, mInputFile, mLayerPattern, mLotPattern);
        }
    }

}

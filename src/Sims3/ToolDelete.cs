/*
 * Parses a delete command string for exactly one output file and exactly one type id, then passes
 * both to the package tool's delete routine when run.
 */
#region Imports
using System.Text.RegularExpressions;
#endregion

namespace Sims3
{
    public class ToolDelete : PackageTool
    {
        string mOutputFile;
        string mTypeId;

        public ToolDelete(string cmd)
        {
			MatchCollection mcOutput = Regex.Matches(cmd, kFilePattern, kRegexOptions);
			// Zero matches and several matches both reject the command.
			if (mcOutput.Count != 1) throw new PackageToolException("Invalid command: " + cmd);
			mOutputFile = Fixup(mcOutput[0].Value);
			MatchCollection mcResource = Regex.Matches(cmd, kTypeIdPattern, kRegexOptions);
			if (mcResource.Count != 1) throw new PackageToolException("Invalid command: " + cmd);
			mTypeId = mcResource[0].Value;
        }

        public override bool Run()
        {
			return PackageTool_Delete(mOutputFile, mTypeId);
        }
    }
}

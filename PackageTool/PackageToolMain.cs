// The package tool's start: joins its arguments into one command, e.g. add "world.package" -a "tex.dds",
// runs it with the Tool class its first word names and sets the exit code.
using System;

namespace Sims3
{
    internal static class PackageToolMain
    {
        private static int Main(string[] args)
        {
            string cmd = string.Join(" ", args);
            try
            {
                PackageTool tool;
                switch (cmd.Split(' ')[0])
                {
                    case "add": tool = new ToolAdd(cmd); break;
                    case "delete": tool = new ToolDelete(cmd); break;
                    case "compact": tool = new ToolCompact(cmd); break;
                    case "merge": tool = new ToolMerge(cmd); break;
                    default: throw new PackageToolException("Usage: PackageTool add|delete|compact|merge ... (see the README)");
                }
                return tool.Run() ? 0 : 1;
            }
            catch (PackageToolException e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }
    }
}

// Stand-in for the installed game's executable (Game_Win32.exe): records the command line it was started
// with (one line per start, in Launches.log beside it) and exits.
using System;
using System.IO;

namespace Game
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string[] quoted = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                quoted[i] = args[i].IndexOf(' ') >= 0 ? "\"" + args[i] + "\"" : args[i];
            }
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Launches.log");
            File.AppendAllText(log, string.Join(" ", quoted) + Environment.NewLine);
            return 0;
        }
    }
}

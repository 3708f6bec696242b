// Stand-in for the installed game's executable (Game_Win32.exe): records the command line it was started
// with (one line per start, in Launches.log beside it), leaves the world it was given (-worldfile:<path>)
// in its user data's "worlds" folder as the world registry names it (the world's name and ".world"), with
// the world's settings file and folder, and exits.
using System;
using System.IO;

namespace Game
{
    internal static class Program
    {
        // The game's user data folder under My Documents (the editor's App.GetInstalledGameUserDataDir()).
        private const string kUserDataDir = "WorldBuilderGame";
        private const string kWorldFileSwitch = "-worldfile:";

        private static int Main(string[] args)
        {
            string[] quoted = new string[args.Length];
            string world = null;
            for (int i = 0; i < args.Length; i++)
            {
                quoted[i] = args[i].IndexOf(' ') >= 0 ? "\"" + args[i] + "\"" : args[i];
                if (args[i].StartsWith(kWorldFileSwitch, StringComparison.OrdinalIgnoreCase))
                {
                    world = Path.GetFullPath(args[i].Substring(kWorldFileSwitch.Length).Trim('"'));
                }
            }
            string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Launches.log");
            File.AppendAllText(log, string.Join(" ", quoted) + Environment.NewLine);
            string worlds = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), kUserDataDir), "worlds");
            // A world opened from the worlds folder (as after an earlier round trip) is already there.
            if (world != null && File.Exists(world) && Path.GetDirectoryName(world) != worlds)
            {
                string name = Path.GetFileNameWithoutExtension(world);
                string from = Path.GetDirectoryName(world);
                Directory.CreateDirectory(worlds);
                File.Copy(world, Path.Combine(worlds, name + ".world"), true);
                string settings = Path.Combine(from, name + ".wbsettings");
                if (File.Exists(settings))
                {
                    File.Copy(settings, Path.Combine(worlds, name + ".wbsettings"), true);
                }
                CopyFolder(Path.Combine(from, name), Path.Combine(worlds, name));
            }
            return 0;
        }

        private static void CopyFolder(string from, string to)
        {
            if (!Directory.Exists(from))
            {
                return;
            }
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
            }
            foreach (string folder in Directory.GetDirectories(from))
            {
                CopyFolder(folder, Path.Combine(to, Path.GetFileName(folder)));
            }
        }
    }
}

// Replacement for the maker's world packager (CSWorldPackager.Sims3WorldPackagerCmd): packs a .world file and
// the files of its world directory into a package, which the export then turns into game content.
using System;
using System.IO;
using Sims3;
using Sims3.CSHost;

namespace CSWorldPackager
{
    public class Sims3WorldPackagerCmd
    {
        public enum ErrorCodes { kSuccess, kWorldFileNotFound, kPackageWriteFailed }

        /// <summary>Resource type of the .world file and of the files of its world directory.</summary>
        public const uint kWorldFileType = 0x57524C44, kWorldDataType = 0x46494C45;

        /// <summary>
        /// Writes outPackage with the world file and every file under its world directory (the folder named like
        /// the world next to it); each resource is named by its path relative to the world file's folder.
        /// </summary>
        public ErrorCodes Run(string worldFile, string outPackage, string sims3ptExePath, string options, bool overwrite, bool repackResources)
        {
            if (!File.Exists(worldFile))
            {
                return ErrorCodes.kWorldFileNotFound;
            }
            try
            {
                File.Delete(outPackage);
                Package package = Package.Open(outPackage);
                string root = Path.GetDirectoryName(Path.GetFullPath(worldFile));
                Add(package, kWorldFileType, worldFile, Path.GetFileName(worldFile));
                string worldDir = Path.Combine(root, Path.GetFileNameWithoutExtension(worldFile));
                if (Directory.Exists(worldDir))
                {
                    foreach (string file in Directory.GetFiles(worldDir, "*", SearchOption.AllDirectories))
                    {
                        Add(package, kWorldDataType, file, file.Substring(root.Length + 1).Replace('\\', '/'));
                    }
                }
                package.Save();
                return ErrorCodes.kSuccess;
            }
            catch (IOException e)
            {
                Log.gError("WorldPackager", "Cannot write {0}: {1}", outPackage, e.Message);
                return ErrorCodes.kPackageWriteFailed;
            }
            catch (UnauthorizedAccessException e)
            {
                Log.gError("WorldPackager", "Cannot write {0}: {1}", outPackage, e.Message);
                return ErrorCodes.kPackageWriteFailed;
            }
        }

        private static void Add(Package package, uint type, string file, string name)
        {
            package.Put(new ResourceKey(type, 0, Utils.HashString64(name)), File.ReadAllBytes(file), name);
        }
    }
}

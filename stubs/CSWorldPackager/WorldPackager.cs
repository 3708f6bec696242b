// Replacement for the maker's world packager (CSWorldPackager.Sims3WorldPackagerCmd, CSWorldPackager.Resources.ContentManager):
// packs a .world file and its world directory into a package, and wraps that package with a manifest into the
// exported world file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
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

namespace CSWorldPackager.Resources
{
    public static class ContentManager
    {
        /// <summary>Resource type of the exported world's manifest.</summary>
        public const uint kManifestType = 0x4D414E49;

        private static string sExportDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Exports");

        /// <summary>Where exported worlds are written.</summary>
        public static string ExportDirectory
        {
            get { return sExportDirectory; }
            set { sExportDirectory = value; }
        }

        /// <summary>
        /// Writes ExportDirectory/projectName.package: the packaged world's resources and an XML manifest
        /// (project, description, names and descriptions by language, category flags, export mode, user mode).
        /// </summary>
        public static bool ExportWorld(string packageFile, string simDescription, string projectName,
                                       Dictionary<string, string> names, Dictionary<string, string> descriptions,
                                       uint catFlags, uint epMode, bool isUserMode)
        {
            if (string.IsNullOrEmpty(projectName))
            {
                projectName = Path.GetFileNameWithoutExtension(packageFile);
            }
            try
            {
                Directory.CreateDirectory(sExportDirectory);
                string exportFile = Path.Combine(sExportDirectory, projectName + ".package");
                File.Delete(exportFile);
                Package source = Package.Open(packageFile);
                Package export = Package.Open(exportFile);
                foreach (ResourceKey key in source.Keys)
                {
                    export.Put(key, source.Get(key), source.GetName(key));
                }
                byte[] manifest = Manifest(simDescription, projectName, names, descriptions, catFlags, epMode, isUserMode);
                export.Put(new ResourceKey(kManifestType, 0, Utils.HashString64(projectName)), manifest, "manifest.xml");
                export.Save();
                Log.gInfo("ExportWorld", "Exported {0}", exportFile);
                return true;
            }
            catch (IOException e)
            {
                Log.gError("ExportWorld", e.Message);
                return false;
            }
            catch (UnauthorizedAccessException e)
            {
                Log.gError("ExportWorld", e.Message);
                return false;
            }
        }

        private static byte[] Manifest(string simDescription, string projectName, Dictionary<string, string> names,
                                       Dictionary<string, string> descriptions, uint catFlags, uint epMode, bool isUserMode)
        {
            MemoryStream stream = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.Encoding = new UTF8Encoding(false);
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteStartElement("World");
                writer.WriteAttributeString("project", projectName);
                writer.WriteAttributeString("description", simDescription ?? string.Empty);
                writer.WriteAttributeString("categoryFlags", catFlags.ToString());
                writer.WriteAttributeString("exportMode", epMode.ToString());
                writer.WriteAttributeString("userMode", isUserMode ? "true" : "false");
                WriteTexts(writer, "Name", names);
                WriteTexts(writer, "Description", descriptions);
                writer.WriteEndElement();
            }
            return stream.ToArray();
        }

        private static void WriteTexts(XmlWriter writer, string element, Dictionary<string, string> texts)
        {
            if (texts == null)
            {
                return;
            }
            foreach (KeyValuePair<string, string> text in texts)
            {
                writer.WriteStartElement(element);
                writer.WriteAttributeString("language", text.Key);
                writer.WriteString(text.Value);
                writer.WriteEndElement();
            }
        }
    }
}

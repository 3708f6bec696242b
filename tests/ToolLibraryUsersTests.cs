/*
 * Checks three tool-library touch points through their surfaces: a log redirector reached by
 * reflection, a localized property descriptor, and the world string export. The redirector
 * forwards ColladaUtils logger calls to the static Log.LineLogged event under the category it was
 * built with. The descriptor is given a display name and category beside the real property's
 * attributes. The export is run against a throwaway directory database, and its string table file
 * is then read back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using Sims3;
using Sims3.CSHost.IO;
using Sims3.LDAL;
using Xunit;

namespace WorldBuilderCS.Tests
{
    public class ToolLibraryUsersTests
    {
        /// <summary>
        /// Its only property carries a Category attribute, so the fallback from an empty localized
        /// category can be seen.
        /// </summary>
        private class Placed
        {
            [Category("Placement")]
            public float Height { get; set; }
        }

        [Fact]
        public void TexturePipelineMessagesReachTheLogUnderTheCallersCategory()
        {
            // The redirector is looked up by name from the assembly that holds
            // CAWPropertyDescriptor, and its constructor is reached with NonPublic binding.
            Type type = typeof(CAWPropertyDescriptor).Assembly.GetType("WorldBuilderCS.LogRedirector");
            ColladaUtils.ILogger logger = (ColladaUtils.ILogger)Activator.CreateInstance(type,
                BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { "Textures" }, null);
            List<string> seen = new List<string>();
            // Each line is recorded as severity|category|text, so one string checks all three
            // fields.
            Log.LineHandler handler = (severity, category, text) => seen.Add(severity + "|" + category + "|" + text);
            Log.LineLogged += handler;
            try
            {
                logger.ErrorOutputF("cannot read {0}", "a.tga");
                logger.WarnOutput("resized");
                logger.LogOutputF("{0} converted", "a.tga");
            }
            finally
            {
                // Log.LineLogged is static, so the handler is removed even when a call throws,
                // keeping it from catching other tests' lines.
                Log.LineLogged -= handler;
            }
            // Error, Warn and Log calls come out as Error, Warning and Info, each under
            // "Textures", with their format arguments filled in.
            Assert.Equal(new[] { "Error|Textures|cannot read a.tga", "Warning|Textures|resized", "Info|Textures|a.tga converted" }, seen);
        }

        [Fact]
        public void PropertyBrowserEditsAPropertyUnderItsLocalizedNameAndCategory()
        {
            PropertyDescriptor original = TypeDescriptor.GetProperties(typeof(Placed))["Height"];
            // The attribute copy carries Placed's Category("Placement") into the new descriptor.
            Attribute[] attributes = new Attribute[original.Attributes.Count];
            original.Attributes.CopyTo(attributes, 0);
            CAWPropertyDescriptor localized = new CAWPropertyDescriptor("Height", "Hauteur", "Emplacement", attributes, typeof(Placed), typeof(float));
            Placed placed = new Placed();

            localized.SetValue(placed, 2.5f);

            Assert.Equal(2.5f, placed.Height);
            Assert.Equal(2.5f, localized.GetValue(placed));
            Assert.Equal("Hauteur", localized.DisplayName);
            Assert.Equal("Emplacement", localized.Category);
            // Given an empty category, the descriptor reports "Placement" from the copied
            // attributes.
            Assert.Equal("Placement", new CAWPropertyDescriptor("Height", "Height", "", attributes, typeof(Placed), typeof(float)).Category);
        }

        [Fact]
        public void WorldTextExportWritesTheWorldsStringsToTheStringTableDatabase()
        {
            // A fresh GUID-named folder keeps runs from sharing a database.
            string dir = Path.Combine(Path.GetTempPath(), "wbcs-strings-" + Guid.NewGuid());
            StringDataSource.Instance.SetString("Riverview/Name", "ENG_US", "Riverview");
            StringDataSource.Instance.SetString("Riverview/Desc", "ENG_US", "A town\nby the river");
            // A string for another world; it must not show up in Riverview's table.
            StringDataSource.Instance.SetString("Hilltop/Name", "ENG_US", "Hilltop");
            Dictionary<string, string> names = new Dictionary<string, string>();
            Dictionary<string, string> descriptions = new Dictionary<string, string>();
            try
            {
                // Disposing the handle before the file is read lets the written table be seen on
                // disk.
                using (DatabaseHandle db = new DirectoryDBHandle(dir, FileAccess.ReadWrite))
                {
                    WorldExport.ExportStrings(Path.Combine(dir, "Riverview.world"), "Riverview/Name", "Riverview/Desc",
                        ref names, ref descriptions, false, db.DatabaseId, string.Empty);
                }

                Assert.Equal("Riverview", names["ENG_US"]);
                Assert.Equal("A town\nby the river", descriptions["ENG_US"]);
                // The table's file name joins the 64-bit hash of "Riverview" with the locale.
                string table = File.ReadAllText(Path.Combine(dir, Utils.HashString64("Riverview") + "_ENG_US.txt"));
                Assert.Contains("\tRiverview/Name\tRiverview\n", table);
                // The newline is written as a backslash-n escape, so each entry stays on one
                // tab-separated line.
                Assert.Contains("\tRiverview/Desc\tA town\\nby the river\n", table);
                Assert.DoesNotContain("Hilltop", table);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}

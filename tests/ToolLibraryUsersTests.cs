using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Sims3;
using WorldBuilderCS;
using Xunit;

namespace WorldBuilderCS.Tests
{
    public class ToolLibraryUsersTests
    {
        private class Placed
        {
            [Category("Placement")]
            public float Height { get; set; }
        }

        [Fact]
        public void TexturePipelineMessagesReachTheLogUnderTheCallersCategory()
        {
            Type type = typeof(CAWPropertyDescriptor).Assembly.GetType("WorldBuilderCS.LogRedirector");
            ColladaUtils.ILogger logger = (ColladaUtils.ILogger)Activator.CreateInstance(type,
                BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { "Textures" }, null);
            List<string> seen = new List<string>();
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
                Log.LineLogged -= handler;
            }
            Assert.Equal(new[] { "Error|Textures|cannot read a.tga", "Warning|Textures|resized", "Info|Textures|a.tga converted" }, seen);
        }

        [Fact]
        public void PropertyBrowserEditsAPropertyUnderItsLocalizedNameAndCategory()
        {
            PropertyDescriptor original = TypeDescriptor.GetProperties(typeof(Placed))["Height"];
            Attribute[] attributes = new Attribute[original.Attributes.Count];
            original.Attributes.CopyTo(attributes, 0);
            CAWPropertyDescriptor localized = new CAWPropertyDescriptor("Height", "Hauteur", "Emplacement", attributes, typeof(Placed), typeof(float));
            Placed placed = new Placed();

            localized.SetValue(placed, 2.5f);

            Assert.Equal(2.5f, placed.Height);
            Assert.Equal(2.5f, localized.GetValue(placed));
            Assert.Equal("Hauteur", localized.DisplayName);
            Assert.Equal("Emplacement", localized.Category);
            Assert.Equal("Placement", new CAWPropertyDescriptor("Height", "Height", "", attributes, typeof(Placed), typeof(float)).Category);
        }
    }
}

/*
 * Checks that the shipped WorldBuilderUserConfig.xml loads and that, after ProcessConfigData,
 * height maps resolve to the HeightMaps folder under the user's Personal folder joined with
 * UserDataRelativePath. It also checks that their relative form is UserData/HeightMaps and that
 * RCS control is off.
 */
using System;
using System.IO;
using WorldBuilderCS.Config;
using Xunit;

namespace WorldBuilderCS.Tests
{
    public class ConfigFileTests
    {
        [Fact]
        public void ShippedConfigPlacesUserDataUnderDocuments()
        {
            WBXmlConfigFile config = new WBXmlConfigFile();
            Assert.True(config.Init("WorldBuilderUserConfig.xml"));
            WBXmlConfigFile.ProcessConfigData(config);

            string userData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), config.UserDataRelativePath);
            Assert.False(string.IsNullOrEmpty(config.UserDataRelativePath));
            Assert.Equal(Path.GetFullPath(Path.Combine(userData, "HeightMaps")), config.HeightMapsDataPath);
            Assert.Equal("UserData/HeightMaps", config.RelativeHeightMapsDataPath);
            Assert.False(config.EnableRCSControl);
        }
    }
}

using System.IO;
using Sims3.CSHost;
using Xunit;

namespace WorldBuilderCS.Tests
{
    [Collection("MainForm")]
    public class FileJobsTests
    {
        private MainFormFixture mApp;

        public FileJobsTests(MainFormFixture app)
        {
            mApp = app;
        }

        [Fact]
        public void NewSaveCloseOpenKeepsTheTerrain()
        {
            mApp.NewWorld(mApp.HeightImage("hill", 128));
            float peak = mApp.World.GetTerrainHeight(64, 64);
            Assert.True(peak > mApp.World.GetTerrainHeight(5, 5));

            string file = Path.Combine(mApp.Dir, "Hill.world");
            mApp.SaveWorldAs(file);
            Assert.True(File.Exists(file));

            mApp.Click("mCloseWorldMenuItem");
            Assert.Null(mApp.World);

            MainFormFixture.Answer<System.Windows.Forms.OpenFileDialog>(file);
            mApp.Click("mOpenWorldMenuItem");
            Assert.Equal(peak, mApp.World.GetTerrainHeight(64, 64));
        }
    }
}

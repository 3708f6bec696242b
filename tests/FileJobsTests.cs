/*
 * Drives the world builder's main form end to end through menu clicks, covering world files,
 * recent files, export, the game launch, view toggles, time of day, camera settings and help. All
 * tests get one MainFormFixture, and the constructor closes any world a previous test left open,
 * so each test starts with no world. Dialogs and message boxes are answered by handlers registered
 * with MainFormFixture before the click that shows them. Those handlers record what was shown, so
 * the asserts can run after the click returns. Private members of the form are reached by name
 * through Get, Set and Call.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Sims3.CSHost;
using Sims3.Math;
using ToolUtil;
using Xunit;

namespace WorldBuilderCS.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel with each other, which matters because
    /// they all act on the same form.
    /// </summary>
    [Collection("MainForm")]
    public class FileJobsTests
    {
        private MainFormFixture mApp;

        public FileJobsTests(MainFormFixture app)
        {
            mApp = app;
            // Closing at the start rather than the end means a test that fails half-way still
            // leaves the next one a clean start.
            mApp.CloseWorld();
        }

        /// <summary>
        /// Reads a member of the main form by its name, so tests can reach controls and fields the
        /// form does not expose.
        /// </summary>
        private T Get<T>(string name)
        {
            return MainFormFixture.Get<T>(mApp.Form, name);
        }

        [Fact]
        public void NewSaveCloseOpenKeepsTheTerrain()
        {
            // The hill image is 128 pixels square; its middle (64, 64) must stand above a point
            // near the edge (5, 5), so the later equality checks real relief rather than flat
            // ground.
            mApp.NewWorld(mApp.HeightImage("hill", 128));
            float peak = mApp.World.GetTerrainHeight(64, 64);
            Assert.True(peak > mApp.World.GetTerrainHeight(5, 5));

            string file = Path.Combine(mApp.Dir, "Hill.world");
            mApp.SaveWorldAs(file);
            Assert.True(File.Exists(file));

            // With World null, the open below must rebuild the terrain from the file alone, so an
            // equal peak shows the heights were saved and loaded.
            mApp.Click("mCloseWorldMenuItem");
            Assert.Null(mApp.World);

            // The file is registered before the click, for the open dialog that the click shows.
            MainFormFixture.Answer<OpenFileDialog>(file);
            mApp.Click("mOpenWorldMenuItem");
            Assert.Equal(peak, mApp.World.GetTerrainHeight(64, 64));
        }

        [Fact]
        public void NewDesertWorldPaintsDesertLayersAndTakesTheChosenHeight()
        {
            string image = mApp.HeightImage("dune", 128);
            // This handler fills the dialog shown by the New World click: desert type, the third
            // height scale, the image path, then OK.
            MainFormFixture.Answer<NewWorldDialog>(dialog =>
            {
                MainFormFixture.Get<RadioButton>(dialog, "mDesertRadioButton").PerformClick();
                MainFormFixture.Get<ComboBox>(dialog, "mHeightScaleComboBox").SelectedIndex = 2;
                MainFormFixture.Get<TextBox>(dialog, "mImageFileTextBox").Text = image;
                MainFormFixture.Get<Button>(dialog, "buttonOk").PerformClick();
            });
            mApp.Click("mNewWorldMenuItem");

            WorldTerrain terrain = mApp.World.GetTerrain();
            // A desert world gets four painting layers; only the first and the last (index 3) are
            // checked, by file name alone, so their folder may differ.
            Assert.Equal(4u, terrain.GetPaintingLayersCount());
            Assert.Equal("00_sandDirt.dds", Path.GetFileName(terrain.GetPaintingLayerTextureFilePath(0)));
            Assert.Equal("dirt_light_base.dds", Path.GetFileName(terrain.GetPaintingLayerTextureFilePath(3)));
            // A middle height above 200 shows that the chosen height scale, not only the image,
            // decided the terrain heights.
            Assert.True(mApp.World.GetTerrainHeight(64, 64) > 200.0f);
        }

        [Fact]
        public void NewWorldRefusesANonSquareOrMissingHeightImage()
        {
            // At 256 by 128 the image is not square, so browsing to it must be refused.
            string wide = Path.Combine(mApp.Dir, "wide.png");
            using (Bitmap bitmap = new Bitmap(256, 128))
            {
                bitmap.Save(wide, ImageFormat.Png);
            }
            string sizeError = null, missingError = null, taken = null;
            bool stillOpen = false;
            // Every step runs inside the dialog's handler because the dialog has to stay open
            // between them: browse to the wide image, press OK with no image, then leave.
            MainFormFixture.Answer<NewWorldDialog>(dialog =>
            {
                MainFormFixture.Answer<OpenFileDialog>(wide);
                // The size error's text is kept for the asserts, and after the refusal the image
                // box must still be empty (taken).
                MainFormFixture.AnswerMessageBox(DialogResult.OK, text =>
                {
                    sizeError = text;
                    MainFormFixture.CancelFileDialog();
                });
                MainFormFixture.Get<Button>(dialog, "mBrowseButton").PerformClick();
                taken = MainFormFixture.Get<TextBox>(dialog, "mImageFileTextBox").Text;

                // Pressing OK with the image box still empty must show the missing-image error and
                // leave the dialog visible.
                MainFormFixture.AnswerMessageBox(DialogResult.OK, text => missingError = text);
                MainFormFixture.Get<Button>(dialog, "buttonOk").PerformClick();
                stillOpen = dialog.Visible;
                // Pressing button1 ends the dialog, after which the test expects World to stay
                // null.
                MainFormFixture.Get<Button>(dialog, "button1").PerformClick();
            });
            mApp.Click("mNewWorldMenuItem");

            Assert.Equal(MainFormFixture.Text("kError_InvalidHeightmapSize"), sizeError);
            Assert.Equal(string.Empty, taken);
            Assert.Equal(MainFormFixture.Text("kError_NoHeightMap"), missingError);
            Assert.True(stillOpen);
            Assert.Null(mApp.World);
        }

        [Fact]
        public void OpeningAFileThatIsNotAWorldShowsTheLoadErrorAndLeavesNoWorld()
        {
            // A world is open and saved first, so the asserts show that a failed open also leaves
            // no world behind.
            mApp.NewWorld(mApp.HeightImage("hill", 128));
            mApp.SaveWorldAs(Path.Combine(mApp.Dir, "Before.world"));
            string notes = Path.Combine(mApp.Dir, "Notes.world");
            File.WriteAllText(notes, "not a world");

            string error = null;
            MainFormFixture.Answer<OpenFileDialog>(notes);
            MainFormFixture.AnswerMessageBox(DialogResult.OK, text => error = text);
            mApp.Click("mOpenWorldMenuItem");

            // The message must begin with the load-error text followed by the path in single
            // quotes; StartsWith allows more detail after that.
            Assert.StartsWith(MainFormFixture.Text("kMainForm_UnableToLoadFile") + " '" + notes + "'", error);
            Assert.Null(mApp.World);
            // Disabled Save and View menus show that the form went back to its no-world state, not
            // just that the world field was cleared.
            Assert.False(Get<ToolStripItem>("mSaveWorldMenuItem").Enabled);
            Assert.False(Get<ToolStripItem>("mViewStripMenuItem").Enabled);
        }

        [Fact]
        public void RecentFilesListTheOpenedWorldsNewestFirstInTheNextRunToo()
        {
            string first = Path.Combine(mApp.Dir, "First.world");
            string second = Path.Combine(mApp.Dir, "Second.world");
            string gone = Path.Combine(mApp.Dir, "Gone.world");
            // The worlds are created in the order gone, second, first; only the order of the opens
            // below decides the recent list.
            foreach (string file in new string[] { gone, second, first })
            {
                mApp.NewWorld(mApp.HeightImage("hill", 128));
                mApp.SaveWorldAs(file);
            }
            // The opens happen in the order gone, first, then second from the command line, so
            // second is the newest.
            MainFormFixture.Answer<OpenFileDialog>(gone);
            mApp.Click("mOpenWorldMenuItem");
            MainFormFixture.Answer<OpenFileDialog>(first);
            mApp.Click("mOpenWorldMenuItem");
            // Passing -OpenWorldFile to ProcessCommandLineArgs opens a world the way a start-up
            // argument does, and that world must also join the recent list.
            object[] args = { new string[] { "-OpenWorldFile:" + second }, true };
            MainFormFixture.Call(mApp.Form, "ProcessCommandLineArgs", args);
            Assert.Equal(second, mApp.World.GetSaveFilePath());
            // Deleting gone after it was listed checks that a file no longer on disk is left out
            // when the list is shown.
            File.Delete(gone);

            // The next run reads the list kept in the user's store.
            MainFormFixture.Set(mApp.Form, "mRecentFiles", new IsolatedStorageRecentItems(Get<string>("kInternalAppName")));
            ToolStripMenuItem recent = Get<ToolStripMenuItem>("mRecentFilesMenuItem");
            // Calling the popup handler directly builds the drop-down items, as opening the menu
            // would.
            MainFormFixture.Call(mApp.Form, "RecentFilesMC_PopupStart", recent, EventArgs.Empty);
            // Newest comes first: second is at index 0 and first at index 1, while gone appears
            // nowhere in the list.
            Assert.Equal(second, recent.DropDownItems[0].Text);
            Assert.Equal(first, recent.DropDownItems[1].Text);
            foreach (ToolStripItem item in recent.DropDownItems)
            {
                Assert.NotEqual(gone, item.Text);
            }

            // Clicking a listed item opens that world.
            recent.DropDownItems[1].PerformClick();
            Assert.Equal(first, mApp.World.GetSaveFilePath());

            // A listed file that no longer loads gives the load error, as File > Open does.
            File.WriteAllText(second, "not a world");
            string error = null;
            MainFormFixture.AnswerMessageBox(DialogResult.OK, text => error = text);
            // Item 0 is still second, which now holds plain text, so clicking it must show the
            // same load error as File > Open.
            recent.DropDownItems[0].PerformClick();
            Assert.StartsWith(MainFormFixture.Text("kMainForm_UnableToLoadFile") + " '" + second + "'", error);
        }

        [Fact]
        public void ClosingAModifiedWorldAsksToSaveItAndSavesOnYes()
        {
            string file = Path.Combine(mApp.Dir, "Closing.world");
            mApp.NewWorld(mApp.HeightImage("hill", 128));
            mApp.SaveWorldAs(file);
            // Changing the name key after the save marks the world modified, which is what makes
            // Close ask about saving.
            mApp.World.SetLocalizedNameKey("Closing");

            string asked = null;
            // Yes answers the save query, and the MessageForm the save then shows is closed by its
            // own handler.
            MainFormFixture.AnswerMessageBox(DialogResult.Yes, text => asked = text);
            MainFormFixture.Answer<MessageForm>(form => form.Close());
            mApp.Click("mCloseWorldMenuItem");

            Assert.Equal(MainFormFixture.Text("kSaveCurrentWorkQuery"), asked);
            Assert.Null(mApp.World);
            // Reading the name key straight from the file shows that the Yes answer wrote the
            // change before the world closed.
            Assert.Equal("Closing", World.GetLocalizedNameKey(file));
        }

        [Fact]
        public void SaveAsOverAWorldFileWithoutItsFolderReplacesItOnYes()
        {
            string file = Path.Combine(mApp.Dir, "Lone.world");
            mApp.NewWorld(mApp.HeightImage("hill", 128));
            mApp.SaveWorldAs(file);
            // Removing the Lone folder that sits beside the saved file leaves Lone.world on its
            // own, which is the case under test.
            Directory.Delete(Path.Combine(mApp.Dir, "Lone"), true);
            mApp.CloseWorld();
            mApp.NewWorld(mApp.HeightImage("hill", 128));

            MainFormFixture.Answer<SaveFileDialog>(file);
            // Yes confirms replacing the existing file, and the MessageForm shown after the save
            // is then closed.
            MainFormFixture.AnswerMessageBox(DialogResult.Yes);
            MainFormFixture.Answer<MessageForm>(form => form.Close());
            mApp.Click("mSaveAsMenuItem");

            Assert.True(File.Exists(file));
            Assert.Equal(file, mApp.World.GetSaveFilePath());
        }

        [Fact]
        public void SaveWritesTheWorldAndItsSettingsWithTheActiveLayerOfThatWorldOnly()
        {
            string file = Path.Combine(mApp.Dir, "Layered.world");
            mApp.NewWorld(mApp.HeightImage("hill", 128));
            mApp.SaveWorldAs(file);
            // The node returned by AddActiveLayer carries the new layer's ObjectManager in its
            // Tag, and that manager's Id is what the settings file must name.
            ObjectManager layer = (ObjectManager)mApp.AddActiveLayer().Tag;

            string results = null;
            MainFormFixture.Answer<MessageForm>(form =>
            {
                results = MainFormFixture.Get<TextBox>(form, "mTextBox").Text;
                form.Close();
            });
            mApp.Click("mSaveWorldMenuItem");

            Assert.Equal(MainFormFixture.Text("kSuccess_WorldSave"), results);
            Assert.False(mApp.World.IsModified());
            // The .wbsettings file has the world file's name and folder, and it records the active
            // layer's Id as a key/value entry.
            Assert.Contains("key=\"ActiveLayer\" value=\"" + layer.Id + "\"", File.ReadAllText(Path.ChangeExtension(file, ".wbsettings")));

            // A world saved afterwards must record its own active manager's Id, not the layer
            // chosen in the first world.
            string next = Path.Combine(mApp.Dir, "Next.world");
            mApp.NewWorld(mApp.HeightImage("hill", 128));
            mApp.SaveWorldAs(next);
            Assert.Contains("key=\"ActiveLayer\" value=\"" + mApp.World.GetActiveObjectManager().Id + "\"", File.ReadAllText(Path.ChangeExtension(next, ".wbsettings")));
        }

        [Fact]
        public void ExportWritesTheGamePackageOfANamedWorld()
        {
            // A random eight-hex-digit suffix gives each run its own package name, so a package
            // left by an earlier run cannot make the test pass.
            string name = "Exp" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string file = Path.Combine(mApp.Dir, name + ".world");
            string image = mApp.HeightImage("hill", 128);
            mApp.NewWorld(image);
            mApp.World.SetLocalizedNameKey(name);
            mApp.World.SetLocalizedDetailsKey(name + " details");
            // Name, details and a 256-pixel thumbnail are all set, since export checks for each of
            // them, as the next test shows.
            mApp.World.SetThumbnailFilePath(mApp.HeightImage("thumbnail", 256));
            mApp.SaveWorldAs(file);

            string said = null;
            // Export picks the world file to export through an open dialog.
            MainFormFixture.Answer<OpenFileDialog>(file);
            MainFormFixture.AnswerMessageBox(DialogResult.OK, text => said = text);
            mApp.Click("mExportWorldMenu");

            // The package is written to the Exports folder under the user data path, named after
            // the world with a .sims3pack extension.
            string package = Path.Combine(Path.Combine(ResourceMgr.GetUserDataPath(), "Exports"), name + ".sims3pack");
            try
            {
                Assert.Equal(MainFormFixture.Text("kSuccess_WorldExport"), said);
                // At least one resource key in the package must have the world type.
                Assert.Contains(Package.Open(package).Keys, key => key.mType == ContentManager.kWorldType);
            }
            finally
            {
                // The package is deleted in finally, so a failing assert still removes it from the
                // shared user folder.
                File.Delete(package);
            }
        }

        [Fact]
        public void ExportOfAWorldWithoutNameDescriptionOrThumbnailSaysWhatIsMissing()
        {
            string name = "Exp" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string file = Path.Combine(mApp.Dir, name + ".world");
            mApp.NewWorld(mApp.HeightImage("hill", 128));
            mApp.SaveWorldAs(file);

            string said = null;
            MainFormFixture.Answer<OpenFileDialog>(file);
            MainFormFixture.AnswerMessageBox(DialogResult.OK, text => said = text);
            mApp.Click("mExportWorldMenu");

            // A world saved with none of the three set gets one message naming all three gaps, and
            // no package is written.
            Assert.Contains(MainFormFixture.Text("kError_NoName"), said);
            Assert.Contains(MainFormFixture.Text("kError_NoDescription"), said);
            Assert.Contains(MainFormFixture.Text("kError_NoThumbnail"), said);
            Assert.False(File.Exists(Path.Combine(Path.Combine(ResourceMgr.GetUserDataPath(), "Exports"), name + ".sims3pack")));
        }

        [Fact]
        public void EditInGameStartsTheGameOnTheWorldAndCameraAndReloadsTheWorldTheGameKeptWhenItEnds()
        {
            string file = Path.Combine(mApp.Dir, "Played.world");
            // The game is expected to leave its copy of the world at kept; deleting it first makes
            // the final path check depend on this run alone.
            string kept = Path.Combine(Path.Combine(ResourceMgr.GetUserDataPath(), "worlds"), "Played.world");
            File.Delete(kept);
            mApp.NewWorld(mApp.HeightImage("hill", 128));
            // A layer is added so the test can find it again in the tree after the reload.
            ulong layer = ((ObjectManager)mApp.AddLayer().Tag).Id;
            mApp.SaveWorldAs(file);
            Vector3 camera = new Vector3(), target = new Vector3();
            mApp.World.GetCameraParams(ref camera, ref target);
            // The launch arguments are read back from Launches.log, and deleting the log first
            // leaves only this launch in it.
            string log = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Game"), "Launches.log");
            File.Delete(log);

            // A Yes answer is registered for the message box that the Edit in Game click shows.
            MainFormFixture.AnswerMessageBox(DialogResult.Yes, null);
            Get<ToolStripItem>("mEditinGameButton").PerformClick();
            // The File menu stays disabled while the game runs, so its becoming enabled again is
            // the signal the loop waits for.
            Assert.False(Get<ToolStripItem>("mFileStripMenuItem").Enabled);
            Stopwatch waited = Stopwatch.StartNew();
            // Messages are pumped every 20 ms for up to 20 seconds, so the form can handle the
            // game's end on this thread.
            while (!Get<ToolStripItem>("mFileStripMenuItem").Enabled && waited.ElapsedMilliseconds < 20000)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }

            Assert.True(Get<ToolStripItem>("mFileStripMenuItem").Enabled);
            // The terrain-painting button must match whether a world is loaded after the game,
            // whichever way the reload went.
            Assert.Equal(mApp.World != null, Get<WorldBuilderCS.Controls.CAWBaseButtonControl>("mTerrainPaintingButton").Enabled);
            string launch = File.ReadAllText(log);
            // The trailing space makes sure the whole path, and nothing longer, made up the
            // -worldfile argument.
            Assert.Contains("-worldfile:" + file + " ", launch);
            // The camera position and target must appear formatted exactly as they were read
            // before the launch.
            Assert.Contains(string.Format("-camerapos:{0},{1},{2} -cameratarget:{3},{4},{5}", camera.x, camera.y, camera.z, target.x, target.y, target.z), launch);
            // After the game, the open world is the game's kept copy, and the added layer still
            // has a node in the tree.
            Assert.Equal(kept, mApp.World.GetSaveFilePath());
            Assert.NotNull(mApp.NodeOf(layer));
            Assert.True(Get<ToolStripItem>("mSaveWorldMenuItem").Enabled);
        }

        [Fact]
        public void ExitAndClosingTheWindowEndTheMainLoop()
        {
            // The current value of mbRunning is saved and restored in finally, because later tests
            // go on using the same form.
            bool running = Get<bool>("mbRunning");
            try
            {
                MainFormFixture.Set(mApp.Form, "mbRunning", true);
                mApp.Click("mExitMenuItem");
                Assert.False(Get<bool>("mbRunning"));

                MainFormFixture.Set(mApp.Form, "mbRunning", true);
                // Closing the window only ends the main loop: once the close has been handled, the
                // form is still visible.
                mApp.Form.Close();
                Application.DoEvents();
                Assert.False(Get<bool>("mbRunning"));
                Assert.True(mApp.Form.Visible);
            }
            finally
            {
                MainFormFixture.Set(mApp.Form, "mbRunning", running);
            }
        }

        [Fact]
        public void ViewTogglesReachTheSceneAndTheWorld()
        {
            mApp.NewWorld(mApp.HeightImage("hill", 128));
            SceneManager scene = Get<SceneManager>("mSceneManager");
            string[] toggles = { "mBoundingBoxesMenuItem", "mBackfaceCullMenuItem", "mWireframeMenuItem", "mShadowsMenuItem", "mFogToolStripMenuItem" };
            ToolStripMenuItem layers = Get<ToolStripMenuItem>("mLayersToolStripMenuItem");
            // The Layers drop-down items are indexed by SceneLayer, so the Flora entry is found by
            // casting the enum value.
            ToolStripMenuItem flora = (ToolStripMenuItem)layers.DropDownItems[(int)SceneLayer.Flora];
            try
            {
                foreach (string toggle in toggles)
                {
                    mApp.Click(toggle);
                }
                // The drop-down is opened around the click, the way a user reaches the item.
                layers.ShowDropDown();
                flora.PerformClick();
                layers.HideDropDown();

                // After one click each, bounding boxes and wireframe are on, while back-face
                // culling, shadows and fog are off.
                Assert.True(scene.GetBoundingBoxesEnabled());
                Assert.False(scene.GetBackfaceCullingEnabled());
                Assert.True(scene.GetWireframeEnabled());
                Assert.False(scene.GetShadowsEnabled());
                Assert.False(mApp.World.IsFogEnabled());
                Assert.False(scene.GetLayerVisibility(SceneLayer.Flora));
                // Terrain stays visible, which shows the Flora click changed only its own layer.
                Assert.True(scene.GetLayerVisibility(SceneLayer.Terrain));
            }
            finally
            {
                // Clicking every toggle again restores the scene for the later tests that share
                // the form.
                foreach (string toggle in toggles)
                {
                    mApp.Click(toggle);
                }
                layers.ShowDropDown();
                flora.PerformClick();
                layers.HideDropDown();
            }
            Assert.True(scene.GetLayerVisibility(SceneLayer.Flora));
        }

        [Fact]
        public void TimeOfDayFormSetsTheClockThatPauseGameTimeStops()
        {
            mApp.NewWorld(mApp.HeightImage("hill", 128));
            mApp.Click("mTODMenuItem");
            TimeOfDay form = Get<TimeOfDay>("mTimeOfDayForm");
            Assert.True(form.Visible);
            // Setting the up-down controls reaches the world at once, with no OK needed.
            MainFormFixture.Get<NumericUpDown>(form, "mTimeOfDayUpDown").Value = 6;
            MainFormFixture.Get<NumericUpDown>(form, "mTimeRateUpDown").Value = 1000;
            Assert.Equal(1000.0f, mApp.World.TimeRate);

            // Each Draw call moves the clock on unless time is paused; three frames 20 ms apart at
            // rate 1000 are enough to move it when it is not paused.
            mApp.Click("mPauseGameTime");
            for (int frame = 0; frame < 3; frame++)
            {
                MainFormFixture.Call(mApp.Form, "Draw");
                Thread.Sleep(20);
            }
            // While paused, the clock stays at exactly 6.
            Assert.Equal(6.0f, mApp.World.TimeOfDay);

            // The second click resumes time, so the same three frames must move the clock past 6.
            mApp.Click("mPauseGameTime");
            for (int frame = 0; frame < 3; frame++)
            {
                MainFormFixture.Call(mApp.Form, "Draw");
                Thread.Sleep(20);
            }
            Assert.True(mApp.World.TimeOfDay > 6.0f);
        }

        [Fact]
        public void CameraSettingsGoIntoTheCameraAndShowAgainNextTime()
        {
            mApp.NewWorld(mApp.HeightImage("hill", 128));
            Camera camera = Get<SceneManager>("mSceneManager").MainCamera;
            // The camera's current values are kept so that the second opening of the dialog can
            // put them back.
            float fov = camera.FOV, near = camera.NearClip, far = camera.FarClip;
            MainFormFixture.Answer<CameraSettings>(dialog =>
            {
                MainFormFixture.Get<NumericUpDown>(dialog, "mFOVUpDown").Value = 60;
                MainFormFixture.Get<NumericUpDown>(dialog, "mNearUpDown").Value = 0.5m;
                MainFormFixture.Get<NumericUpDown>(dialog, "mFarUpDown").Value = 3000;
                MainFormFixture.Get<NumericUpDown>(dialog, "mLODUpDown").Value = 3;
                MainFormFixture.Get<CheckBox>(dialog, "mInvertHorizontalCheckBox").Checked = true;
                MainFormFixture.Get<Button>(dialog, "mOkButton").PerformClick();
            });
            mApp.Click("cameraSettingsToolStripMenuItem");

            Assert.Equal(60.0f, camera.FOV);
            Assert.Equal(0.5f, camera.NearClip);
            Assert.Equal(3000.0f, camera.FarClip);
            // The LOD factor goes to the terrain rather than the camera.
            Assert.Equal(3u, mApp.World.GetTerrain().LODDistanceFactor);

            float shownFov = 0, shownNear = 0, shownFar = 0;
            uint shownLod = 0;
            bool shownInvert = false;
            // The second opening reads what the dialog shows, then restores the original FOV, near
            // and far values and unchecks inversion.
            MainFormFixture.Answer<CameraSettings>(dialog =>
            {
                shownFov = dialog.FOV;
                shownNear = dialog.Near;
                shownFar = dialog.Far;
                shownLod = dialog.LODFactor;
                shownInvert = dialog.InvertHorizontal;
                MainFormFixture.Get<NumericUpDown>(dialog, "mFOVUpDown").Value = (decimal)fov;
                MainFormFixture.Get<NumericUpDown>(dialog, "mNearUpDown").Value = (decimal)near;
                MainFormFixture.Get<NumericUpDown>(dialog, "mFarUpDown").Value = (decimal)far;
                MainFormFixture.Get<CheckBox>(dialog, "mInvertHorizontalCheckBox").Checked = false;
                MainFormFixture.Get<Button>(dialog, "mOkButton").PerformClick();
            });
            mApp.Click("cameraSettingsToolStripMenuItem");
            // The dialog must show the values chosen the first time, including the LOD factor and
            // the checked inversion box.
            Assert.Equal(new float[] { 60.0f, 0.5f, 3000.0f }, new float[] { shownFov, shownNear, shownFar });
            Assert.Equal(3u, shownLod);
            Assert.True(shownInvert);
        }

        [Fact]
        public void CtrlFPutsTheSelectedLotInTheMiddleOfTheView()
        {
            mApp.NewWorld(mApp.HeightImage("hill", 128));
            tNewLotDescription description = new tNewLotDescription();
            // The lot sits at (30, 90) on the terrain surface, away from the view's target, so
            // centring the view has to move the target.
            description.mPosition = new Vector3(30, mApp.World.GetTerrainHeight(30, 90), 90);
            description.mWidth = 2;
            description.mHeight = 2;
            Lot lot = mApp.World.CreateNewLot(ref description);
            MainFormFixture.Call(mApp.Form, "SelectLot", lot);

            // Ctrl+F with the lot selected moves the camera target onto it.
            mApp.CtrlKey(Keys.F);

            Vector3 center = new Vector3(), camera = new Vector3(), target = new Vector3();
            lot.GetCenterPos(ref center);
            mApp.World.GetCameraParams(ref camera, ref target);
            // Only x and z are compared, to three decimal places, so the target's height may
            // differ from that of the lot's centre.
            Assert.Equal(center.x, target.x, 3);
            Assert.Equal(center.z, target.z, 3);
        }

        [Fact]
        public void RebuildRoutingDataCleansTheRoutingOfAChangedWorld()
        {
            mApp.NewWorld(mApp.HeightImage("hill", 128));
            // Marking the data dirty makes the world report that routing needs a rebuild, and the
            // menu command must clear that state.
            mApp.World.MarkRoutingDataDirty();
            Assert.True(mApp.World.RoutingDataNeedsRebuild());

            mApp.Click("mRebuildRoutingDataMenuItem");

            Assert.False(mApp.World.RoutingDataNeedsRebuild());
        }

        [Fact]
        public void HelpShowsTheVersionAndTheCredits()
        {
            string name = null, version = null, credits = null;
            // The About form's name and version labels are read, then the form is closed with its
            // OK button.
            MainFormFixture.Answer<AboutForm>(form =>
            {
                name = MainFormFixture.Get<Label>(form, "mNameLabel").Text;
                version = MainFormFixture.Get<Label>(form, "mVersionLabel").Text;
                MainFormFixture.Get<Button>(form, "mOkButton").PerformClick();
            });
            mApp.Click("mVersionMenuItem");
            // The credits window is recognised by its kApp_Credits title; its first control's text
            // is read before it is closed through its cancel button.
            MainFormFixture.Answer<Form>(form => form.Text == MainFormFixture.Text("kApp_Credits"), form =>
            {
                credits = form.Controls[0].Text;
                ((Button)form.CancelButton).PerformClick();
            });
            mApp.Click("mCreditsMenuItem");

            Assert.Equal(MainFormFixture.Text("kAppName"), name);
            // The version shown must be the version of the assembly that holds the main form.
            Assert.Equal(typeof(WorldBuilderMainForm).Assembly.GetName().Version.ToString(), version);
            Assert.Contains("Credits", credits);
        }
    }
}

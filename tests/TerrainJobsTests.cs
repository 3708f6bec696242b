/*
 * Drives the editor's terrain tools through their controls and checks the world they change:
 * sculpting, layer painting, masking, ponds, sea level, height map import and export, and the
 * auxiliary forms. Each test builds a world through the injected fixture, selects a tool by
 * clicking its named control, strokes or clicks at ground points on the render panel, and then
 * reads heights, sea and pond levels, or exported layer images back from the world. Most tests
 * finish by stepping undo and redo to check that the job forms one history step. Private helpers
 * reach controls by field name, so a renamed control breaks them.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Sims3.CSHost;
using Sims3.Math;
using Xunit;
using TabControl = System.Windows.Forms.TabControl;

namespace WorldBuilderCS.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, so these tests never drive the
    /// form at the same time as the other tests in "MainForm".
    /// </summary>
    [Collection("MainForm")]
    public class TerrainJobsTests : IDisposable
    {
        /// <summary>
        /// The fixture is injected by xUnit. It owns the form, the world and the temporary
        /// directory that every helper below works through.
        /// </summary>
        private MainFormFixture mApp;

        public TerrainJobsTests(MainFormFixture app)
        {
            mApp = app;
        }

        /// <summary>
        /// Runs after each test, so a world opened by one test does not carry over into the next.
        /// </summary>
        public void Dispose()
        {
            mApp.CloseWorld();
        }

        private TerrainBrushForm BrushForm
        {
            get { return mApp.Form.TerrainPaintingToolForm; }
        }

        // Terrain tab > terrain tools, on the tab of a mode (0 paint, 1 sculpt, 2 mask, 3 routing).
        private void StartTerrainTools(int mode)
        {
            mApp.Click("mTerrainPaintingButton");
            Assert.IsType<PaintTerrainTool>(mApp.Form.GetCurrentTool());
            Assert.True(BrushForm.Visible);
            MainFormFixture.Get<TabControl>(BrushForm, "mToolModesTabControl").SelectedIndex = mode;
        }

        /// <summary>
        /// Selects the item whose Tag equals tag and deselects every other one, so a tag no item
        /// carries (such as -1) leaves nothing selected. Each Tag must be a boxed int, or the cast
        /// throws.
        /// </summary>
        private void SelectListItem(string listView, int tag)
        {
            foreach (ListViewItem item in MainFormFixture.Get<ListView>(BrushForm, listView).Items)
            {
                item.Selected = (int)item.Tag == tag;
            }
        }

        /// <summary>
        /// Writes the three brush fields as text, the way a user types them. Size, opacity and
        /// falloff are read back through the form, as CurBrush and the text boxes show later.
        /// </summary>
        private void SetBrush(int size, int opacity, int falloff)
        {
            MainFormFixture.Get<TextBox>(BrushForm, "mBrushSizeTextBox").Text = size.ToString();
            MainFormFixture.Get<TextBox>(BrushForm, "mBrushOpacityTextBox").Text = opacity.ToString();
            MainFormFixture.Get<TextBox>(BrushForm, "mBrushFalloffTextBox").Text = falloff.ToString();
        }

        // A painting layer's opacity at world (x, z), read from its exported blend map.
        private int LayerOpacity(byte layer, int x, int z)
        {
            string file = Path.Combine(mApp.Dir, "blend.png");
            Assert.True(mApp.World.ExportBlendLayerMap(layer, file));
            using (Bitmap image = new Bitmap(file))
            {
                return image.GetPixel(x, z).R;
            }
        }

        private TreeControl Layers
        {
            get { return MainFormFixture.Get<TreeControl>(BrushForm, "mTerrainLayersTreeControl"); }
        }

        // Paint tab > Add...: a painting layer of a shipped texture, through the layer dialog.
        private void AddLayer(string name, string texture)
        {
            // The answer is registered before the click that shows the dialog. It fills the name
            // and texture path and confirms with OK.
            MainFormFixture.Answer<EditColorMapDialog>(dialog =>
            {
                MainFormFixture.Get<TextBox>(dialog, "mNameTextBox").Text = name;
                MainFormFixture.Get<TextBox>(dialog, "mTextureTextBox").Text = Path.Combine(mApp.Form.TerrainTexturesPath, texture);
                dialog.DialogResult = DialogResult.OK;
            });
            // The new layer takes the next index, which equals the layer count before the add.
            MainFormFixture.Get<Button>(BrushForm, "mAddLayerButton").PerformClick();
        }

        // The brush preview as drawn.
        private Bitmap BrushPreview()
        {
            Control preview = MainFormFixture.Get<Control>(BrushForm, "mBrushMaskImage");
            Bitmap image = new Bitmap(preview.Width, preview.Height);
            preview.DrawToBitmap(image, new Rectangle(0, 0, preview.Width, preview.Height));
            return image;
        }

        // A world of a round pit (grey 120) in a plateau (grey 150).
        private void NewPitWorld(string name)
        {
            // The pit is every pixel within radius 20 of (64, 64), because a squared distance
            // below 400 means a distance below 20. For example, (64, 66) lies 2 away and is in the
            // pit, while (30, 100) lies about 49.5 away and is on the plateau.
            mApp.NewWorld(mApp.GreyImage(name, 128, (x, z) => (x - 64) * (x - 64) + (z - 64) * (z - 64) < 400 ? 120 : 150));
        }

        [Fact]
        public void SculptingRaisesTheTerrainUnderTheStroke()
        {
            mApp.NewWorld(mApp.HeightImage("sculpt", 128));
            float before = mApp.World.GetTerrainHeight(30, 90);
            float outside = mApp.World.GetTerrainHeight(90, 90);
            StartTerrainTools(1);
            // Tag 2 is the modifier used for raising. The stroke has three points, starting and
            // staying at (30, 90) before moving to (32, 90).
            SelectListItem("mSculptingModifiersListView", 2);   // HillExtreme
            SetBrush(8, 100, 50);

            mApp.DragOnRenderPanel(mApp.Ground(30, 90), mApp.Ground(30, 90), mApp.Ground(32, 90));
            float raised = mApp.World.GetTerrainHeight(30, 90);
            // Ground at (90, 90) is far outside a size 8 stroke and must stay exactly as it was.
            Assert.True(raised > before + 1.0f);
            Assert.Equal(outside, mApp.World.GetTerrainHeight(90, 90));

            // Undo must restore the exact float and redo the exact raised value, so a stroke is
            // stored as one step rather than recomputed.
            mApp.Click("mUndoButton");
            Assert.Equal(before, mApp.World.GetTerrainHeight(30, 90));
            mApp.Click("mRedoButton");
            Assert.Equal(raised, mApp.World.GetTerrainHeight(30, 90));
        }

        [Fact]
        public void PaintingALayerCoversTheTerrainUnderTheStroke()
        {
            mApp.NewWorld(mApp.HeightImage("paint", 128));
            StartTerrainTools(0);
            // The count before the add becomes the new layer's index, and the tree node index
            // matches it.
            byte dirt = (byte)mApp.World.GetTerrain().GetPaintingLayersCount();
            AddLayer("Dirt", "dirt_light_base.dds");
            Assert.Equal(dirt + 1u, mApp.World.GetTerrain().GetPaintingLayersCount());
            Assert.Equal(dirt + 1, Layers.Nodes.Count);
            Layers.Nodes[dirt].Select();
            SetBrush(10, 100, 0);

            mApp.DragOnRenderPanel(mApp.Ground(30, 90), mApp.Ground(30, 90), mApp.Ground(34, 90));
            // With opacity 100 and falloff 0, the stroke centre reaches full coverage (255) and
            // the distant point stays at 0.
            Assert.Equal(255, LayerOpacity(dirt, 30, 90));
            Assert.Equal(0, LayerOpacity(dirt, 90, 90));

            mApp.Click("mUndoButton");
            Assert.Equal(0, LayerOpacity(dirt, 30, 90));
            mApp.Click("mRedoButton");
            Assert.Equal(255, LayerOpacity(dirt, 30, 90));
            // Two undos are needed: the first takes back the stroke and the second takes back the
            // layer add, leaving both the world and the tree at the old count.
            mApp.Click("mUndoButton");
            mApp.Click("mUndoButton");
            Assert.Equal(dirt, mApp.World.GetTerrain().GetPaintingLayersCount());
            Assert.Equal(dirt, Layers.Nodes.Count);
        }

        [Fact]
        public void AutoPaintToolShowsItsFormUntilEscape()
        {
            mApp.NewWorld(mApp.HeightImage("autopaint", 128));
            mApp.Click("mTerrainAutoPaintButton");
            Form form = MainFormFixture.Get<Form>(mApp.Form, "mTerrainAutoPaintToolForm");
            Assert.True(form.Visible);
            Assert.True(MainFormFixture.Get<CheckBox>(form, "mBaseRock1CheckBox").Checked);
            // The repaint asks for confirmation. Yes is queued before the click so the repaint
            // goes ahead without a user.
            MainFormFixture.AnswerMessageBox(DialogResult.Yes);
            MainFormFixture.Get<Button>(form, "mRepaintTerrainButton").PerformClick();

            // Escape on the render panel both hides the auto-paint form and drops back to the
            // selection tool.
            mApp.KeyDownOnRenderPanel(Keys.Escape);
            Assert.False(form.Visible);
            Assert.Equal("SelectTool", mApp.Form.GetCurrentTool().GetType().Name);
        }

        [Fact]
        public void SeaLevelToolRaisesTheSeaToTheClickedGround()
        {
            mApp.NewWorld(mApp.HeightImage("sea", 128));
            Sea sea = mApp.World.GetSea();
            float before = sea.GetSeaLevel();
            Vector3 ground = mApp.Ground(40, 90);
            mApp.Click("mChangeSeaLevelButton");
            Assert.IsType<ChangeSeaLevelTool>(mApp.Form.GetCurrentTool());
            // One click sets the sea to that ground height within half a unit, and the tool then
            // ends itself.
            mApp.ClickRenderPanel(ground);
            Assert.InRange(sea.GetSeaLevel(), ground.y - 0.5f, ground.y + 0.5f);
            float level = sea.GetSeaLevel();
            Assert.IsNotType<ChangeSeaLevelTool>(mApp.Form.GetCurrentTool());

            // Ctrl+Z and Ctrl+Y reach the same history as the undo and redo buttons.
            mApp.CtrlKey(Keys.Z);
            Assert.Equal(before, sea.GetSeaLevel());
            mApp.CtrlKey(Keys.Y);
            Assert.Equal(level, sea.GetSeaLevel());
        }

        [Fact]
        public void HeightMapExportsAndImportsUndoably()
        {
            mApp.NewWorld(mApp.HeightImage("export", 128));
            float peak = mApp.World.GetTerrainHeight(64, 64);
            string file = Path.Combine(mApp.Dir, "exported.png");
            // The save dialog is answered with the export path before the button that opens it.
            // The exported image keeps the world's 128 pixel width, and its centre must be
            // brighter than the corner because the centre is higher.
            MainFormFixture.Answer<SaveFileDialog>(file);
            mApp.Click("mExportHeightMapButton");
            using (Bitmap image = new Bitmap(file))
            {
                Assert.Equal(128, image.Width);
                Assert.True(image.GetPixel(64, 64).R > image.GetPixel(5, 5).R);
            }

            // Importing a uniform grey 100 image must give equal heights at the corner and the
            // centre, and the whole import must undo and redo as one step.
            MainFormFixture.Answer<OpenFileDialog>(mApp.GreyImage("flat", 128, (x, z) => 100));
            mApp.Click("mImportHeightMapButton");
            float flat = mApp.World.GetTerrainHeight(5, 5);
            Assert.Equal(flat, mApp.World.GetTerrainHeight(64, 64));
            mApp.Click("mUndoButton");
            Assert.Equal(peak, mApp.World.GetTerrainHeight(64, 64));
            mApp.Click("mRedoButton");
            Assert.Equal(flat, mApp.World.GetTerrainHeight(64, 64));
        }

        [Fact]
        public void HeightMapImportIsAnUndoStepOfItsOwn()
        {
            mApp.NewWorld(mApp.HeightImage("importstep", 128));
            float peak = mApp.World.GetTerrainHeight(64, 64);
            // The sea level change comes first so that the single undo after the import can show
            // which step it took back.
            mApp.Click("mChangeSeaLevelButton");
            mApp.ClickRenderPanel(mApp.Ground(40, 90));
            float level = mApp.World.GetSea().GetSeaLevel();

            MainFormFixture.Answer<OpenFileDialog>(mApp.GreyImage("importflat", 128, (x, z) => 100));
            mApp.Click("mImportHeightMapButton");
            mApp.Click("mUndoButton");
            // Heights return to the peak while the sea keeps its new level: the undo reversed only
            // the import.
            Assert.Equal(peak, mApp.World.GetTerrainHeight(64, 64));
            Assert.Equal(level, mApp.World.GetSea().GetSeaLevel());
        }

        [Fact]
        public void VertexCountFormAppliesTheLodVertexCount()
        {
            mApp.NewWorld(mApp.HeightImage("lod", 128));
            mApp.PressButton("mVertexCountToolButton");
            Form form = MainFormFixture.Get<Form>(mApp.Form, "mTerrainVertexCountForm");
            Assert.True(form.Visible);
            // The after box must echo the requested 1000 once Apply is pressed. Pressing the
            // toolbar button a second time closes the form again.
            MainFormFixture.Get<NumericUpDown>(form, "mHLodTotalVertsUpDown").Value = 1000;
            MainFormFixture.Get<Button>(form, "mHighLodApplyButton").PerformClick();
            Assert.Equal("1000", MainFormFixture.Get<TextBox>(form, "mHLodVertsAfterTextBox").Text);
            mApp.PressButton("mVertexCountToolButton");
            Assert.False(form.Visible);
        }

        [Fact]
        public void SceneStatisticsFormListsTheScene()
        {
            mApp.NewWorld(mApp.HeightImage("stats", 128));
            mApp.PressButton("mSceneStatisticsButton");
            Form form = MainFormFixture.Get<Form>(mApp.Form, "mSceneStatisticsForm");
            Assert.True(form.Visible);
            // Checks that the statistics form lists the scene by looking for one known row,
            // "Visible layers", instead of counting the rows.
            Assert.Contains(MainFormFixture.Get<ListView>(form, "mStatisticsListView").Items.Cast<ListViewItem>(), item => item.Text == "Visible layers");
            mApp.PressButton("mSceneStatisticsButton");
            Assert.False(form.Visible);
        }

        [Fact]
        public void PondToolFillsAPitAndRaisesItsWater()
        {
            NewPitWorld("pond");
            Vector3 floor = mApp.Ground(64, 66);
            mApp.Click("mPondToolButton");
            Assert.IsType<PondTool>(mApp.Form.GetCurrentTool());
            // The handlers are called directly with one event so that the mouse can be held down
            // between them. The pond appears on mouse down at a level 1.5 to 2.5 above the floor.
            MouseEventArgs e = mApp.RenderPanelMouse(floor);
            MainFormFixture.Call(mApp.Form, "mRenderPanel_MouseDown", mApp.RenderPanel, e);
            Assert.Equal(1u, mApp.World.GetPondsCount());
            float level = mApp.World.GetPondById(0).GetWaterLevel();
            Assert.InRange(level, floor.y + 1.5f, floor.y + 2.5f);
            // The wait and the redraw let time pass with the button held, and the water must rise
            // above its first level by mouse up.
            System.Threading.Thread.Sleep(100);
            mApp.Form.Draw();
            MainFormFixture.Call(mApp.Form, "mRenderPanel_MouseUp", mApp.RenderPanel, e);
            Assert.True(mApp.World.GetPondById(0).GetWaterLevel() > level);
            Assert.IsNotType<PondTool>(mApp.Form.GetCurrentTool());

            // Ctrl-click takes the pond away.
            mApp.Click("mPondToolButton");
            // The Control key is held only around the click and released in finally, so a failed
            // click cannot leave the modifier pressed for later tests.
            MainFormFixture.Hold(Keys.Control);
            try
            {
                mApp.ClickRenderPanel(floor);
            }
            finally
            {
                MainFormFixture.Hold(Keys.None);
            }
            Assert.Equal(0u, mApp.World.GetPondsCount());
        }

        // Rules the jobs rest on.

        [Fact]
        public void PondIsRefusedWhereItsWaterWouldSpill()
        {
            // (30, 100) is on the plateau, outside the radius 20 pit, so no pond is made. The tool
            // stays active for another try.
            NewPitWorld("spill");
            mApp.Click("mPondToolButton");
            mApp.ClickRenderPanel(mApp.Ground(30, 100));
            Assert.Equal(0u, mApp.World.GetPondsCount());
            Assert.IsType<PondTool>(mApp.Form.GetCurrentTool());
        }

        [Fact]
        public void BrushShapeAndFalloffShowInThePreviewAsTheStrokeAppliesThem()
        {
            // A uniform grey 100 world makes every height equal to flat before the stroke, so any
            // change comes from the brush alone.
            mApp.NewWorld(mApp.GreyImage("brush", 128, (x, z) => 100));
            float flat = mApp.World.GetTerrainHeight(64, 100);
            StartTerrainTools(1);
            SelectListItem("mSculptingModifiersListView", 2);
            SetBrush(10, 100, 0);
            using (Bitmap preview = BrushPreview())
            {
                // With falloff 0, the preview is full at (58, 32) and empty in the corner (3, 3):
                // the default shape leaves its corners out.
                Assert.Equal(255, preview.GetPixel(58, 32).R);
                Assert.Equal(0, preview.GetPixel(3, 3).R);
            }
            mApp.DragOnRenderPanel(mApp.Ground(64, 100), mApp.Ground(64, 100));
            // Eight units from the centre of a size 10 stroke with no falloff, the terrain rises
            // exactly as much as at the centre.
            Assert.Equal(mApp.World.GetTerrainHeight(64, 100), mApp.World.GetTerrainHeight(72, 100));
            mApp.Click("mUndoButton");

            // Four fifths out a full falloff weighs a fifth, in the preview and on the terrain.
            SetBrush(10, 100, 100);
            float weight;
            using (Bitmap preview = BrushPreview())
            {
                // The preview weight is the pixel value at (57, 32) divided by the centre value at
                // (32, 32).
                weight = preview.GetPixel(57, 32).R / (float)preview.GetPixel(32, 32).R;
            }
            mApp.DragOnRenderPanel(mApp.Ground(64, 100), mApp.Ground(64, 100));
            // The terrain ratio is the rise at 8 units out divided by the rise at the centre. With
            // size 10, 8 out is four fifths of the way, so a ratio near 0.2 is expected, and the
            // preview weight must agree with it to within 0.05.
            float ratio = (mApp.World.GetTerrainHeight(72, 100) - flat) / (mApp.World.GetTerrainHeight(64, 100) - flat);
            Assert.InRange(ratio, 0.15f, 0.25f);
            Assert.InRange(weight, ratio - 0.05f, ratio + 0.05f);

            MainFormFixture.Get<TabControl>(BrushForm, "mToolModesTabControl").SelectedIndex = 0;
            // Node 1 is the first layer above the base, and its index is the one LayerOpacity
            // reads as layer 1.
            Layers.Nodes[1].Select();
            SetBrush(20, 100, 0);
            // Shape index 1 fills the preview corner (3, 3). On the terrain it paints (72, 108),
            // which lies 8 off on both axes (about 11.3 from the centre). Shape index 0, after the
            // undo, leaves that point bare while still covering the centre.
            MainFormFixture.Get<ComboBox>(BrushForm, "mBrushShapeComboBox").SelectedIndex = 1;
            using (Bitmap preview = BrushPreview())
            {
                Assert.Equal(255, preview.GetPixel(3, 3).R);
            }
            mApp.DragOnRenderPanel(mApp.Ground(64, 100), mApp.Ground(64, 100));
            Assert.Equal(255, LayerOpacity(1, 72, 108));
            mApp.Click("mUndoButton");
            MainFormFixture.Get<ComboBox>(BrushForm, "mBrushShapeComboBox").SelectedIndex = 0;
            mApp.DragOnRenderPanel(mApp.Ground(64, 100), mApp.Ground(64, 100));
            Assert.Equal(0, LayerOpacity(1, 72, 108));
            Assert.Equal(255, LayerOpacity(1, 64, 100));
        }

        [Fact]
        public void SculptingWithoutABrushSelectedLeavesTheTerrain()
        {
            mApp.NewWorld(mApp.HeightImage("nobrush", 128));
            float before = mApp.World.GetTerrainHeight(30, 90);
            StartTerrainTools(1);
            // Tag -1 leaves no modifier selected, so the stroke must not change the height. The
            // disabled undo button shows that no history step was recorded either.
            SelectListItem("mSculptingModifiersListView", -1);
            mApp.DragOnRenderPanel(mApp.Ground(30, 90), mApp.Ground(30, 90), mApp.Ground(32, 90));
            Assert.Equal(before, mApp.World.GetTerrainHeight(30, 90));
            Assert.False(MainFormFixture.Get<Controls.CAWBaseButtonControl>(mApp.Form, "mUndoButton").Enabled);
        }

        [Fact]
        public void TheMaskHoldsBackPaintWhereItIsNotPaintedUntilInverted()
        {
            mApp.NewWorld(mApp.HeightImage("mask", 128));
            TabControl modes = MainFormFixture.Get<TabControl>(BrushForm, "mToolModesTabControl");
            StartTerrainTools(2);
            SetBrush(10, 100, 0);
            // This stroke on the mask tab paints the mask at (30, 90) only.
            mApp.DragOnRenderPanel(mApp.Ground(30, 90), mApp.Ground(30, 90));

            modes.SelectedIndex = 0;
            Layers.Nodes[1].Select();
            // Paint now lands only where the mask was painted: 255 at (30, 90), 0 at (90, 90).
            mApp.DragOnRenderPanel(mApp.Ground(30, 90), mApp.Ground(30, 90));
            mApp.DragOnRenderPanel(mApp.Ground(90, 90), mApp.Ground(90, 90));
            Assert.Equal(255, LayerOpacity(1, 30, 90));
            Assert.Equal(0, LayerOpacity(1, 90, 90));

            modes.SelectedIndex = 2;
            // Inverting swaps which side is held back, so layer 2 takes paint only at (90, 90).
            MainFormFixture.Get<Button>(BrushForm, "mInvertMaskButton").PerformClick();
            modes.SelectedIndex = 0;
            Layers.Nodes[2].Select();
            mApp.DragOnRenderPanel(mApp.Ground(30, 90), mApp.Ground(30, 90));
            mApp.DragOnRenderPanel(mApp.Ground(90, 90), mApp.Ground(90, 90));
            Assert.Equal(0, LayerOpacity(2, 30, 90));
            Assert.Equal(255, LayerOpacity(2, 90, 90));
        }

        [Fact]
        public void PaintingAfterALookAtTheMaskTabPaints()
        {
            mApp.NewWorld(mApp.HeightImage("masklook", 128));
            TabControl modes = MainFormFixture.Get<TabControl>(BrushForm, "mToolModesTabControl");
            StartTerrainTools(0);
            // Moving to the mask tab and straight back must not leave the brush in mask mode or
            // holding back paint.
            modes.SelectedIndex = 2;
            modes.SelectedIndex = 0;
            Layers.Nodes[1].Select();
            SetBrush(10, 100, 0);
            mApp.DragOnRenderPanel(mApp.Ground(30, 90), mApp.Ground(30, 90));
            Assert.Equal(255, LayerOpacity(1, 30, 90));
        }

        [Fact]
        public void IndividualPaintingTakesTheLayerToTheColourAndCSwapsColours()
        {
            mApp.NewWorld(mApp.HeightImage("individual", 128));
            StartTerrainTools(0);
            Layers.Nodes[1].Select();
            SetBrush(10, 100, 0);
            // The check box is clicked through OnClick, which raises Click as a user click would.
            // Setting Checked would not do that.
            MainFormFixture.Call(MainFormFixture.Get<CheckBox>(BrushForm, "mPaintIndividualCheckBox"), "OnClick", EventArgs.Empty);
            TextBox color = MainFormFixture.Get<TextBox>(BrushForm, "mPaintColorTextBox");
            color.Text = "100";
            // With individual painting on, the stroke sets the layer to the typed colour value
            // (100), not to full opacity.
            mApp.DragOnRenderPanel(mApp.Ground(30, 90), mApp.Ground(30, 90));
            Assert.Equal(100, LayerOpacity(1, 30, 90));

            // C swaps the colour: the box now reads 255, and the next stroke uses that value.
            mApp.KeyDownOnRenderPanel(Keys.C);
            Assert.Equal("255", color.Text);
            mApp.DragOnRenderPanel(mApp.Ground(30, 90), mApp.Ground(30, 90));
            Assert.Equal(255, LayerOpacity(1, 30, 90));
        }

        [Fact]
        public void LayersAreEditedAndDeletedUndoablyButNotTheBase()
        {
            mApp.NewWorld(mApp.HeightImage("layers", 128));
            StartTerrainTools(0);
            uint count = mApp.World.GetTerrain().GetPaintingLayersCount();
            Layers.Nodes[1].Select();
            string name = mApp.World.GetTerrain().GetLayerName(1);
            // The rename dialog is answered before the Edit menu item opens it. The tree node text
            // only needs to start with the new name.
            MainFormFixture.Answer<EditColorMapDialog>(dialog =>
            {
                MainFormFixture.Get<TextBox>(dialog, "mNameTextBox").Text = "Renamed";
                dialog.DialogResult = DialogResult.OK;
            });
            MainFormFixture.Get<ToolStripMenuItem>(BrushForm, "editToolStripMenuItem").PerformClick();
            Assert.Equal("Renamed", mApp.World.GetTerrain().GetLayerName(1));
            Assert.StartsWith("Renamed", Layers.Nodes[1].Text);
            mApp.Click("mUndoButton");
            Assert.Equal(name, mApp.World.GetTerrain().GetLayerName(1));

            SetBrush(10, 100, 0);
            // A stroke is painted first so that the undo of the delete can be checked to restore
            // the layer's paint, not just its name.
            mApp.DragOnRenderPanel(mApp.Ground(30, 90), mApp.Ground(30, 90));
            MainFormFixture.Get<ToolStripMenuItem>(BrushForm, "deleteToolStripMenuItem").PerformClick();
            Assert.Equal(count - 1, mApp.World.GetTerrain().GetPaintingLayersCount());
            Assert.Equal((int)count - 1, Layers.Nodes.Count);
            mApp.Click("mUndoButton");
            Assert.Equal(count, mApp.World.GetTerrain().GetPaintingLayersCount());
            Assert.Equal(name, mApp.World.GetTerrain().GetLayerName(1));
            Assert.Equal(255, LayerOpacity(1, 30, 90));
            mApp.Click("mRedoButton");
            Assert.Equal(count - 1, mApp.World.GetTerrain().GetPaintingLayersCount());

            // Node 0 is the base layer. Even after its message box is answered OK, the delete
            // leaves the layer count unchanged.
            Layers.Nodes[0].Select();
            MainFormFixture.AnswerMessageBox(DialogResult.OK);
            MainFormFixture.Get<ToolStripMenuItem>(BrushForm, "deleteToolStripMenuItem").PerformClick();
            Assert.Equal(count - 1, mApp.World.GetTerrain().GetPaintingLayersCount());
        }

        [Fact]
        public void ClearButtonTakesThePaintBackToTheBaseLayerWhenConfirmed()
        {
            mApp.NewWorld(mApp.HeightImage("clear", 128));
            StartTerrainTools(0);
            Layers.Nodes[1].Select();
            SetBrush(10, 100, 0);
            mApp.DragOnRenderPanel(mApp.Ground(30, 90), mApp.Ground(30, 90));
            // No keeps the paint at 255; only Yes clears it. After clearing, the base layer (0)
            // holds the full weight at that point.
            MainFormFixture.AnswerMessageBox(DialogResult.No);
            MainFormFixture.Get<Button>(BrushForm, "mClearButton").PerformClick();
            Assert.Equal(255, LayerOpacity(1, 30, 90));
            MainFormFixture.AnswerMessageBox(DialogResult.Yes);
            MainFormFixture.Get<Button>(BrushForm, "mClearButton").PerformClick();
            Assert.Equal(0, LayerOpacity(1, 30, 90));
            Assert.Equal(255, LayerOpacity(0, 30, 90));
        }

        [Fact]
        public void BrushPresetIsKeptAndTakenBackUp()
        {
            mApp.NewWorld(mApp.HeightImage("preset", 128));
            StartTerrainTools(0);
            SetBrush(23, 40, 60);
            MainFormFixture.Get<Button>(BrushForm, "mAddBrushPresetButton").PerformClick();
            ListView presets = MainFormFixture.Get<ListView>(BrushForm, "mBrushesListView");
            // The new preset is taken as the last item in the list.
            ListViewItem preset = presets.Items[presets.Items.Count - 1];
            SetBrush(5, 100, 100);
            foreach (ListViewItem item in presets.Items)
            {
                item.Selected = item == preset;
            }
            try
            {
                // The double-click handler loads the selected preset, so size 23 and falloff 60
                // replace the 5 and 100 set just before.
                MainFormFixture.Call(BrushForm, "mBrushesListView_DoubleClick", presets, EventArgs.Empty);
                Assert.Equal(23u, BrushForm.CurBrush.size);
                Assert.Equal("60", MainFormFixture.Get<TextBox>(BrushForm, "mBrushFalloffTextBox").Text);
            }
            finally
            {
                // The presets are the user's: the one added goes again.
                MainFormFixture.Get<ToolStripMenuItem>(BrushForm, "mDeleteToolStripMenuItem").PerformClick();
            }
            // The added preset is still the selected item when the delete runs, so it is the one
            // removed.
            Assert.DoesNotContain(preset, presets.Items.Cast<ListViewItem>());
        }

        [Fact]
        public void CtrlPageKeysSizeTheBrushAndCtrlDClearsTheMask()
        {
            mApp.NewWorld(mApp.HeightImage("keys", 128));
            StartTerrainTools(2);
            SetBrush(15, 100, 0);
            // Each Ctrl+PageUp or Ctrl+PageDown changes the size by one: 15 goes to 16, then two
            // downs give 14.
            mApp.CtrlKey(Keys.PageUp);
            Assert.Equal(16u, BrushForm.CurBrush.size);
            mApp.CtrlKey(Keys.PageDown);
            mApp.CtrlKey(Keys.PageDown);
            Assert.Equal("14", MainFormFixture.Get<TextBox>(BrushForm, "mBrushSizeTextBox").Text);

            string mask = Path.Combine(mApp.Dir, "mask.png");
            mApp.DragOnRenderPanel(mApp.Ground(30, 90), mApp.Ground(30, 90));
            // The mask is exported and read back through its red channel: 255 where the stroke
            // painted, and 0 again after Ctrl+D clears it.
            Assert.True(mApp.World.ExportMaskLayerMap(mask));
            using (Bitmap image = new Bitmap(mask))
            {
                Assert.Equal(255, image.GetPixel(30, 90).R);
            }
            mApp.CtrlKey(Keys.D);
            Assert.True(mApp.World.ExportMaskLayerMap(mask));
            using (Bitmap image = new Bitmap(mask))
            {
                Assert.Equal(0, image.GetPixel(30, 90).R);
            }
        }
    }
}

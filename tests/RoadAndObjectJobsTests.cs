/*
 * GUI tests that drive the world builder's main form through a shared fixture to draw roads, place
 * intersections, stickers and game objects, and edit them. They check each edit's undo and redo.
 * Every test starts on a new flat 128-sized world and closes it in Dispose, so tests in the
 * "MainForm" collection share the form but not world state. Private fields and handlers of forms
 * are reached by name through MainFormFixture.Get, Set and Call. Clicks, drags and keys are aimed
 * at ground points given as (x, z), and dialogs are answered by handlers registered before the
 * click that opens them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Sims3.CSHost;
using Sims3.Math;
using WorldBuilderCS.WorldHost;
using Xunit;

namespace WorldBuilderCS.Tests
{
    [Collection("MainForm")]
    public class RoadAndObjectJobsTests : IDisposable
    {
        /// <summary>
        /// One fixture instance serves every test of the collection; only the world is replaced per
        /// test.
        /// </summary>
        private MainFormFixture mApp;

        public RoadAndObjectJobsTests(MainFormFixture app)
        {
            mApp = app;
            mApp.NewWorld(mApp.HeightImage("plain", 128));
            // Turned on for each test and turned back off in Dispose, so it does not leak into
            // other fixtures' users.
            mApp.NearestPixel = true;
        }

        public void Dispose()
        {
            mApp.NearestPixel = false;
            mApp.CloseWorld();
        }

        private WorldTerrain Terrain
        {
            get { return mApp.World.GetTerrain(); }
        }

        // The road objects of a kind in the world (a deleted one is hidden).
        private List<T> Roads<T>() where T : RoadObject
        {
            List<T> roads = new List<T>();
            // Takes the order of the terrain wrap's private mRoads list, so tests index the result
            // with roads counted in the order they were made, for example [0] for the first
            // street.
            foreach (RoadObject road in MainFormFixture.Get<List<RoadObject>>(MainFormFixture.Get<WorldTerrainWrap>(Terrain, "mTerrainWrap"), "mRoads"))
            {
                if (road.Visible && road is T)
                {
                    roads.Add((T)road);
                }
            }
            return roads;
        }

        // Roads & Trees > road tool, then a radio button of its form.
        private RoadToolForm StartRoadTool(string radioButton)
        {
            mApp.Click("mRoadToolsButton");
            RoadToolForm form = MainFormFixture.Get<RoadToolForm>(mApp.Form, "mRoadToolForm");
            // The road tool form must be shown before its radio button is set, or the mode would
            // go to a hidden form.
            Assert.True(form.Visible);
            MainFormFixture.Get<RadioButton>(form, radioButton).Checked = true;
            return form;
        }

        [Fact]
        public void DrawsAFootpathOfTwoJoinedSplines()
        {
            RoadToolForm form = StartRoadTool("mPlaceSidewalkModeRadioButton");
            Assert.IsType<NewRoadTool>(mApp.Form.GetCurrentTool());
            mApp.ClickRenderPanel(mApp.Ground(20, 110));
            mApp.ClickRenderPanel(mApp.Ground(40, 110));
            mApp.ClickRenderPanel(mApp.Ground(40, 125));
            // Three points make two splines; the double-click on the last point ends the road.
            mApp.ClickRenderPanel(mApp.Ground(40, 125), 2);

            List<RoadSpline> splines = Roads<RoadSpline>();
            Assert.Equal(2, splines.Count);
            Assert.True(splines[0].IsFootpath && splines[1].IsFootpath);
            // The first spline's end 1 is joined to port 0 of the second.
            Assert.Same(splines[1], splines[0].GetConnectedObject(1));
            Assert.Equal(0u, splines[0].GetConnectedPort(1));

            WorldBuilderCS.Controls.CAWBaseButtonControl undo = MainFormFixture.Get<WorldBuilderCS.Controls.CAWBaseButtonControl>(mApp.Form, "mUndoButton");
            WorldBuilderCS.Controls.CAWBaseButtonControl redo = MainFormFixture.Get<WorldBuilderCS.Controls.CAWBaseButtonControl>(mApp.Form, "mRedoButton");
            Assert.True(undo.Enabled && !redo.Enabled);
            mApp.MainKey(Keys.Control, Keys.Z);
            // One undo removes the whole second spline and its join; redo must bring back the same
            // objects, not copies.
            Assert.Single(Roads<RoadSpline>());
            Assert.Null(splines[0].GetConnectedObject(1));
            Assert.True(redo.Enabled);

            mApp.MainKey(Keys.Control, Keys.Y);
            Assert.Equal(2, Roads<RoadSpline>().Count);
            Assert.Same(splines[1], splines[0].GetConnectedObject(1));
            Assert.False(redo.Enabled);

            // Escape takes the tool down and hides its form.
            mApp.MainKey(Keys.None, Keys.Escape);
            Assert.False(form.Visible);
            Assert.Equal("SelectTool", mApp.Form.GetCurrentTool().GetType().Name);
        }

        [Fact]
        public void WhenTheRoadsFormHidesTheCameraTakesTheWholeRenderPanel()
        {
            System.Drawing.Size whole = mApp.RenderPanel.Size;
            StartRoadTool("mPlaceRoadModeRadioButton");
            // With the road form shown, the panel is narrower than it was alone.
            System.Drawing.Size beside = mApp.RenderPanel.Size;
            Assert.True(beside.Width < whole.Width);
            mApp.MainKey(Keys.None, Keys.Escape);
            // The window system's own reports of the hide come in first.
            System.Threading.Thread.Sleep(200);
            Application.DoEvents();
            // A late ConfigureNotify of the size the panel had beside the form: Mono's X11 driver takes it as the
            // window's size and the panel's bounds follow.
            Type hwnd = typeof(Control).Assembly.GetType("System.Windows.Forms.Hwnd");
            // Gets Mono's internal Hwnd object for the panel's handle through reflection.
            object window = hwnd.GetMethod("ObjectFromHandle").Invoke(null, new object[] { mApp.RenderPanel.Handle });
            // Forces the stale narrow width onto the Hwnd, then makes the panel re-read its
            // bounds. The viewport must still span the full width saved before the road form
            // opened.
            MainFormFixture.Set(window, "width", beside.Width);
            MainFormFixture.Call(mApp.RenderPanel, "UpdateBounds");
            Application.DoEvents();
            GfxDevice.RectInt viewport = GfxDevice.GetViewport();
            Assert.Equal(whole, new System.Drawing.Size(viewport.right, viewport.bottom));
        }


        // A street from (20, 110) to (40, 110) and an intersection clicked beside its free end.
        private RoadIntersection StreetToIntersection(out RoadSpline street)
        {
            StartRoadTool("mPlaceRoadModeRadioButton");
            mApp.ClickRenderPanel(mApp.Ground(20, 110));
            mApp.ClickRenderPanel(mApp.Ground(40, 110));
            // The double-click on the second point ends the street at (40, 110), leaving end 1
            // free.
            mApp.ClickRenderPanel(mApp.Ground(40, 110), 2);
            street = Roads<RoadSpline>()[0];
            StartRoadTool("mPlaceRoadIntersectionRadioButton");
            Assert.IsType<NewIntersectionTool>(mApp.Form.GetCurrentTool());
            // The click lands 4 units beyond the free end, close enough for the new intersection
            // to join it. Index 0 works because the world starts without roads.
            mApp.ClickRenderPanel(mApp.Ground(44, 110));
            return Roads<RoadIntersection>()[0];
        }

        private static Vector2 End(RoadSpline spline, uint port)
        {
            // Port 0 is the first knot and any other port the fourth, so every spline passed here
            // needs at least four knots.
            return spline.GetKnotArray()[port == 0 ? 0 : 3];
        }

        private static void Near(Vector2 expected, Vector2 actual)
        {
            Assert.True((expected - actual).Length() < 0.01f, expected.x + "," + expected.y + " != " + actual.x + "," + actual.y);
        }

        [Fact]
        public void PlacesAnIntersectionJoinedToTheFreeEndOfAStreet()
        {
            RoadSpline street;
            RoadIntersection intersection = StreetToIntersection(out street);
            Assert.Same(intersection, street.GetConnectedObject(1));
            // The street's end must sit on the port it is joined to, within Near's 0.01 tolerance.
            Near(intersection.GetPortPosition(street.GetConnectedPort(1)), End(street, 1));

            mApp.Click("mUndoButton");
            Assert.Empty(Roads<RoadIntersection>());
            Assert.Null(street.GetConnectedObject(1));

            mApp.Click("mRedoButton");
            Assert.Single(Roads<RoadIntersection>());
            Assert.Same(intersection, street.GetConnectedObject(1));
        }

        [Fact]
        public void DraggingAnIntersectionCarriesTheStreetEnd()
        {
            RoadSpline street;
            RoadIntersection intersection = StreetToIntersection(out street);
            Vector2 end = End(street, 1);
            mApp.Click("mMoveButton");
            // The drag moves the intersection from z 110 to z 100. The street's end knot must
            // follow with a change of (0, -10), since the knot's second component tracks the
            // ground's z.
            mApp.DragInSteps(mApp.Ground(44, 110), mApp.Ground(44, 100));
            Vector2 moved = End(street, 1);
            Assert.True((end + new Vector2(0, -10) - moved).Length() < 0.5f);
            Near(intersection.GetPortPosition(street.GetConnectedPort(1)), moved);

            mApp.Click("mUndoButton");
            Near(end, End(street, 1));
            Near(intersection.GetPortPosition(street.GetConnectedPort(1)), end);
            mApp.Click("mRedoButton");
            Near(moved, End(street, 1));
        }

        [Fact]
        public void TurningAnIntersectionKeepsTheStreetOnTheSamePort()
        {
            RoadSpline street;
            RoadIntersection intersection = StreetToIntersection(out street);
            uint port = street.GetConnectedPort(1);
            Vector2 end = End(street, 1);
            mApp.Click("mRotateButton");
            mApp.ClickRenderPanel(mApp.Ground(44, 110));
            mApp.KeyDownOnRenderPanel(Keys.Right);
            // Turning right shifts the join to the next of the four ports. For example, port 3
            // becomes (3 + 1) % 4 = 0, and the port then sits where the street end already was.
            Assert.Equal((port + 1) % 4, street.GetConnectedPort(1));
            Assert.Same(street, intersection.GetConnectedObject((port + 1) % 4));
            Near(intersection.GetPortPosition((port + 1) % 4), end);

            mApp.Click("mUndoButton");
            Assert.Equal(port, street.GetConnectedPort(1));
            Assert.Same(street, intersection.GetConnectedObject(port));
            Assert.Null(intersection.GetConnectedObject((port + 1) % 4));
            Near(intersection.GetPortPosition(port), end);
            mApp.Click("mRedoButton");
            Assert.Equal((port + 1) % 4, street.GetConnectedPort(1));
        }

        [Fact]
        public void DeletingAJoinedStreetFreesItsNeighbourAndUndoJoinsThemAgain()
        {
            RoadSpline street;
            RoadIntersection intersection = StreetToIntersection(out street);
            uint port = street.GetConnectedPort(1);
            mApp.Click("mSelectButton");
            // (30, 110) is the middle of the street from (20, 110) to (40, 110), so the click
            // selects the street rather than the intersection.
            mApp.ClickRenderPanel(mApp.Ground(30, 110));
            mApp.KeyDownOnRenderPanel(Keys.Delete);
            Assert.Empty(Roads<RoadSpline>());
            // The deleted street's join is removed from the intersection's side too; undo must
            // restore it on both sides.
            Assert.Null(intersection.GetConnectedObject(port));

            mApp.MainKey(Keys.Control, Keys.Z);
            Assert.Single(Roads<RoadSpline>());
            Assert.Same(street, intersection.GetConnectedObject(port));
            mApp.MainKey(Keys.Control, Keys.Y);
            Assert.Empty(Roads<RoadSpline>());
        }

        // An atlas entry dropped on the render panel at a point of the ground (key state 4: with Shift).
        private void DropAtlasEntry(object entry, Vector3 world, int keyState = 0)
        {
            System.Drawing.Point screen = mApp.RenderPanel.PointToScreen(mApp.RenderPanelMouse(world).Location);
            // The drag-drop handler is called directly with the screen point of the ground point.
            // A Copy effect afterwards shows the drop was accepted.
            DragEventArgs e = new DragEventArgs(new DataObject(entry), keyState, screen.X, screen.Y, DragDropEffects.Copy, DragDropEffects.None);
            MainFormFixture.Call(mApp.Form, "mRenderPanel_DragDrop", mApp.RenderPanel, e);
            Assert.Equal(DragDropEffects.Copy, e.Effect);
        }

        [Fact]
        public void DroppingARoadAtlasEntryOnAStreetRetexturesTheSectionUnderIt()
        {
            RoadSpline street;
            StreetToIntersection(out street);
            uint[] before = street.GetAllAtlasEntries();
            DropAtlasEntry(new RoadAtlasEntry(7), mApp.Ground(38, 110));
            uint[] after = street.GetAllAtlasEntries();
            // Dropped at x 38, near the joined end, only the street's last section takes entry 7
            // and the first one keeps its entry.
            Assert.Equal(7u, after[after.Length - 1]);
            Assert.Equal(before[0], after[0]);

            mApp.Click("mUndoButton");
            Assert.Equal(before, street.GetAllAtlasEntries());
            mApp.Click("mRedoButton");
            Assert.Equal(after, street.GetAllAtlasEntries());
        }

        [Fact]
        public void GradingFlattensAStreetToTheHeightClicked()
        {
            StartRoadTool("mPlaceRoadModeRadioButton");
            mApp.ClickRenderPanel(mApp.Ground(64, 90));
            mApp.ClickRenderPanel(mApp.Ground(64, 120));
            mApp.ClickRenderPanel(mApp.Ground(64, 120), 2);
            float[] before = { mApp.World.GetTerrainHeight(64, 118), mApp.World.GetTerrainHeight(64, 92) };
            // The ground at z 92 must be more than 1 unit above z 118 before grading, so that
            // flattening makes a visible change.
            Assert.True(before[1] > before[0] + 1.0f);

            mApp.Click("mGradingRoadToolButton");
            Form form = MainFormFixture.Get<Form>(mApp.Form, "mRoadGradingToolForm");
            Assert.True(form.Visible);
            MainFormFixture.Get<RadioButton>(form, "mFlattenRoadRadioButton").Checked = true;
            Vector3 at = mApp.Ground(64, 105);
            mApp.ClickRenderPanel(at);
            float level = mApp.World.GetTerrainHeight(64, 105);
            // The clicked point's height becomes the level, compared to 0 decimal places. Both
            // ends of the street, at z 118 and z 92, then take that exact level.
            Assert.Equal(at.y, level, 0);
            Assert.Equal(level, mApp.World.GetTerrainHeight(64, 118));
            Assert.Equal(level, mApp.World.GetTerrainHeight(64, 92));

            mApp.Click("mUndoButton");
            Assert.Equal(before[1], mApp.World.GetTerrainHeight(64, 92));
            mApp.Click("mRedoButton");
            Assert.Equal(level, mApp.World.GetTerrainHeight(64, 92));
        }
    
        // Double-clicks the first entry of a Metadata list, moves it over the ground and clicks it down.
        private RCSGameObject Place(string list, Vector3 at)
        {
            // Objects need an object manager to go into, so a layer is added on first use.
            if (mApp.World.NumberObjectManagers == 0)
            {
                mApp.AddActiveLayer();
            }
            mApp.DoubleClickMetadata(list);
            Assert.Equal("PlaceNewObjectTool", mApp.Form.GetCurrentTool().GetType().Name);
            // The object exists and is selected as soon as the place tool starts, before the click
            // puts it down. That is why it is read here.
            RCSGameObject placed = mApp.Selected;
            mApp.MoveOverRenderPanel(at);
            mApp.ClickRenderPanel(at);
            // Escape leaves the place tool, so the next Place or tool click starts clean.
            mApp.KeyDownOnRenderPanel(Keys.Escape);
            return placed;
        }

        [Fact]
        public void PlacesAGameObjectAnEffectAndATreeFromTheMetadataBrowser()
        {
            Vector3[] spots = { mApp.Ground(30, 100), mApp.Ground(40, 100), mApp.Ground(50, 100) };
            List<RCSGameObject> placed = new List<RCSGameObject>();
            string[] lists = { "Game Objects", "Effects", "Trees" };
            for (int i = 0; i < 3; i++)
            {
                placed.Add(Place(lists[i], spots[i]));
                Assert.True((placed[i].Position - spots[i]).Length() < 1.0f);
                Assert.NotNull(mApp.NodeOf(placed[i].ObjectId));
            }

            mApp.Click("mUndoButton");
            // Each placement is its own undo step: one undo removes only the tree and leaves the
            // effect.
            Assert.Null(mApp.NodeOf(placed[2].ObjectId));
            Assert.NotNull(mApp.NodeOf(placed[1].ObjectId));
            mApp.Click("mRedoButton");
            Assert.NotNull(mApp.NodeOf(placed[2].ObjectId));
            Assert.True((placed[2].Position - spots[2]).Length() < 1.0f);
        }
    
        private static void Near(Vector3 expected, Vector3 actual, float within)
        {
            Assert.True((expected - actual).Length() < within, expected.x + "," + expected.y + "," + expected.z + " != " + actual.x + "," + actual.y + "," + actual.z);
        }

        private PropertyGrid Properties
        {
            get { return MainFormFixture.Get<PropertyGrid>(mApp.Form, "mPropertyBrowser"); }
        }

        // The Properties grid's row of a property.
        private GridItem Row(string name)
        {
            // Climbs from the selected row to the root so that the search covers the whole grid,
            // not just the selected branch.
            GridItem root = Properties.SelectedGridItem;
            while (root.Parent != null)
            {
                root = root.Parent;
            }
            return Row(root, name);
        }

        /// <summary>
        /// A depth-first search returning the first row whose descriptor has the given name, or
        /// null when no row matches.
        /// </summary>
        private static GridItem Row(GridItem item, string name)
        {
            if (item.PropertyDescriptor != null && item.PropertyDescriptor.Name == name)
            {
                return item;
            }
            foreach (GridItem child in item.GridItems)
            {
                GridItem found = Row(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        [Fact]
        public void SelectsATreeEscapeClearsDeleteDeletes()
        {
            Vector3 spot = mApp.Ground(40, 100);
            RCSGameObject placed = Place("Trees", spot);
            mApp.Click("mSelectButton");
            mApp.ClickRenderPanel(spot);
            Assert.Same(placed, mApp.Selected);
            Assert.Same(placed, Properties.SelectedObject);
            mApp.KeyDownOnRenderPanel(Keys.Escape);
            // Escape clears both the selection and the Properties grid's object.
            Assert.Null(mApp.Selected);
            Assert.Null(Properties.SelectedObject);

            mApp.ClickRenderPanel(spot);
            mApp.KeyDownOnRenderPanel(Keys.Delete);
            Assert.Null(mApp.NodeOf(placed.ObjectId));
            Assert.Null(mApp.Selected);
            mApp.MainKey(Keys.Control, Keys.Z);
            Assert.NotNull(mApp.NodeOf(placed.ObjectId));
            // Undo puts the deleted tree back near its spot, within 1 unit.
            Near(spot, placed.Position, 1.0f);
            mApp.MainKey(Keys.Control, Keys.Y);
            Assert.Null(mApp.NodeOf(placed.ObjectId));
        }

        [Fact]
        public void MovesAnObjectByDraggingIt()
        {
            Vector3 spot = mApp.Ground(40, 100);
            RCSGameObject placed = Place("Game Objects", spot);
            Vector3 start = placed.Position;
            mApp.Click("mMoveButton");
            mApp.ClickRenderPanel(spot);
            // The grab point is 2 units along x and 6 units up from the placed spot.
            Vector3 grab = spot + new Vector3(2, 6, 0);
            // The drag moves the grab point by 10 along x and 5 along z, so the object must end
            // near Ground(50, 105), which is (40 + 10, 100 + 5). The grid's PositionX row must
            // show the new value.
            mApp.DragInSteps(grab, grab + new Vector3(10, 0, 5));
            Near(mApp.Ground(50, 105), placed.Position, 1.0f);
            Assert.Equal(placed.PositionX, Row("PositionX").Value);

            mApp.Click("mUndoButton");
            Near(start, placed.Position, 0.01f);
            mApp.Click("mRedoButton");
            Near(mApp.Ground(50, 105), placed.Position, 1.0f);
        }

        [Fact]
        public void RotatesAnObjectByDraggingAcrossIt()
        {
            Vector3 spot = mApp.Ground(40, 100);
            RCSGameObject placed = Place("Game Objects", spot);
            mApp.Click("mRotateButton");
            mApp.ClickRenderPanel(spot);
            Vector3 grab = spot + new Vector3(2, 6, 0);
            // A 4-unit sideways drag across the object turns it about y without moving it by more
            // than 1 unit.
            mApp.DragInSteps(grab, grab + new Vector3(4, 0, 0));
            float turned = placed.Rotation.y;
            Assert.NotEqual(0.0f, turned);
            Near(placed.Position, spot, 1.0f);

            mApp.Click("mUndoButton");
            // Undo returns the rotation to 0, compared to 4 decimal places.
            Assert.Equal(0.0f, placed.Rotation.y, 4);
            mApp.Click("mRedoButton");
            Assert.Equal(turned, placed.Rotation.y, 4);
        }

        [Fact]
        public void AfterAnIntersectionTheRotateAndMoveToolsTakeAnObjectPickedInWorldLayers()
        {
            Vector3 spot = mApp.Ground(40, 100);
            RCSGameObject placed = Place("Game Objects", spot);
            RoadSpline street;
            StreetToIntersection(out street);
            mApp.Click("mRotateButton");
            // Clicking the intersection first gives the tool a road object. The selection in the
            // world layers tree must then switch the tool to the game object.
            mApp.ClickRenderPanel(mApp.Ground(44, 110));
            mApp.Tree.SelectedNode = mApp.NodeOf(placed.ObjectId);
            Vector3 grab = spot + new Vector3(2, 6, 0);
            mApp.DragInSteps(grab, grab + new Vector3(4, 0, 0));
            Assert.NotEqual(0.0f, placed.Rotation.y);

            // The same for the move tool.
            mApp.Click("mMoveButton");
            mApp.ClickRenderPanel(mApp.Ground(44, 110));
            // Cleared first so that the following assignment selects the object anew.
            mApp.Tree.SelectedNode = null;
            mApp.Tree.SelectedNode = mApp.NodeOf(placed.ObjectId);
            mApp.DragInSteps(grab, grab + new Vector3(10, 0, 5));
            Near(mApp.Ground(50, 105), placed.Position, 1.0f);
        }

        [Fact]
        public void EditsAnObjectsPlacementInThePropertiesGrid()
        {
            Vector3 spot = mApp.Ground(40, 100);
            RCSGameObject placed = Place("Game Objects", spot);
            mApp.Click("mSelectButton");
            mApp.ClickRenderPanel(spot);
            Assert.Same(placed, Properties.SelectedObject);
            // Two edits through the descriptors make two undo steps.
            Row("PositionX").PropertyDescriptor.SetValue(placed, 45.0f);
            Row("RotationY").PropertyDescriptor.SetValue(placed, 90.0f);
            Assert.Equal(45.0f, placed.Position.x);
            Assert.Equal(90.0f, placed.RotationY, 3);

            // The first undo reverts only the later rotation edit; the second returns x to the
            // spot, compared to 0 decimals, and the grid row follows.
            mApp.Click("mUndoButton");
            Assert.Equal(45.0f, placed.Position.x);
            Assert.Equal(0.0f, placed.RotationY, 3);
            mApp.Click("mUndoButton");
            Assert.Equal(spot.x, placed.Position.x, 0);
            Assert.Equal(placed.PositionX, Row("PositionX").Value);
            mApp.Click("mRedoButton");
            mApp.Click("mRedoButton");
            Assert.Equal(45.0f, placed.Position.x);
            Assert.Equal(90.0f, placed.RotationY, 3);
        }

        [Fact]
        public void SnapToGridPutsAPlacedObjectInTheMiddleOfAGridCell()
        {
            mApp.PressButton("mSnapToGridModeButton");
            Form settings = MainFormFixture.Get<Form>(mApp.Form, "mTerrainGridSettingsForm");
            Assert.True(settings.Visible);
            RCSGameObject placed = Place("Game Objects", mApp.Ground(40.2f, 100.3f));
            // With snapping on, (40.2, 100.3) goes to the middle of its cell, (40.5, 100.5).
            Assert.Equal(40.5f, placed.Position.x);
            Assert.Equal(100.5f, placed.Position.z);

            mApp.PressButton("mSnapToGridModeButton");
            Assert.False(settings.Visible);
            placed = Place("Game Objects", mApp.Ground(50.2f, 100.3f));
            // With snapping off, the same kind of offset point is not moved to a cell middle.
            Assert.NotEqual(50.5f, placed.Position.x);
        }

        [Fact]
        public void ClustersAndUnclustersTheTreesOfTheLayers()
        {
            Place("Trees", mApp.Ground(40, 100));
            Layer layer = (Layer)mApp.World.GetObjectManagerAtIndex(0);
            Assert.True(layer.IsUnclusteredTreeAvailable());
            mApp.Click("mClusterTreesButton");
            // Clustering leaves the layer with no unclustered tree; unclustering brings one back.
            Assert.False(layer.IsUnclusteredTreeAvailable());

            // The answer is registered before the click, because the uncluster button opens this
            // dialog and its OK must be pressed for the unclustering to go ahead.
            MainFormFixture.Answer<ClusterTreesDialog>(dialog => MainFormFixture.Get<Button>(dialog, "mOkButton").PerformClick());
            mApp.Click("mUnclusterTreesButton");
            Assert.True(layer.IsUnclusteredTreeAvailable());
        }
    
        // Fills the road textures dialog with a name and one picture for every texture, then OK.
        private void AnswerRoadTextures(string name, string picture)
        {
            // Registered before the add or edit action that opens the dialog. The same picture
            // goes into each of the seven texture paths.
            MainFormFixture.Answer<RoadTexturesForm>(dialog =>
            {
                MainFormFixture.Get<TextBox>(dialog, "mRoadName").Text = name;
                foreach (string box in new string[] { "mStreetBaseFilePath", "mStreetDetailFilePath", "mSidewalkBaseFilePath", "mSidewalkNormalMapFilePath", "mCornerFilePath", "mCornerNormalMapFilePath", "mCrosswalkFilePath" })
                {
                    MainFormFixture.Get<TextBox>(dialog, box).Text = picture;
                }
                MainFormFixture.Get<Button>(dialog, "mOKButton").PerformClick();
            });
        }

        [Fact]
        public void AddsEditsAndDeletesARoadTextureSet()
        {
            RoadToolForm form = StartRoadTool("mPlaceRoadModeRadioButton");
            TreeControl sets = MainFormFixture.Get<TreeControl>(form, "mRoadObjectTexturesTreeControl");
            string picture = mApp.HeightImage("cobbles", 16);
            AnswerRoadTextures("Cobbles", picture);
            MainFormFixture.Get<Button>(form, "mAddRoadTexturesButton").PerformClick();
            // The terrain starts with one texture set, so the new set takes index 1 and the array
            // size becomes 2.
            Assert.Equal(2u, Terrain.GetRoadTextureArraySize());
            Assert.Equal("Cobbles", Terrain.GetRoadName(1));
            Assert.Equal(picture, Terrain.GetRoadTextureFilePath(WorldTerrain.RoadTextureTypes.kStreetTexture, 1));
            Assert.Equal("Cobbles", sets.Nodes[1].Text);

            sets.SelectedNode = sets.Nodes[1];
            AnswerRoadTextures("Setts", picture);
            MainFormFixture.Call(form, "mEditToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.Equal("Setts", Terrain.GetRoadName(1));
            Assert.Equal("Setts", sets.Nodes[1].Text);

            // Makes set 1 the active one, so the street drawn next uses it.
            MainFormFixture.Call(form, "setActiveToolStripMenuItem_Click", null, EventArgs.Empty);
            mApp.ClickRenderPanel(mApp.Ground(20, 110));
            mApp.ClickRenderPanel(mApp.Ground(40, 110));
            mApp.ClickRenderPanel(mApp.Ground(40, 110), 2);
            Assert.Single(Terrain.GetRoadTextureSetRoadSplines(1));

            // A set that roads use stays; once they are gone it goes.
            MainFormFixture.AnswerMessageBox(DialogResult.OK);
            // The message box is answered OK, yet the set stays because a street uses it, and that
            // street is left selected.
            MainFormFixture.Call(form, "mDeleteToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.Equal(2u, Terrain.GetRoadTextureArraySize());
            Assert.True(Terrain.GetRoadTextureSetRoadSplines(1)[0].Selected);
            mApp.Click("mSelectButton");
            // Deletes the selected street, which frees the set so the second delete can remove it.
            mApp.KeyDownOnRenderPanel(Keys.Delete);
            Assert.Empty(Terrain.GetRoadTextureSetRoadSplines(1));
            mApp.Click("mRoadToolsButton");
            sets.SelectedNode = sets.Nodes[1];
            MainFormFixture.Call(form, "mDeleteToolStripMenuItem_Click", null, EventArgs.Empty);
            Assert.Equal(1u, Terrain.GetRoadTextureArraySize());
            Assert.Equal(1, sets.Nodes.Count);
        }
    
        [Fact]
        public void DroppedAtlasEntriesMakeStickersAndIntersectionsAndRetextureWholePieces()
        {
            RoadSpline street;
            RoadIntersection intersection = StreetToIntersection(out street);
            // Dropped on empty ground, a sticker entry makes a sticker holding entry 3.
            DropAtlasEntry(new StickerAtlasEntry(3), mApp.Ground(30, 95));
            Sticker sticker = Assert.Single(Roads<Sticker>());
            Assert.Equal(new uint[] { 3 }, sticker.GetAllAtlasEntries());

            // A road entry dropped on empty ground makes a second intersection, but one dropped on
            // the existing intersection at (44, 110) retextures it.
            DropAtlasEntry(new RoadAtlasEntry(4), mApp.Ground(60, 95));
            Assert.Equal(2, Roads<RoadIntersection>().Count);

            DropAtlasEntry(new RoadAtlasEntry(5), mApp.Ground(44, 110));
            Assert.Equal(new uint[] { 5 }, intersection.GetAllAtlasEntries());

            // With Shift every section of the street takes the entry, and new streets start with it.
            DropAtlasEntry(new RoadAtlasEntry(6), mApp.Ground(30, 110), 4);
            Assert.All(street.GetAllAtlasEntries(), entry => Assert.Equal(6u, entry));
            Assert.Equal(6u, Terrain.DefaultStreetAtlasEntry);

            // Four undos take back the four drops in reverse order: the Shift retexture, the
            // intersection's entry, the new intersection, then the sticker.
            mApp.Click("mUndoButton");
            Assert.DoesNotContain(6u, street.GetAllAtlasEntries());
            mApp.Click("mUndoButton");
            Assert.NotEqual(new uint[] { 5 }, intersection.GetAllAtlasEntries());
            mApp.Click("mUndoButton");
            Assert.Single(Roads<RoadIntersection>());
            mApp.Click("mUndoButton");
            Assert.Empty(Roads<Sticker>());
        }

        [Fact]
        public void ALockedStreetStaysWhereItIsUntilUnlocked()
        {
            StartRoadTool("mPlaceRoadModeRadioButton");
            mApp.ClickRenderPanel(mApp.Ground(20, 110));
            mApp.ClickRenderPanel(mApp.Ground(40, 110));
            mApp.ClickRenderPanel(mApp.Ground(40, 110), 2);
            RoadSpline street = Roads<RoadSpline>()[0];
            Vector2 start = End(street, 0);
            mApp.Click("mMoveButton");
            mApp.ClickRenderPanel(mApp.Ground(30, 110));
            // The lock handler acts on the street picked by the click at its middle; a drag then
            // leaves its start knot in place.
            MainFormFixture.Call(mApp.Form, "OnLockRoadObject", null, EventArgs.Empty);
            mApp.DragInSteps(mApp.Ground(30, 110), mApp.Ground(30, 100));
            Near(start, End(street, 0));

            MainFormFixture.Call(mApp.Form, "OnUnLockRoadObject", null, EventArgs.Empty);
            mApp.DragInSteps(mApp.Ground(30, 110), mApp.Ground(30, 100));
            // After unlocking, the same drag moves the start knot by (0, -10).
            Assert.True((start + new Vector2(0, -10) - End(street, 0)).Length() < 0.5f);
        }

        [Fact]
        public void ARoadDrawnToWithinReachOfAFreeEndJoinsItAndEnds()
        {
            StartRoadTool("mPlaceRoadModeRadioButton");
            mApp.ClickRenderPanel(mApp.Ground(20, 110));
            mApp.ClickRenderPanel(mApp.Ground(40, 110));
            mApp.ClickRenderPanel(mApp.Ground(40, 110), 2);
            RoadSpline first = Roads<RoadSpline>()[0];

            // 6 m off is out of reach: the road goes on.
            mApp.ClickRenderPanel(mApp.Ground(60, 95));
            // The second road ends at (40, 116), 6 units from the first street's free end at (40,
            // 110), so no join forms and the double-click is needed to end it.
            mApp.ClickRenderPanel(mApp.Ground(40, 116));
            Assert.Null(first.GetConnectedObject(1));
            mApp.ClickRenderPanel(mApp.Ground(40, 116), 2);

            // 3 m off joins the end and the road ends there.
            mApp.ClickRenderPanel(mApp.Ground(60, 125));
            // Ending at (43, 110), 3 units off, joins the first street's end and ends the road.
            // The next click at (30, 125) therefore starts no road, and the count stays 3.
            mApp.ClickRenderPanel(mApp.Ground(43, 110));
            // Index 2 is the third spline made: the first street, the 6-unit road, then this one.
            RoadSpline second = Roads<RoadSpline>()[2];
            Assert.Same(second, first.GetConnectedObject(1));
            Near(End(first, 1), End(second, 1));
            mApp.ClickRenderPanel(mApp.Ground(30, 125));
            Assert.Equal(3, Roads<RoadSpline>().Count);
        }

        [Fact]
        public void DraggingAJoinedEndAwayPartsItAndDroppingItOnAFreeEndJoinsIt()
        {
            StartRoadTool("mPlaceSidewalkModeRadioButton");
            mApp.ClickRenderPanel(mApp.Ground(20, 110));
            mApp.ClickRenderPanel(mApp.Ground(40, 110));
            mApp.ClickRenderPanel(mApp.Ground(60, 110));
            mApp.ClickRenderPanel(mApp.Ground(60, 110), 2);
            List<RoadSpline> splines = Roads<RoadSpline>();
            Vector2[] knots = splines[1].GetKnotArray();
            mApp.Click("mMoveButton");
            mApp.ClickRenderPanel(mApp.Ground(50, 110));
            // The click at (50, 110) picks the second spline. The drag starts near its joined
            // start at (42, 110) and moves it by (10, -10), which frees both sides of the join.
            // Knots 0 and 1 move with it and knot 3 stays.
            mApp.DragInSteps(mApp.Ground(42, 110), mApp.Ground(52, 100));
            Assert.Null(splines[0].GetConnectedObject(1));
            Assert.Null(splines[1].GetConnectedObject(0));
            Assert.True((knots[0] + new Vector2(10, -10) - splines[1].GetKnotArray()[0]).Length() < 0.5f);
            Assert.True((knots[1] + new Vector2(10, -10) - splines[1].GetKnotArray()[1]).Length() < 0.5f);
            Assert.Equal(knots[3], splines[1].GetKnotArray()[3]);

            mApp.Click("mUndoButton");
            Assert.Same(splines[1], splines[0].GetConnectedObject(1));
            Assert.Equal(knots, splines[1].GetKnotArray());

            // Dropped within reach of the first street's free end, it joins that end.
            mApp.DragInSteps(mApp.Ground(42, 110), mApp.Ground(22, 111));
            Assert.Same(splines[1], splines[0].GetConnectedObject(0));
            Near(End(splines[0], 0), End(splines[1], 0));
        }

        [Fact]
        public void TurningAnIntersectionLeftHandsTheJoinToTheFormerPort()
        {
            RoadSpline street;
            RoadIntersection intersection = StreetToIntersection(out street);
            uint port = street.GetConnectedPort(1);
            Vector2 end = End(street, 1);
            mApp.Click("mRotateButton");

            // The render panel takes the keyboard, the arrows too, so that they reach the tool.
            Assert.True(mApp.RenderPanel.CanSelect);
            Assert.True((bool)MainFormFixture.Call(mApp.RenderPanel, "IsInputKey", Keys.Left));
            mApp.KeyDownOnRenderPanel(Keys.Left);
            // Turning left shifts the join back one port. For example, port 0 becomes (0 + 3) % 4
            // = 3.
            Assert.Equal((port + 3) % 4, street.GetConnectedPort(1));
            Near(intersection.GetPortPosition((port + 3) % 4), end);
        }

        [Fact]
        public void PlacingABridgeLaysARoadOverIt()
        {
            mApp.AddActiveLayer();
            Vector3 spot = mApp.Ground(40, 100);
            // Picks the named bridge in the Game Objects list rather than the list's first entry.
            mApp.DoubleClickMetadata("Game Objects", "Stone Road Bridge");
            RCSGameObject bridge = mApp.Selected;
            mApp.MoveOverRenderPanel(spot);
            mApp.ClickRenderPanel(spot);
            mApp.KeyDownOnRenderPanel(Keys.Escape);
            // Placing the bridge makes a road spline tied to the bridge's object id, with its two
            // ends more than 10 units apart.
            RoadSpline road = Terrain.GetRoadBridgeSpline(bridge.ObjectId);
            Assert.True(road.IsRoadBridge && road.Visible);
            Assert.True((End(road, 0) - End(road, 1)).Length() > 10.0f);

            mApp.Click("mUndoButton");
            Assert.Null(mApp.NodeOf(bridge.ObjectId));
            // Undo removes the bridge and hides its road, so Roads would no longer list it.
            Assert.False(road.Visible);
        }

        [Fact]
        public void OnATurnedGridPlacedObjectsTurnWithItAndSnapToItsCells()
        {
            mApp.PressButton("mSnapToGridModeButton");
            Form settings = MainFormFixture.Get<Form>(mApp.Form, "mTerrainGridSettingsForm");
            // Turns the grid by 30 degrees before anything is placed.
            MainFormFixture.Get<NumericUpDown>(settings, "mRotationUpDown").Value = 30;
            RCSGameObject first = Place("Game Objects", mApp.Ground(40.1f, 100.1f));
            // The second object is aimed 0.15 off the first along both x and z. It must snap to
            // the same cell middle as the first, within 0.001, and both must take the grid's
            // 30-degree turn.
            RCSGameObject second = Place("Game Objects", mApp.Ground(first.Position.x + 0.15f, first.Position.z + 0.15f));
            Assert.Equal(30.0f, first.RotationY, 3);
            Near(first.Position, second.Position, 0.001f);
            mApp.PressButton("mSnapToGridModeButton");
        }
    }
}

/*
 * Drives the main form through the shared MainFormFixture: each test builds a world, acts through
 * tree menus, label edits, drags, keys or dialogs, then checks that the tree nodes and the world's
 * object managers agree. Many tests also replay the action through undo and redo, or through a
 * save and reopen, to show the change survives. A layer node's child 0 holds its lots and nested
 * layers and child 1 holds its game objects; the References and Objects helpers depend on that
 * order. Dialogs and message boxes are answered by queueing the answer before the action that
 * raises them.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Menus;
using Sims3.CSHost;
using WorldBuilderCS.Forms;
using WorldBuilderCS.WorldHost;
using Xunit;

namespace WorldBuilderCS.Tests
{
    // The World Layers panel (its right-click menus, label edits, keys, drag and drop, filter), the render
    // panel's Space menu and the docking windows' right-click menu.
    [Collection("MainForm")]
    public class LayerJobsTests : System.IDisposable
    {
        /// <summary>
        /// One fixture instance is shared by every test in the "MainForm" collection, while xUnit
        /// builds a new test class per test, so anything left on the fixture carries into the next
        /// test.
        /// </summary>
        private MainFormFixture mApp;

        public LayerJobsTests(MainFormFixture app)
        {
            mApp = app;
        }

        public void Dispose()
        {
            // Runs after each test and closes its world, so layers, lots and the active layer do
            // not leak into the next test that reuses the fixture.
            mApp.CloseWorld();
        }

        /// <summary>
        /// Lots and objects are refused while no layer is active (see
        /// ObjectsAndLotsWaitForALayerMadeActive), so tests that add them start here.
        /// </summary>
        private Node NewWorldWithActiveLayer()
        {
            mApp.NewFlatWorld();
            return mApp.AddActiveLayer();
        }

        private static Node References(Node objMgrNode)
        {
            // Child 0 of a layer node is where lots and nested layers appear, as the asserts after
            // Add Lot and Add Layer show.
            return objMgrNode.Nodes[0];
        }

        private static Node Objects(Node objMgrNode)
        {
            // Child 1 of a layer node is where game objects such as effects appear.
            return objMgrNode.Nodes[1];
        }

        private static ulong Id(Node objMgrNode)
        {
            // The cast throws if the node's Tag is not an ObjectManager, so this is only used on
            // layer and lot nodes.
            return ((ObjectManager)objMgrNode.Tag).Id;
        }

        // Add Lot on the layer, then a 16 x 12 lot placed from (x, z).
        private Node AddLot(Node layer, float x, float z)
        {
            mApp.ContextMenu(layer, "Add Lot");
            // The three corners trace one 16-long side along x and then a 12-long side along z;
            // from (40, 40) they are (40, 40), (56, 40) and (56, 52), and the info dialog is
            // accepted with OK.
            mApp.DrawLot(mApp.Ground(x, z), mApp.Ground(x + 16, z), mApp.Ground(x + 16, z + 12),
                dialog => MainFormFixture.Get<Button>(dialog, "mOkButton").PerformClick());
            // Takes the last reference node, which relies on the new lot being appended after any
            // existing lots and layers.
            return References(layer).Nodes[References(layer).Nodes.Count - 1];
        }

        private Node NodeOf(RCSGameObject gameObject)
        {
            // The lookup goes by object id, so it returns null once the object is deleted and
            // finds the rebuilt node after an undo.
            return mApp.NodeOf(gameObject.ObjectId);
        }

        [Fact]
        public void AddLayerPutsANewLayerInTheWorldAndTheTree()
        {
            mApp.NewFlatWorld();
            // The count is taken before adding, so the check is a difference of exactly one
            // whatever the new world starts with.
            uint layers = mApp.World.NumberObjectManagers;

            Node node = mApp.AddLayer();

            Assert.IsType<Layer>(node.Tag);
            Assert.Equal(layers + 1, mApp.World.NumberObjectManagers);
            Assert.Same(mApp.WorldNode, node.Parent);
            Assert.StartsWith("Layer_", node.Text);
            Assert.NotNull(node.Image);
            Assert.NotNull(mApp.World.GetObjectManagerGivenId(Id(node)));
        }

        [Fact]
        public void AddLayerOnALayerPutsItInsideThatLayerAndTheFileKeepsIt()
        {
            mApp.NewFlatWorld();
            Node parent = mApp.AddLayer();

            // The new nested layer becomes the tree's selected node, which is how the next line
            // finds it.
            mApp.ContextMenu(parent, "Add Layer");

            Node child = mApp.Tree.SelectedNode;
            Assert.Same(References(parent), child.Parent);
            Assert.Equal(Id(parent), ((Layer)child.Tag).GetParent().Id);
            // Ids are taken before reopening because the reopened world builds new nodes; the
            // check afterwards looks them up again by id.
            ulong parentId = Id(parent), childId = Id(child);
            mApp.ReopenWorld(Path.Combine(mApp.Dir, "Nested.world"));
            Assert.Same(References(mApp.NodeOf(parentId)), mApp.NodeOf(childId).Parent);
        }

        [Fact]
        public void MakeActiveSetsTheWorldsActiveLayer()
        {
            mApp.NewFlatWorld();
            Node first = mApp.AddLayer();
            Node second = mApp.AddLayer();

            mApp.ContextMenu(second, "Make Active");

            // Making a layer active must show in three places: the world's active manager, the
            // "ActiveLayer" world setting as the id's decimal text, and a bold node font.
            Assert.Equal(Id(second), mApp.World.GetActiveObjectManager().Id);
            Assert.Equal(Id(second).ToString(), mApp.Form.WorldSettings["ActiveLayer"]);
            Assert.True(second.NodeFont.Bold);
            // A node that was never styled can have a null NodeFont, which counts as not bold
            // here.
            Assert.False(first.NodeFont != null && first.NodeFont.Bold);
        }

        [Fact]
        public void AddLotPlacesTheLotOnThatLayer()
        {
            Node active = NewWorldWithActiveLayer();
            Node other = mApp.AddLayer();
            System.Collections.Generic.List<ulong> edited = new System.Collections.Generic.List<ulong>();
            // The event is static on ObjectManager, so the handler is removed again before any
            // assert can throw and leave it attached for later tests.
            ObjectMgrEditedHandler onEdited = (sender, e) => edited.Add(((ObjectManager)sender).Id);
            ObjectManager.ObjMgrEditedEvent += onEdited;

            Node lotNode = AddLot(other, 40, 40);

            ObjectManager.ObjMgrEditedEvent -= onEdited;
            // the layer the lot goes on is edited, and the public event tells its listeners
            Assert.Contains(Id(other), edited);
            Lot lot = Assert.IsType<Lot>(lotNode.Tag);
            // The lot goes to the layer whose menu was used, even though another layer is active.
            Assert.Equal(0, References(active).Nodes.Count);
            Assert.Equal(Id(other), lot.GetParent().Id);
            mApp.Form.CallUndo();
            Assert.Equal(0, References(other).Nodes.Count);
            Assert.Null(mApp.World.GetObjectManagerGivenId(lot.Id));
            mApp.Form.CallRedo();
            // After redo the check only counts one lot across both layers, without saying which
            // layer it returns to.
            Assert.Equal(1, References(active).Nodes.Count + References(other).Nodes.Count);
        }

        [Fact]
        public void DeleteAllObjectsEmptiesTheLayer()
        {
            Node layer = NewWorldWithActiveLayer();
            mApp.AddEffect("fxA");
            mApp.AddEffect("fxB");
            Assert.Equal(2, Objects(layer).Nodes.Count);

            // The confirmation box appears during the menu command, so its Yes answer is queued
            // first; the null callback means its text is not recorded.
            MainFormFixture.AnswerMessageBox(DialogResult.Yes, null);
            mApp.ContextMenu(layer, "Delete All Objects");

            Assert.Equal(0, Objects(layer).Nodes.Count);
            // Both the tree and the layer's own ObjectCount are checked, since either could change
            // without the other.
            Assert.Equal(0u, ((Layer)layer.Tag).ObjectCount);
            mApp.Form.CallUndo();
            Assert.Equal(2, Objects(layer).Nodes.Count);
            Assert.Equal(2u, ((Layer)layer.Tag).ObjectCount);
            mApp.Form.CallRedo();
            Assert.Equal(0u, ((Layer)layer.Tag).ObjectCount);
        }

        [Fact]
        public void DeleteAllObjectManagersTakesTheLayersLotsAndLayers()
        {
            Node layer = NewWorldWithActiveLayer();
            Lot lot = (Lot)AddLot(layer, 40, 40).Tag;
            mApp.ContextMenu(layer, "Add Layer");
            Node child = mApp.Tree.SelectedNode;
            // Two references: the lot added above and the nested layer.
            Assert.Equal(2, References(layer).Nodes.Count);

            MainFormFixture.AnswerMessageBox(DialogResult.Yes, null);
            mApp.ContextMenu(layer, "Delete All Layers");

            Assert.Equal(0, References(layer).Nodes.Count);
            Assert.Equal(0u, ((Layer)layer.Tag).ReferencesCount);
            // The removed lot and nested layer are gone from the world itself, not just hidden
            // from the tree.
            Assert.Null(mApp.World.GetObjectManagerGivenId(lot.Id));
            Assert.Null(mApp.World.GetObjectManagerGivenId(Id(child)));
        }

        [Fact]
        public void DeleteTakesTheLayerOutOfTheWorld()
        {
            mApp.NewFlatWorld();
            Node layer = mApp.AddLayer();
            ulong id = Id(layer);

            string asked = null;
            // The callback records the question shown, so the exact confirmation text can be
            // asserted.
            MainFormFixture.AnswerMessageBox(DialogResult.Yes, text => asked = text);
            mApp.ContextMenu(layer, "Delete");

            Assert.Equal("Do you want to delete the layer?", asked);
            Assert.Null(mApp.NodeOf(id));
            Assert.Null(mApp.World.GetObjectManagerGivenId(id));
            // The flat world held no other object managers, so deleting the one layer leaves zero.
            Assert.Equal(0u, mApp.World.NumberObjectManagers);
        }

        [Fact]
        public void LabelEditRenamesTheLayer()
        {
            mApp.NewFlatWorld();
            Node layer = mApp.AddLayer();

            mApp.EditLabel(layer, "Hills");

            Assert.Equal("Hills", layer.Text);
            Assert.Equal("Hills", ((Layer)layer.Tag).GetName());
        }

        [Fact]
        public void FindInRenderPanelTurnsTheCameraToTheLot()
        {
            Node layer = NewWorldWithActiveLayer();
            Node lotNode = AddLot(layer, 20, 20);
            Lot lot = (Lot)lotNode.Tag;

            mApp.ContextMenu(lotNode, "Find in Render Panel");

            Sims3.Math.Vector3 center = new Sims3.Math.Vector3();
            lot.GetCenterPos(ref center);
            // Only x and z are compared, to two decimal places, against the lot's centre; the
            // camera's height is not checked.
            Assert.Equal(center.x, Camera.Main.Target.x, 2);
            Assert.Equal(center.z, Camera.Main.Target.z, 2);
        }

        [Fact]
        public void DeleteLotTakesTheLotOutOfTheWorldUndoably()
        {
            Node layer = NewWorldWithActiveLayer();
            Node lotNode = AddLot(layer, 40, 40);
            ulong id = Id(lotNode);

            MainFormFixture.AnswerMessageBox(DialogResult.Yes, null);
            mApp.ContextMenu(lotNode, "Delete");

            Assert.Equal(0, References(layer).Nodes.Count);
            Assert.Null(mApp.World.GetObjectManagerGivenId(id));
            mApp.Form.CallUndo();
            Assert.Equal(1, References(layer).Nodes.Count);
            // The restored lot is read again from the tree because undo rebuilds it; its SizeX of
            // 16 shows it came back with the size AddLot gave it.
            Lot lot = (Lot)References(layer).Nodes[0].Tag;
            Assert.Equal(16u, lot.SizeX);
            mApp.Form.CallRedo();
            Assert.Equal(0, References(layer).Nodes.Count);
            // The redo check uses the restored lot's id, which is the one the world must drop
            // again.
            Assert.Null(mApp.World.GetObjectManagerGivenId(lot.Id));
        }

        [Fact]
        public void FindInRenderPanelTurnsTheCameraToTheObject()
        {
            NewWorldWithActiveLayer();
            RCSGameObject fx = mApp.AddEffect("fxA");

            mApp.ContextMenu(NodeOf(fx), "Find in Render Panel");

            Sims3.Math.BoundingBox box;
            Assert.True(fx.GetBoundingBox(out box));
            // The camera target is taken relative to the object's position and must fall inside
            // the object's bounding box on every axis.
            Sims3.Math.Vector3 target = Camera.Main.Target - fx.Position;
            Assert.InRange(target.x, box.min.x, box.max.x);
            Assert.InRange(target.y, box.min.y, box.max.y);
            Assert.InRange(target.z, box.min.z, box.max.z);
        }

        [Fact]
        public void DeleteObjectTakesItOutOfTheLayerUndoably()
        {
            Node layer = NewWorldWithActiveLayer();
            RCSGameObject fx = mApp.AddEffect("fxA");

            MainFormFixture.AnswerMessageBox(DialogResult.Yes, null);
            mApp.ContextMenu(NodeOf(fx), "Delete");

            Assert.Null(NodeOf(fx));
            Assert.Equal(0u, ((Layer)layer.Tag).ObjectCount);
            mApp.Form.CallUndo();
            Assert.Same(Objects(layer), NodeOf(fx).Parent);
            Assert.Equal(1u, ((Layer)layer.Tag).ObjectCount);
            mApp.Form.CallRedo();
            Assert.Null(NodeOf(fx));
        }

        [Fact]
        public void AnObjectDeletedWithTheSelectToolComesBackUnderItsNameOnUndo()
        {
            NewWorldWithActiveLayer();
            RCSGameObject fx = mApp.AddEffect("fxA");
            // The label is saved before the delete so undo can be held to bring back the same
            // name, not a fresh default one.
            string name = NodeOf(fx).Text;

            mApp.Click("mSelectButton");
            // The object is picked with the select tool in the render panel, and the Delete key
            // there removes it, instead of using the tree menu.
            mApp.ClickRenderPanel(fx.Position);
            mApp.KeyDownOnRenderPanel(Keys.Delete);
            Assert.Null(NodeOf(fx));
            mApp.Form.CallUndo();

            Assert.Equal(name, NodeOf(fx).Text);
        }

        [Fact]
        public void MoveObjectToAnotherLayerMovesItToTheChosenLayer()
        {
            Node layer = NewWorldWithActiveLayer();
            Node other = mApp.AddLayer();
            mApp.EditLabel(other, "Hills");
            RCSGameObject fx = mApp.AddEffect("fxA");

            MainFormFixture.Answer<LayerSelectionDialog>(dialog =>
            {
                // The dialog's combo box lists layers by name, so the rename to "Hills" above is
                // what makes this item findable.
                MainFormFixture.Get<ComboBox>(dialog, "comboBox1").SelectedItem = "Hills";
                MainFormFixture.Get<Button>(dialog, "button1").PerformClick();
            });
            mApp.ContextMenu(NodeOf(fx), "Move Object to Another Layer");

            Assert.Same(Objects(other), NodeOf(fx).Parent);
            Assert.Equal(0u, ((Layer)layer.Tag).ObjectCount);
            // Index 0 holds because the target layer had no objects before the move.
            Assert.Equal(fx.ObjectId, ((Layer)other.Tag).GetObjectAtIndex(0).ObjectId);
        }

        [Fact]
        public void MoveObjectToAnotherLayerReachesALayerInsideALayer()
        {
            Node layer = NewWorldWithActiveLayer();
            mApp.ContextMenu(layer, "Add Layer");
            Node child = mApp.Tree.SelectedNode;
            RCSGameObject fx = mApp.AddEffect("fxA");

            MainFormFixture.Answer<LayerSelectionDialog>(dialog =>
            {
                // The nested layer is chosen by its tree text, which shows the dialog lists layers
                // inside layers too.
                MainFormFixture.Get<ComboBox>(dialog, "comboBox1").SelectedItem = child.Text;
                MainFormFixture.Get<Button>(dialog, "button1").PerformClick();
            });
            mApp.ContextMenu(NodeOf(fx), "Move Object to Another Layer");

            Assert.Same(Objects(child), NodeOf(fx).Parent);
            Assert.Equal(fx.ObjectId, ((Layer)child.Tag).GetObjectAtIndex(0).ObjectId);
        }

        [Fact]
        public void ExpandAllAndCollapseAllFromTheEmptySpace()
        {
            Node layer = NewWorldWithActiveLayer();
            mApp.AddEffect("fxA");

            // ContextMenuSpace opens the menu over the tree's empty area, not over a node.
            mApp.ContextMenuSpace("Expand All");
            Assert.True(Objects(layer).IsExpanded && mApp.WorldNode.IsExpanded);
            mApp.ContextMenuSpace("Collapse All");
            Assert.False(Objects(layer).IsExpanded || mApp.WorldNode.IsExpanded);
        }

        [Fact]
        public void EscapeClearsTheSelection()
        {
            NewWorldWithActiveLayer();
            RCSGameObject fx = mApp.AddEffect("fxA");
            mApp.Tree.SelectedNode = NodeOf(fx);
            // Selecting the node in the tree sets the form's private mSelectedObject, which is
            // read by field name.
            Assert.Same(fx, MainFormFixture.Get<RCSGameObject>(mApp.Form, "mSelectedObject"));

            mApp.Key(Keys.Escape);

            Assert.Null(MainFormFixture.Get<RCSGameObject>(mApp.Form, "mSelectedObject"));
        }

        [Fact]
        public void DraggingALotObjectOrLayerOntoALayerMovesItThere()
        {
            Node layer = NewWorldWithActiveLayer();
            Node other = mApp.AddLayer();
            Node lotNode = AddLot(layer, 40, 40);
            RCSGameObject fx = mApp.AddEffect("fxA");
            Node third = mApp.AddLayer();

            // A lot and an object are dropped on the layer node itself, while the layer is dropped
            // on the other layer's References node; each drop reports Move.
            Assert.Equal(DragDropEffects.Move, mApp.Drag(lotNode, other));
            Assert.Equal(DragDropEffects.Move, mApp.Drag(NodeOf(fx), other));
            Assert.Equal(DragDropEffects.Move, mApp.Drag(third, References(other)));

            // The lot's place in the tree is checked through a fresh lookup by id, and its world
            // parent through its Lot object.
            Assert.Same(References(other), mApp.NodeOf(Id(lotNode)).Parent);
            Assert.Equal(Id(other), ((Lot)lotNode.Tag).GetParent().Id);
            Assert.Same(Objects(other), NodeOf(fx).Parent);
            Assert.Equal(1u, ((Layer)other.Tag).ObjectCount);
            Assert.Same(References(other), mApp.NodeOf(Id(third)).Parent);
            Assert.Equal(Id(other), ((Layer)third.Tag).GetParent().Id);
        }

        [Fact]
        public void TheFilterShowsTheMatchingNodesOnly()
        {
            mApp.NewFlatWorld();
            Node hills = mApp.AddLayer();
            mApp.EditLabel(hills, "Hills");
            mApp.AddLayer();
            // The filter text box sits inside the searchable tree control, so it is reached in two
            // lookups by name.
            TextBox filter = MainFormFixture.Get<TextBox>(MainFormFixture.Get<Control>(mApp.Layers, "mSearchableTreeControl"), "mFilterBox");

            // "hill" matches "Hills" although the case differs, and the unnamed layer is hidden.
            filter.Text = "hill";
            Assert.Equal(new[] { "Hills" }, Texts(mApp.WorldNode));
            filter.Text = string.Empty;
            // Clearing the filter brings back every child of the world node, three here including
            // the two added layers.
            Assert.Equal(3, mApp.WorldNode.Nodes.Count);
        }

        private static string[] Texts(Node node)
        {
            // Collects the labels of the node's direct children in tree order, so a whole filtered
            // list can be compared at once.
            string[] texts = new string[node.Nodes.Count];
            for (int i = 0; i < texts.Length; i++)
            {
                texts[i] = node.Nodes[i].Text;
            }
            return texts;
        }

        [Fact]
        public void AddDescriptionSetsTheWorldsNameDescriptionAndThumbnail()
        {
            mApp.NewFlatWorld();
            // A 256 x 256 24-bit image is one the thumbnail rule accepts (see
            // TheThumbnailRuleOfAddDescriptionIsTheOneTheWorldFileIsCheckedBy).
            string thumbnail = Image(256, PixelFormat.Format24bppRgb);

            MainFormFixture.Answer<WorldDescriptionForm>(form =>
            {
                MainFormFixture.Get<TextBox>(form, "mNameKeyTextBox").Text = "Hillside_Name";
                MainFormFixture.Get<TextBox>(form, "mDescriptionKeyTextBox").Text = "Hillside_Description";
                MainFormFixture.Get<TextBox>(form, "mImageTextBox").Text = thumbnail;
                MainFormFixture.Get<Button>(form, "mOkButton").PerformClick();
            });
            mApp.ContextMenu(mApp.WorldNode, "Add Description");

            Assert.Equal("Hillside_Name", mApp.World.GetLocalizedNameKey());
            Assert.Equal("Hillside_Description", mApp.World.GetLocalizedDetailsKey());
            Assert.Equal(thumbnail, mApp.World.GetThumbnailFilePath());
            // Saving and reading the file through World's static methods shows the keys and
            // thumbnail are written into the file, not only kept in memory.
            string file = Path.Combine(mApp.Dir, "Described.world");
            mApp.SaveWorldAs(file);
            Assert.Equal("Hillside_Name", World.GetLocalizedNameKey(file));
            Assert.True(World.IsThumbnailValid(file));
        }

        private string Image(int size, PixelFormat format)
        {
            // Writes a blank square PNG into the fixture's folder; the name carries size and
            // format so each case gets its own file, e.g. 256 and Format24bppRgb give
            // "thumb256Format24bppRgb.png".
            string path = Path.Combine(mApp.Dir, "thumb" + size + format + ".png");
            using (Bitmap bitmap = new Bitmap(size, size, format))
            {
                bitmap.Save(path, ImageFormat.Png);
            }
            return path;
        }

        [Fact]
        public void SpaceOverTheRenderPanelFindsTheSelectionInTheLayersPanel()
        {
            NewWorldWithActiveLayer();
            RCSGameObject fx = mApp.AddEffect("fxA");
            Control panel = mApp.RenderPanel;
            // The panel's protected mouse handlers are called directly to select the object at its
            // screen point.
            MouseEventArgs click = mApp.RenderPanelMouse(fx.Position);
            MainFormFixture.Call(panel, "OnMouseDown", click);
            MainFormFixture.Call(panel, "OnMouseUp", click);
            Assert.Equal(fx.ObjectId, MainFormFixture.Get<RCSGameObject>(mApp.Form, "mSelectedObject").ObjectId);
            // The tree selection is cleared so the final assert shows that Space, not the earlier
            // click, selected the node.
            mApp.Tree.DeselectAll();
            // The real cursor is moved over the clicked point, so the key arrives with the mouse
            // over the object.
            Cursor.Position = panel.PointToScreen(new Point(click.X, click.Y));

            // The popup answer is queued before the key press that opens the menu.
            MainFormFixture.AnswerPopupMenu(panel, "Find in World Layers");
            MainFormFixture.Call(panel, "OnKeyDown", new KeyEventArgs(Keys.Space));

            Assert.Same(NodeOf(fx), mApp.Tree.SelectedNode);
        }

        [Fact]
        public void SpaceOverTheRenderPanelLocksAndUnlocksTheSelectedRoads()
        {
            mApp.NewFlatWorld();
            RoadIntersection road = mApp.World.GetTerrain().CreateRoadIntersection(new Sims3.Math.Vector2(60, 60), 0.0f, false, false);
            mApp.Form.SelectRoadObject(road);
            Control panel = mApp.RenderPanel;
            Cursor.Position = panel.PointToScreen(new Point(panel.Width / 2, panel.Height / 2));

            MainFormFixture.AnswerPopupMenu(panel, "Lock Road Object");
            MainFormFixture.Call(panel, "OnKeyDown", new KeyEventArgs(Keys.Space));
            // While locked, setting the rotation has no effect and it stays at 0; after unlocking
            // the same setter takes 1.0.
            road.Rotation = 1.0f;
            Assert.Equal(0.0f, road.Rotation);

            MainFormFixture.AnswerPopupMenu(panel, "Unlock Road Object");
            MainFormFixture.Call(panel, "OnKeyDown", new KeyEventArgs(Keys.Space));
            road.Rotation = 1.0f;
            Assert.Equal(1.0f, road.Rotation);
        }

        [Fact]
        public void TheDockedWindowsRightClickMenuIsSuppressed()
        {
            bool cancelled = false;
            DockingManager dockMgr = MainFormFixture.Get<DockingManager>(mApp.Form, "mDockMgr");
            // The handler records whether Cancel was already set when it ran, then sets it itself
            // so no menu stays open; being added last, it runs after the form's own handler.
            DockingManager.ContextMenuHandler seen = delegate(PopupMenu pm, CancelEventArgs e)
            {
                cancelled = e.Cancel;
                e.Cancel = true;
            };
            dockMgr.ContextMenu += seen;
            Control caption = MainFormFixture.Get<Control>(mApp.Layers.Parent, "mCaption");

            // A right-button mouse up on the caption of the window holding the Layers panel is
            // what would raise the docking menu.
            MainFormFixture.Call(caption, "OnMouseUp", new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0));

            dockMgr.ContextMenu -= seen;
            // Cancel was already true when the test handler saw it, so the form itself suppressed
            // the menu.
            Assert.True(cancelled);
        }
        [Fact]
        public void OpenMakesTheLayerNamedInTheSettingsFileActive()
        {
            mApp.NewFlatWorld();
            Node first = mApp.AddLayer();
            ulong second = Id(mApp.AddLayer());
            mApp.ContextMenu(first, "Make Active");
            string file = Path.Combine(mApp.Dir, "Active.world");
            mApp.SaveWorldAs(file);
            mApp.CloseWorld();

            // The settings live in a ".wbsettings" file next to the world file and hold the active
            // layer's id in quotes.
            string settings = Path.ChangeExtension(file, ".wbsettings");
            string text = File.ReadAllText(settings);
            Assert.Contains("\"" + Id(first) + "\"", text);
            // Swapping the quoted id for the second layer's shows that opening reads the active
            // layer from this file.
            File.WriteAllText(settings, text.Replace("\"" + Id(first) + "\"", "\"" + second + "\""));
            // The open dialog is answered with the saved file's path before the Open menu item is
            // clicked.
            MainFormFixture.Answer<OpenFileDialog>(file);
            mApp.Click("mOpenWorldMenuItem");

            Assert.Equal(second, mApp.World.GetActiveObjectManager().Id);
            Assert.True(mApp.NodeOf(second).NodeFont.Bold);
        }

        [Fact]
        public void TheActiveLayerOfOneWorldIsNotTakenIntoTheNext()
        {
            NewWorldWithActiveLayer();
            // A second world is created on top of one whose layer was active; that earlier choice
            // must not mark a layer of the new world.
            mApp.NewFlatWorld();
            ulong id = Id(mApp.AddLayer());

            mApp.ReopenWorld(Path.Combine(mApp.Dir, "Following.world"));

            Assert.NotEqual(id, mApp.World.GetActiveObjectManager().Id);
            Assert.False(mApp.NodeOf(id).NodeFont != null && mApp.NodeOf(id).NodeFont.Bold);
        }

        [Fact]
        public void DeletingTheActiveLayerAsksFirstAndLeavesNoLayerActive()
        {
            Node layer = NewWorldWithActiveLayer();
            ulong id = Id(layer);

            // Answering No leaves the layer in place; only the second attempt, answered Yes,
            // deletes it.
            MainFormFixture.AnswerMessageBox(DialogResult.No, null);
            mApp.ContextMenu(layer, "Delete");
            Assert.NotNull(mApp.World.GetObjectManagerGivenId(id));
            MainFormFixture.AnswerMessageBox(DialogResult.Yes, null);
            mApp.ContextMenu(layer, "Delete");

            Assert.NotEqual(id, mApp.World.GetActiveObjectManager().Id);
            mApp.ReopenWorld(Path.Combine(mApp.Dir, "Deleted.world"));
            // Zero managers after reopening shows the delete reached the saved file, and the
            // reopened world still has no such active layer.
            Assert.Equal(0u, mApp.World.NumberObjectManagers);
            Assert.NotEqual(id, mApp.World.GetActiveObjectManager().Id);
        }

        [Fact]
        public void ALayerNameWithAMarkOrNoTextIsRefusedAndTheFileKeepsTheName()
        {
            mApp.NewFlatWorld();
            Node layer = mApp.AddLayer();
            ulong id = Id(layer);
            mApp.EditLabel(layer, "Hills");

            // Each name holds one of '.', '@', ',' or '!', or is empty; every one is refused and
            // the earlier name "Hills" stays on both the node and the layer.
            foreach (string name in new[] { "Hill.s", "Hill@s", "Hill,s", "Hill!s", "" })
            {
                mApp.EditLabel(layer, name);
                Assert.Equal("Hills", layer.Text);
                Assert.Equal("Hills", ((Layer)layer.Tag).GetName());
            }
            mApp.ReopenWorld(Path.Combine(mApp.Dir, "Named.world"));
            Assert.Equal("Hills", mApp.NodeOf(id).Text);
        }

        [Fact]
        public void DraggingWhereTheTreeForbidsMovesNothing()
        {
            Node layer = NewWorldWithActiveLayer();
            Node lotNode = AddLot(layer, 40, 40);
            RCSGameObject fx = mApp.AddEffect("fxA");
            mApp.ContextMenu(layer, "Add Layer");
            Node child = mApp.Tree.SelectedNode;
            // The global layer's node is found by its tree key.
            Node global = mApp.Tree.GetNodeFromKey("GlobalObjMgrNodeKey");

            // Refused drops report None: a lot onto the world node or onto the layer it is already
            // on, an object onto a lot or onto the global layer, and a layer onto an Objects node.
            Assert.Equal(DragDropEffects.None, mApp.Drag(lotNode, mApp.WorldNode));
            Assert.Equal(DragDropEffects.None, mApp.Drag(lotNode, layer));
            Assert.Equal(DragDropEffects.None, mApp.Drag(NodeOf(fx), lotNode));
            Assert.Equal(DragDropEffects.None, mApp.Drag(NodeOf(fx), global));
            Assert.Equal(DragDropEffects.None, mApp.Drag(child, Objects(layer)));
            // A layer dropped into its own nested layer's references is not asserted here; the
            // checks below show it stayed at the top of the world.
            mApp.Drag(layer, References(child));
            // The global layer's references take the drop, then refuse the lot: it stays where it was.
            string refused = null;
            MainFormFixture.AnswerMessageBox(DialogResult.OK, text => refused = text);
            Assert.Equal(DragDropEffects.Move, mApp.Drag(lotNode, References(global)));
            // The refusal text is compared with the "kError_AddLotToGlobalLayer" resource string.
            Assert.Equal(MainFormFixture.Text("kError_AddLotToGlobalLayer"), refused);

            Assert.Same(References(layer), lotNode.Parent);
            Assert.Same(Objects(layer), NodeOf(fx).Parent);
            Assert.Same(References(layer), child.Parent);
            Assert.Same(mApp.WorldNode, layer.Parent);
            Assert.Null(((Layer)layer.Tag).GetParent());
        }

        [Fact]
        public void TheUserEditionsMenusHaveNoOpenForEdit()
        {
            Node layer = NewWorldWithActiveLayer();
            Node lotNode = AddLot(layer, 40, 40);
            foreach (Node node in new[] { mApp.WorldNode, mApp.Tree.GetNodeFromKey("GlobalObjMgrNodeKey"), layer, lotNode })
            {
                // The panel's handler is called directly to build each node's menu without showing
                // it, then every item is checked.
                MainFormFixture.Call(mApp.Layers, "OnShowContextMenuNode", mApp.Tree, new CancelNodeEventArgs(node));
                foreach (MenuItem item in mApp.Tree.ContextMenuNode.MenuItems)
                {
                    Assert.NotEqual("Open for Edit", item.Text);
                }
            }
        }

        [Fact]
        public void TheThumbnailRuleOfAddDescriptionIsTheOneTheWorldFileIsCheckedBy()
        {
            mApp.NewFlatWorld();
            // Five cases: 256 square at 24 and 32 bits per pixel pass; a 128 square, a 256 square
            // with an 8-bit indexed palette and a folder path fail.
            string[] images = { Image(256, PixelFormat.Format24bppRgb), Image(256, PixelFormat.Format32bppArgb),
                                Image(128, PixelFormat.Format24bppRgb), Image(256, PixelFormat.Format8bppIndexed), mApp.Dir };
            bool[] valid = { true, true, false, false, false };

            for (int i = 0; i < images.Length; i++)
            {
                mApp.World.SetThumbnailFilePath(images[i]);
                string file = Path.Combine(mApp.Dir, "Thumbnail" + i + ".world");
                mApp.SaveWorldAs(file);
                // For each case the form's check and the saved file's check must give the same
                // answer.
                Assert.Equal(valid[i], WorldDescriptionForm.GetThumbnailError(images[i]) == null);
                Assert.Equal(valid[i], World.IsThumbnailValid(file));
            }
        }

        [Fact]
        public void AddDescriptionRefusesAThumbnailOfTheWrongSize()
        {
            mApp.NewFlatWorld();
            string shown = null;

            MainFormFixture.Answer<WorldDescriptionForm>(form =>
            {
                MainFormFixture.Get<TextBox>(form, "mNameKeyTextBox").Text = "Hillside_Name";
                MainFormFixture.Get<TextBox>(form, "mImageTextBox").Text = Image(128, PixelFormat.Format24bppRgb);
                // The error box appears when OK is pressed inside the form, so its answer is
                // queued from within the form handler.
                MainFormFixture.AnswerMessageBox(DialogResult.OK, text => shown = text);
                MainFormFixture.Get<Button>(form, "mOkButton").PerformClick();
                // A refused thumbnail leaves the form open; Cancel then closes it without applying
                // anything.
                Assert.True(form.Visible);
                MainFormFixture.Get<Button>(form, "mCancelButton").PerformClick();
            });
            mApp.ContextMenu(mApp.WorldNode, "Add Description");

            Assert.Equal("The thumbnail size is not valid. (256 x 256)", shown);
            // Nothing from the refused form was applied: the name key and thumbnail path are still
            // empty.
            Assert.Equal(string.Empty, mApp.World.GetLocalizedNameKey());
            Assert.Equal(string.Empty, mApp.World.GetThumbnailFilePath());
        }

        [Fact]
        public void ObjectsAndLotsWaitForALayerMadeActive()
        {
            mApp.NewFlatWorld();
            System.Collections.Generic.List<string> said = new System.Collections.Generic.List<string>();
            MainFormFixture.AnswerMessageBox(DialogResult.OK, said.Add);
            MainFormFixture.AnswerMessageBox(DialogResult.OK, said.Add);
            mApp.DoubleClickMetadata("Game Objects");
            // Without an active layer, adding a game object from the metadata panel is refused
            // with the "kError_AddScriptObject" text.
            Assert.Equal(MainFormFixture.Text("kError_AddScriptObject"), said[0]);

            string lotSaid = null;
            mApp.Click("mNewLotButton");
            // The refusal comes on the first click in the render panel with the new lot tool, so
            // the answer is queued just before that click.
            MainFormFixture.AnswerMessageBox(DialogResult.OK, text => lotSaid = text);
            mApp.ClickRenderPanel(mApp.Ground(64, 64));
            Assert.Equal(MainFormFixture.Text("kLayers_PleaseAddNewLayerBeforeAddingLot"), lotSaid);
            // Nothing fell back to the global layer.
            Assert.Equal(0u, mApp.World.GetGlobalObjectManager().ObjectCount);
        }
    }
}

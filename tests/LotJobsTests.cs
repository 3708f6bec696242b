/*
 * Each test starts on a world built from a 128-size "hill" height image with one active layer, so
 * lots land on sloping ground and heights can be compared. Tests pick a tool button, act in the
 * render panel at ground points, then check the lot through world lookups, tree nodes and terrain
 * heights; undo and redo go through the toolbar buttons. Lots re-created by undo or redo get new
 * ids, and several tests check that earlier and later commands follow the new lot.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;
using Sims3.CSHost;
using Sims3.Math;
using Sims3.SimIFace;
using Xunit;

namespace WorldBuilderCS.Tests
{
    [Collection("MainForm")]
    public class LotJobsTests : System.IDisposable
    {
        private MainFormFixture mApp;
        private Node mLayer;

        public LotJobsTests(MainFormFixture app)
        {
            mApp = app;
            // xUnit runs the constructor for each test, so every test gets a new world and layer,
            // and Dispose closes it.
            mApp.NewWorld(mApp.HeightImage("hill", 128));
            mLayer = mApp.AddActiveLayer();
        }

        public void Dispose()
        {
            mApp.CloseWorld();
        }

        // The lots listed under the active layer in World Layers.
        private List<Lot> LayerLots()
        {
            List<Lot> lots = new List<Lot>();
            // Child 0 of the layer node holds its lots.
            foreach (Node node in mLayer.Nodes[0].Nodes)
            {
                lots.Add((Lot)node.Tag);
            }
            return lots;
        }

        // A 20 x 15 residential lot from (20, 100) to (40, 115), on the foot of the hill.
        private Lot PlaceLot()
        {
            // The corners give a 20 along x, from 20 to 40, and a 15 along z, from 100 to 115;
            // closing the dialog keeps the default type, which is residential (see
            // EditLotPropertiesInTheGrid).
            mApp.PlaceLot(mApp.Ground(20, 100), mApp.Ground(40, 100), mApp.Ground(40, 115), dialog => dialog.Close());
            // (30, 107) lies inside the lot, 10 in from x = 20 and about 7.5 in from z = 100, so
            // it finds the new lot.
            return mApp.World.GetLotAtLocation(30, 107);
        }

        private void Undo()
        {
            // Undo goes through the toolbar button, as a user would.
            mApp.Click("mUndoButton");
        }

        private void Redo()
        {
            mApp.Click("mRedoButton");
        }

        [Fact]
        public void PlaceLotOfTheChosenTypeOnTheActiveLayer()
        {
            mApp.PlaceLot(mApp.Ground(20, 100), mApp.Ground(40, 100), mApp.Ground(40, 115), dialog =>
            {
                foreach (Control control in MainFormFixture.Get<TableLayoutPanel>(dialog, "mRadioButtonTable").Controls)
                {
                    RadioButton radio = control as RadioButton;
                    // The commercial choice is found by the radio button's Tag, not its text.
                    if (radio != null && (LotType)radio.Tag == LotType.Commercial)
                    {
                        radio.Checked = true;
                    }
                }
                // The enum value is used as the list index, which relies on the sub-type list
                // being in enum order.
                MainFormFixture.Get<ComboBox>(dialog, "mSubTypeComboBox").SelectedIndex = (int)CommercialLotSubType.kBeach;
                MainFormFixture.Get<Button>(dialog, "mOkButton").PerformClick();
            });
            Lot lot = Assert.Single(LayerLots());
            Assert.Equal(20u, lot.SizeX);
            Assert.Equal(15u, lot.SizeZ);
            Assert.Equal(LotType.Commercial, lot.LotType);
            Assert.Equal(CommercialLotSubType.kBeach, lot.CommercialLotSubType);
            Assert.Equal(lot.Id, mApp.World.GetLotAtLocation(30, 107).Id);

            Undo();
            Assert.Empty(LayerLots());
            Assert.Null(mApp.World.GetLotAtLocation(30, 107));

            Redo();
            lot = Assert.Single(LayerLots());
            Assert.Equal(LotType.Commercial, mApp.World.GetLotAtLocation(30, 107).LotType);
        }

        [Fact]
        public void AddLotFromTheLayersMenu()
        {
            // The menu item is found by its resource text.
            mApp.ContextMenu(mLayer, MainFormFixture.Text("kMenu_AddLot"));
            mApp.DrawLot(mApp.Ground(20, 100), mApp.Ground(40, 100), mApp.Ground(40, 115), dialog => dialog.Close());
            Assert.Equal(20u, Assert.Single(LayerLots()).SizeX);
        }

        [Fact]
        public void CloneLot()
        {
            Lot lot = PlaceLot();
            mApp.Click("mCloneLotButton");
            // The drag from the lot's centre to x = 70 places the clone 40 along x and leaves the
            // original where it was.
            mApp.DragOnRenderPanel(mApp.Ground(30, 107), mApp.Ground(70, 107));
            Assert.Equal(2, LayerLots().Count);
            Lot clone = mApp.World.GetLotAtLocation(70, 107);
            Assert.NotEqual(lot.Id, clone.Id);
            Assert.Equal(lot.SizeX, clone.SizeX);
            Assert.Equal(lot.SizeZ, clone.SizeZ);
            Assert.Equal(lot.Id, mApp.World.GetLotAtLocation(30, 107).Id);

            Undo();
            Assert.Single(LayerLots());
            Assert.Null(mApp.World.GetLotAtLocation(70, 107));

            Redo();
            Assert.Equal(2, LayerLots().Count);
            Assert.NotNull(mApp.World.GetLotAtLocation(70, 107));
        }

        private float Height(Lot lot, int x, int z)
        {
            // x and z are lot-local grid points; the assert fails the test if the lot has no
            // height there.
            float height = 0;
            Assert.True(lot.TryTerrainHeight(x, z, ref height));
            return height;
        }

        [Fact]
        public void FlattenLot()
        {
            Lot lot = PlaceLot();
            // (0, 15) and (20, 0) are opposite corners; a gap of more than 1 shows the lot really
            // lies on the slope.
            float low = Height(lot, 0, 15), high = Height(lot, 20, 0);
            Assert.True(high > low + 1);
            mApp.Click("mFlattenLotButton");
            Vector3 at = mApp.Ground(30, 107);
            mApp.ClickRenderPanel(at);
            Assert.Equal(Height(lot, 0, 15), Height(lot, 20, 0));
            // The lot is flattened to about the height of the clicked ground point, within 0.5.
            Assert.InRange(Height(lot, 10, 7), at.y - 0.5f, at.y + 0.5f);

            Undo();
            Assert.Equal(low, Height(lot, 0, 15));
            Assert.Equal(high, Height(lot, 20, 0));

            Redo();
            Assert.Equal(Height(lot, 0, 15), Height(lot, 20, 0));
        }

        [Fact]
        public void ConformLotEdges()
        {
            Lot lot = PlaceLot();
            mApp.Click("mFlattenLotButton");
            mApp.ClickRenderPanel(mApp.Ground(30, 107));
            float flat = Height(lot, 0, 0), inside = Height(lot, 10, 7);
            mApp.Click("mConformEdgesButton");
            mApp.ClickRenderPanel(mApp.Ground(30, 107));
            // Conforming changes the edge point (0, 0) but not the inside point (10, 7).
            Assert.NotEqual(flat, Height(lot, 0, 0));
            Assert.Equal(inside, Height(lot, 10, 7));

            float conformed = Height(lot, 0, 0);
            // Undoing a conform only shows a message box with the
            // "kLotConformEdges_UndoDialogCaption" text; the heights stay conformed.
            Assert.Equal(MainFormFixture.Text("kLotConformEdges_UndoDialogCaption"), MainFormFixture.AnswerMessageBoxDuring(DialogResult.OK, Undo));
            Assert.Equal(conformed, Height(lot, 0, 0));
        }

        [Fact]
        public void SelectLotShowsItsPropertiesAndTheDeleteKeyDeletesIt()
        {
            Lot lot = PlaceLot();
            mApp.Click("mFlattenLotButton");
            mApp.ClickRenderPanel(mApp.Ground(30, 107));
            float flat = Height(lot, 0, 0);
            mApp.Click("mSelectButton");
            mApp.ClickRenderPanel(mApp.Ground(30, 107));
            PropertyGrid grid = MainFormFixture.Get<PropertyGrid>(mApp.Form, "mPropertyBrowser");
            Assert.Same(LayerLots()[0], grid.SelectedObject);

            // The delete confirmation is answered Yes during the key press.
            MainFormFixture.AnswerMessageBoxDuring(DialogResult.Yes, () => mApp.KeyDownOnRenderPanel(Keys.Delete));
            Assert.Empty(LayerLots());
            Assert.Null(mApp.World.GetLotAtLocation(30, 107));
            Assert.Null(grid.SelectedObject);

            Undo();
            lot = Assert.Single(LayerLots());
            Assert.Equal(20u, lot.SizeX);
            // Undo restores the flattened heights as well as the lot.
            Assert.Equal(flat, Height(lot, 0, 0));

            Redo();
            Assert.Empty(LayerLots());
        }

        [Fact]
        public void MoveLot()
        {
            Lot lot = PlaceLot();
            mApp.Click("mSelectButton");
            mApp.ClickRenderPanel(mApp.Ground(30, 107));
            mApp.Click("mMoveButton");
            Vector3 from = lot.Position;
            mApp.DragOnRenderPanel(mApp.Ground(30, 107), mApp.Ground(70, 107));
            // A 40-unit drag is checked within 39 to 41, since screen points only roughly match
            // ground points.
            Assert.InRange(lot.Position.x, from.x + 39, from.x + 41);
            Assert.Null(mApp.World.GetLotAtLocation(30, 107));

            Undo();
            Assert.Equal(from.x, lot.Position.x);
            Redo();
            Assert.InRange(lot.Position.x, from.x + 39, from.x + 41);
        }

        [Fact]
        public void RotateLot()
        {
            Lot lot = PlaceLot();
            mApp.Click("mSelectButton");
            mApp.ClickRenderPanel(mApp.Ground(30, 107));
            float rotation = lot.RotationDegree;
            mApp.Click("mRotateButton");
            MouseEventArgs down = mApp.RenderPanelMouse(mApp.Ground(30, 107));
            // The mouse is moved 40 pixels left of the press point; the form's handlers are called
            // directly so a move happens between press and release.
            MouseEventArgs to = new MouseEventArgs(MouseButtons.Left, 1, down.X - 40, down.Y, 0);
            MainFormFixture.Call(mApp.Form, "mRenderPanel_MouseDown", mApp.RenderPanel, down);
            MainFormFixture.Call(mApp.Form, "mRenderPanel_MouseMove", mApp.RenderPanel, to);
            MainFormFixture.Call(mApp.Form, "mRenderPanel_MouseUp", mApp.RenderPanel, to);
            Assert.NotEqual(rotation, lot.RotationDegree);

            Undo();
            Assert.Equal(rotation, lot.RotationDegree);
            Redo();
            Assert.NotEqual(rotation, lot.RotationDegree);
        }

        // The corner of the lot across from its position.
        private static Vector3 FarCorner(Lot lot)
        {
            // With rotation 0, SizeX 20 and SizeZ 15 the result is Position + (20, 0, 15).
            Matrix44 rotation = Matrix44.gIdentity;
            rotation.SetRotationY(Geometry.Radians(lot.RotationDegree));
            return lot.Position + rotation.TransformVector(new Vector3(lot.SizeX, 0, lot.SizeZ));
        }

        [Fact]
        public void SnapLot()
        {
            Lot lot = PlaceLot();
            mApp.PlaceLot(mApp.Ground(60, 110), mApp.Ground(75, 110), mApp.Ground(75, 120), dialog => dialog.Close());
            Lot other = mApp.World.GetLotAtLocation(65, 115);
            mApp.Click("mSnapLotButton");
            // The snap panel is the docking content named by the "kSnapLotFormContentName" text.
            Content snapLot = MainFormFixture.Get<DockingManager>(mApp.Form, "mDockMgr").Contents[MainFormFixture.Text("kSnapLotFormContentName")];
            Assert.True(snapLot.Visible);
            // Dragged to within the threshold (1) of the other lot, the lot's far corner meets the other's corner.
            Vector3 from = lot.Position, start = mApp.Ground(30, 107);
            // The drag is aimed so the far corner would land 0.4 short of the other lot's position
            // in x and z, which is inside the threshold.
            Vector3 aim = start + other.Position - FarCorner(lot) + new Vector3(-0.4f, 0, -0.4f);
            mApp.DragOnRenderPanel(start, mApp.Ground(aim.x, aim.z));
            Assert.Equal(other.Position.x, FarCorner(lot).x, 3);
            Assert.Equal(other.Position.z, FarCorner(lot).z, 3);

            Undo();
            Assert.Equal(from.x, lot.Position.x);
            Assert.Equal(from.z, lot.Position.z);
            Redo();
            Assert.Equal(other.Position.x, FarCorner(lot).x, 3);

            // The panel hides with the tool and shows again with it.
            mApp.Click("mSelectButton");
            Assert.False(snapLot.Visible);
            mApp.Click("mSnapLotButton");
            Assert.True(snapLot.Visible);
        }

        // The grid row of the caption; a user's choice of text for it goes through the row's converter.
        private static GridItem Row(PropertyGrid grid, string caption)
        {
            // Climbs from the selected row to the grid's root, then searches each category's rows
            // by label; a missing caption throws KeyNotFoundException.
            GridItem root = grid.SelectedGridItem;
            while (root.Parent != null)
            {
                root = root.Parent;
            }
            foreach (GridItem category in root.GridItems)
            {
                foreach (GridItem row in category.GridItems)
                {
                    if (row.Label == caption)
                    {
                        return row;
                    }
                }
            }
            throw new KeyNotFoundException(caption);
        }

        private static void Choose(PropertyGrid grid, string caption, string text)
        {
            GridItem row = Row(grid, caption);
            // The text is parsed by the row's own converter, as user input would be, and then set
            // on the selected object.
            row.PropertyDescriptor.SetValue(grid.SelectedObject, row.PropertyDescriptor.Converter.ConvertFromString(text));
        }

        [Fact]
        public void EditLotPropertiesInTheGrid()
        {
            Lot lot = PlaceLot();
            mApp.Click("mSelectButton");
            mApp.ClickRenderPanel(mApp.Ground(30, 107));
            PropertyGrid grid = MainFormFixture.Get<PropertyGrid>(mApp.Form, "mPropertyBrowser");
            GridItem type = Row(grid, MainFormFixture.Text("kLot_LotType"));
            // A placed lot starts as residential.
            Assert.Equal(MainFormFixture.Text("kLotType_Residential"), type.PropertyDescriptor.Converter.ConvertToString(type.Value));

            Choose(grid, MainFormFixture.Text("kLot_LotType"), MainFormFixture.Text("kLotType_Commercial"));
            Choose(grid, MainFormFixture.Text("kLot_CommercialLotSubType"), MainFormFixture.Text("kLotSubType_kBeach"));
            Choose(grid, MainFormFixture.Text("kLot_LotName"), "Beach House");
            // The world keeps them: a new look-up of the lot sees them.
            Lot again = mApp.World.GetLotAtLocation(30, 107);
            Assert.Equal(LotType.Commercial, again.LotType);
            Assert.Equal(CommercialLotSubType.kBeach, again.CommercialLotSubType);
            Assert.Equal("Beach House", again.LotName);

            // A new type clears the sub-type.
            Choose(grid, MainFormFixture.Text("kLot_LotType"), MainFormFixture.Text("kLotType_Residential"));
            Assert.Equal(CommercialLotSubType.kCommercialUndefined, mApp.World.GetLotAtLocation(30, 107).CommercialLotSubType);

            // Placement rows move the lot as one undo step.
            float x = lot.Position.x;
            // The new value goes in as text, so it is parsed by the row's converter.
            Choose(grid, MainFormFixture.Text("kLot_PositionX"), (x + 30).ToString());
            Assert.Equal(x + 30, lot.Position.x, 3);
            Undo();
            Assert.Equal(x, lot.Position.x, 3);
        }

        [Fact]
        public void LotOverAnotherLotIsRefused()
        {
            PlaceLot();
            bool expectDialog = true, shown = false;
            // The dialog handler only answers while expectDialog is true, so a dialog raised later
            // by other tests is not caught.
            MainFormFixture.Answer<NewLotInfoDialog>(dialog => expectDialog, dialog =>
            {
                shown = true;
                dialog.Close();
            });
            // The three corners (30, 95), (50, 95) and (50, 110) would make a lot over the placed
            // one, which covers x 20 to 40 and z 100 to 115.
            mApp.ClickRenderPanel(mApp.Ground(30, 95));
            mApp.ClickRenderPanel(mApp.Ground(50, 95));
            mApp.MoveOverRenderPanel(mApp.Ground(50, 110));
            mApp.ClickRenderPanel(mApp.Ground(50, 110));
            // Pending messages are run so that a dialog raised late would still have shown before
            // the check.
            Application.DoEvents();
            expectDialog = false;
            Assert.False(shown);
            Assert.Single(LayerLots());
        }

        [Fact]
        public void LotSidesAreLimited()
        {
            mApp.Click("mNewLotButton");
            // A first side of no length starts over.
            mApp.ClickRenderPanel(mApp.Ground(10, 100));
            mApp.ClickRenderPanel(mApp.Ground(10, 100));
            Assert.Empty(LayerLots());
            // A side longer than the largest lot is cut to it.
            mApp.PlaceLot(mApp.Ground(10, 100), mApp.Ground(100, 100), mApp.Ground(100, 110), dialog => dialog.Close());
            Lot lot = Assert.Single(LayerLots());
            // The 90-long side is cut to the largest size, while the 10-long side stays as drawn.
            Assert.Equal(Lot.GetMaxSize(), lot.SizeX);
            Assert.Equal(10u, lot.SizeZ);
        }

        private void SelectAndDelete(Vector3 at)
        {
            mApp.Click("mSelectButton");
            mApp.ClickRenderPanel(at);
            MainFormFixture.AnswerMessageBoxDuring(DialogResult.Yes, () => mApp.KeyDownOnRenderPanel(Keys.Delete));
        }

        private void SelectAndMove(Vector3 from, Vector3 to)
        {
            mApp.Click("mSelectButton");
            mApp.ClickRenderPanel(from);
            mApp.Click("mMoveButton");
            mApp.DragOnRenderPanel(from, to);
        }

        // A deleted lot comes back under a new id: the commands done on it before follow it there.
        [Fact]
        public void UndoneDeleteHandsTheNewLotToEarlierCommands()
        {
            Lot lot = PlaceLot();
            float slope = Height(lot, 0, 0), from = lot.Position.x;
            mApp.Click("mFlattenLotButton");
            mApp.ClickRenderPanel(mApp.Ground(30, 107));
            float flat = Height(lot, 0, 0);
            SelectAndMove(mApp.Ground(30, 107), mApp.Ground(50, 107));
            // The lot is looked up again at its new spot before it is deleted.
            lot = mApp.World.GetLotAtLocation(50, 107);
            float moved = lot.Position.x;
            SelectAndDelete(mApp.Ground(50, 107));
            Assert.Empty(LayerLots());

            Undo();
            Lot back = Assert.Single(LayerLots());
            // The restored lot has a new id but the moved position.
            Assert.NotEqual(lot.Id, back.Id);
            Assert.Equal(moved, back.Position.x);
            Undo();
            // Each further undo acts on the restored lot: first the move, then the flatten, then
            // the placing.
            Assert.Equal(from, back.Position.x, 3);
            Undo();
            Assert.Equal(slope, Height(back, 0, 0));
            Undo();
            Assert.Empty(LayerLots());

            // Two redos place and flatten the lot again; the next redoes the move and the last the
            // delete.
            Redo();
            Redo();
            back = Assert.Single(LayerLots());
            Assert.Equal(flat, Height(back, 0, 0));
            Redo();
            Assert.Equal(moved, back.Position.x, 3);
            Redo();
            Assert.Empty(LayerLots());
        }

        // A redone clone is a new lot: the commands done on the clone after it follow it.
        [Fact]
        public void RedoneCloneHandsTheNewLotToLaterCommands()
        {
            PlaceLot();
            mApp.Click("mCloneLotButton");
            mApp.DragOnRenderPanel(mApp.Ground(30, 107), mApp.Ground(70, 107));
            // The clone is moved 20 along z, from 107 to 87.
            SelectAndMove(mApp.Ground(70, 107), mApp.Ground(70, 87));
            Lot clone = mApp.World.GetLotAtLocation(70, 87);
            float moved = clone.Position.z;

            Undo();
            Undo();
            Assert.Single(LayerLots());
            Redo();
            Lot again = mApp.World.GetLotAtLocation(70, 107);
            // The redone clone is a new lot, and the redone move below acts on it.
            Assert.NotEqual(clone.Id, again.Id);
            Redo();
            Assert.Equal(moved, again.Position.z, 3);
            Assert.Null(mApp.World.GetLotAtLocation(70, 107));
        }

        [Fact]
        public void SnapLotOnlyWithinTheThreshold()
        {
            Lot lot = PlaceLot();
            mApp.PlaceLot(mApp.Ground(60, 110), mApp.Ground(75, 110), mApp.Ground(75, 120), dialog => dialog.Close());
            Lot other = mApp.World.GetLotAtLocation(65, 115);
            mApp.Click("mSnapLotButton");
            // Dropped 3 off the other lot's corner in x and z, beyond the threshold (1): it stays where dropped.
            Vector3 start = mApp.Ground(30, 107);
            Vector3 aim = start + other.Position - FarCorner(lot) + new Vector3(-3, 0, -3);
            mApp.DragOnRenderPanel(start, mApp.Ground(aim.x, aim.z));
            Vector3 gap = other.Position - FarCorner(lot);
            // Dropped 3 off in both x and z, the gap is about 4.24 (the square root of 18), so it
            // lies between 3 and 6.
            Assert.InRange(new Vector2(gap.x, gap.z).Length(), 3, 6);

            // With a threshold of 5 a click on the lot snaps it.
            Form settings = MainFormFixture.Get<Form>(mApp.Form, "mSnapToLotSettingsForm");
            // A threshold of 5 exceeds that gap of about 4.24, so the click now snaps the lot's
            // far corner to the other lot's position.
            MainFormFixture.Get<NumericUpDown>(settings, "mThresholdUpDown").Value = 5;
            mApp.ClickRenderPanel(mApp.Ground(aim.x, aim.z));
            Assert.Equal(other.Position.x, FarCorner(lot).x, 3);
            Assert.Equal(other.Position.z, FarCorner(lot).z, 3);
        }
    }
}

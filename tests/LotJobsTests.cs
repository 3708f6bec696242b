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
            mApp.NewWorld(mApp.HeightImage("hill", 128));
            mLayer = mApp.AddActiveLayer();
        }

        public void Dispose()
        {
            mApp.CloseWorldUnsaved();
        }

        private List<Lot> Lots()
        {
            return (List<Lot>)MainFormFixture.Call(mApp.Form, "GetAllLots");
        }

        // The lots listed under the active layer in World Layers.
        private List<Lot> LayerLots()
        {
            List<Lot> lots = new List<Lot>();
            foreach (Node node in mLayer.Nodes[0].Nodes)
            {
                lots.Add((Lot)node.Tag);
            }
            return lots;
        }

        // A 20 x 15 residential lot from (20, 100) to (40, 115), on the foot of the hill.
        private Lot PlaceLot()
        {
            mApp.PlaceLot(mApp.Ground(20, 100), mApp.Ground(40, 100), mApp.Ground(40, 115), dialog => dialog.Close());
            return mApp.World.GetLotAtLocation(30, 107);
        }

        private void Undo()
        {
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
                    if (radio != null && (LotType)radio.Tag == LotType.Commercial)
                    {
                        radio.Checked = true;
                    }
                }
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
        public void CloneLot()
        {
            Lot lot = PlaceLot();
            mApp.Click("mCloneLotButton");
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
            float height = 0;
            Assert.True(lot.TryTerrainHeight(x, z, ref height));
            return height;
        }

        [Fact]
        public void FlattenLot()
        {
            Lot lot = PlaceLot();
            float low = Height(lot, 0, 15), high = Height(lot, 20, 0);
            Assert.True(high > low + 1);
            mApp.Click("mFlattenLotButton");
            Vector3 at = mApp.Ground(30, 107);
            mApp.ClickRenderPanel(at);
            Assert.Equal(Height(lot, 0, 15), Height(lot, 20, 0));
            Assert.InRange(Height(lot, 10, 7), at.y - 0.5f, at.y + 0.5f);

            Undo();
            Assert.Equal(low, Height(lot, 0, 15));
            Assert.Equal(high, Height(lot, 20, 0));

            Redo();
            Assert.Equal(Height(lot, 0, 15), Height(lot, 20, 0));
        }
    }
}

/*
 * Drives terrain editing from mouse and keyboard input while the tool is active. Init loads the
 * brush set and shows the brush form; Shutdown hides the mask and brush visual, saves the brushes
 * and hides the form. Each left-button press creates a brush object suited to the current mode.
 * Mouse moves apply that brush along the stroke, and release finishes it. Mask state lives in a
 * bit set read through properties. The mode setter and the grayscale helpers share the mask layer:
 * one of them copies a painting layer into it, and leaving visualize mode copies it back and
 * clears the mask.
 */
using System;
using System.Windows.Forms;

using Sims3.Math;
using Sims3.CSHost;
using Sims3.SimIFace;

namespace WorldBuilderCS
{
    /// <summary>
    /// PaintTerrainTool is a major tool that provides the following functionality:
    ///  1, terrain texturing/painting;
    ///  2, various terrain sculpting operations;
    ///  3, various layer editing operations & configuration.
    /// </summary>
    public sealed class PaintTerrainTool : WorldBuilderTool, IPerFrameUpdateTarget
    {
        /// <summary>
        /// Bits kept in mFlags and read or written through the base class's GetFlag and SetFlag.
        /// </summary>
        private enum Flags : uint
        {
            kEmpty          = 0,
            kMaskActive     = 0x00000001,
            kMaskShowAlpha  = 0x00000002,
            kMaskUseRoads   = 0x00000004,
        }

        /// <summary>
        /// PaintTerrainTool state modes (operation modes).
        /// </summary>
        public enum BrushMode
        {
            kPainting,          // open window for this mode
            kSculpting,         // open window for this mode
            kMasking,
            kRoutingSurface,
            kVisualizeLayer,
        }

        private enum MouseMoveDir : uint
        {
            kUnknown,
            kHorizontal,
            kVertical,
        }

        /// <summary>
        /// WorldBuilder's custom digital terrain layers.
        /// </summary>
        private enum WorldBuilderLayers : byte
        {
            /// <summary>
            /// The enum's byte value is passed as a layer index: kNonRoutable is 0 and kMaskLayer
            /// is 1.
            /// </summary>
            kNonRoutable,    // routable (campable, sim) surface (0-31 in future), basically placeable assets
            kMaskLayer,         // checkerboard for meshes (set to 0 if refactor)
            kNumWorldBuilderLayers,
        }

        public enum RoutableSurfaceType
        {
            kErase,
            kSims,              // allow sims to walk on terrain
            kCamera             // selectable with camera
        }

        /// <summary>
        /// Modifier applied to sculpting operations with the mouse.
        /// </summary>
        public enum SculptModifier
        {
            kNothingSelected = -1,
        }

        private WorldBuilderMainForm mApp;
        private Sims3.CSHost.World mWorld;
        private WorldTerrain mWorldTerrain;
        private TerrainBrushesManager mBrushesManager;

        private BrushMode mBrushMode = BrushMode.kPainting;
        private TerrainBrushBase mBrush;    // Current brush object.

        /// <summary>
        /// Holds the Flags bits; Init zeroes it, so mask state never carries over between
        /// activations.
        /// </summary>
        private uint mFlags = 0;

        private Vector2 mStartMousePt;
        /// <summary>
        /// Axis chosen for a Shift-locked stroke. MouseDown and MouseUp reset it to kUnknown, and
        /// MouseMove picks an axis on its first Shift move.
        /// </summary>
        private MouseMoveDir mStartMouseMoveDir = MouseMoveDir.kUnknown;

        private int mColor = 255;
        private int mPrevColor = 255;

        /// <summary>
        /// The painting layer whose alpha was copied into the mask layer; DisableLayerGrayscaleView
        /// copies the mask back into this index.
        /// </summary>
        private byte mGrayscaleLayerId; // Grayscale visualization layer.

        private bool mbIndividualPaintMode = false;

        /// <summary>
        /// Constructor.
        /// </summary>
        public PaintTerrainTool(WorldBuilderMainForm app)
        {
            mApp = app;
            mWorld = mApp.GetCurrentWorld();
            // The constructor dereferences the world at once, so a world must be open when the
            // tool is created.
            mWorldTerrain = mWorld.GetTerrain();

            mBrushesManager = TerrainBrushesManager.Instance;
        }

        #region Properties
        public WorldBuilderMainForm CurApp
        {
            get { return mApp; }
        }

        public Sims3.CSHost.World CurWorld
        {
            get { return mWorld; }
        }

        public WorldTerrain CurWorldTerrain
        {
            get { return mWorldTerrain; }
        }

        /// <summary>
        /// Read through the app each time, so it returns whatever form the app currently holds.
        /// </summary>
        public TerrainBrushForm ToolForm
        {
            get { return mApp.TerrainPaintingToolForm; }
        }

        public TerrainBrushesManager BrushesManager
        {
            get { return mBrushesManager; }
        }

        public BrushMode CurBrushMode
        {
            get { return mBrushMode; }
            set
            {
                // This must run before mBrushMode changes. DisableLayerGrayscaleView calls
                // ClearMask, which sees the mode as not kMasking and therefore clears both mask
                // flags. If the new mode is kMasking, the branch below then turns the mask back
                // on.
                if (mBrushMode == BrushMode.kVisualizeLayer && value != BrushMode.kVisualizeLayer)
                {
                    DisableLayerGrayscaleView();
                }

                mBrushMode = value;

                if (value == BrushMode.kMasking)
                {
                    IsMaskActive = true;
                    // In masking mode the mask shows either as plain mask or as alpha, never both,
                    // chosen by IsMaskShowAlpha.
                    mWorldTerrain.ShowPaintingMask(!IsMaskShowAlpha, IsMaskShowAlpha);
                }
                else if (value == BrushMode.kVisualizeLayer)
                {
                    byte layerIdx = 0;
                    // When the form reports no selected layer, the mode still becomes
                    // kVisualizeLayer, but nothing is shown.
                    if (ToolForm.GetSelectedPaintingLayer(ref layerIdx))
                    {
                        EnableLayerGrayscaleView(layerIdx);
                    }
                }
            }
        }

        private bool IsMaskActive
        {
            get { return GetFlag((uint)Flags.kMaskActive, mFlags); }
            set { SetFlag((uint)Flags.kMaskActive, ref mFlags, value); }
        }

        public bool IsMaskShowAlpha
        {
            get { return GetFlag((uint)Flags.kMaskShowAlpha, mFlags); }
            set { SetFlag((uint)Flags.kMaskShowAlpha, ref mFlags, value); }
        }

        public bool IsMaskUseRoads
        {
            get { return GetFlag((uint)Flags.kMaskUseRoads, mFlags); }
            set { SetFlag((uint)Flags.kMaskUseRoads, ref mFlags, value); }
        }

        public int Color
        {
            get { return mColor; }
            set { mColor = value; }
        }
        /// <summary>
        /// This property is write-only; the stored value is read only by SwapPaintColors.
        /// </summary>
        public int PrevColor
        {
            set { mPrevColor = value; }
        }

        public bool IndividualPaintMode
        {
            get { return mbIndividualPaintMode; }
            set { mbIndividualPaintMode = value; }
        }
        #endregion

        #region Tool base implementation
        public override bool Init()
        {
            mFlags = 0;

            mBrushesManager.Load();
            mApp.ShowTerrainPaintingForm(this);

            mStartMousePt.Set(0, 0);
            mStartMouseMoveDir = MouseMoveDir.kUnknown;

            return true;
        }

        public override void Shutdown()
        {
            mBrush = null;
            // The flag is cleared as well as the mask hidden, so a later ClearMask call does
            // nothing until the mask is activated again.
            IsMaskActive = false;
            mWorldTerrain.ShowPaintingMask(false, false);

            mWorld.ShowBrushVisual(false);

            mWorld.SetRoutableSurfaceVisible(false);

            mBrushesManager.Save();

            mApp.HideTerrainPaintingForm();

            mStartMousePt.Set(0, 0);
            mStartMouseMoveDir = MouseMoveDir.kUnknown;
        }

        public override eToolID GetID()
        {
            return eToolID.kToolPaintTerrain;
        }

        public override string GetStatusInfo()
        {
            return Localization.Strings.kPaintTerrainTool_StatusString;
        }

        public override bool MouseDown(object sender, MouseEventArgs e)
        {
            if (!Enabled)
                return false;

            // Alt plus left button is left to other handlers, and so is any other button; both
            // return false.
            if ((e.Button & MouseButtons.Left) != 0 && 
                (Control.ModifierKeys & Keys.Alt) == 0)
            {
                RayCastHit rayCastHit = new RayCastHit();
                // The return value is true for any left click without Alt, even when the pick
                // misses and no brush starts.
                if (World.Pick(e.X, e.Y, CollisionLayer.kFull, ref rayCastHit))
                {
                    Vector2 pos = new Vector2(rayCastHit.mPoint.x, rayCastHit.mPoint.z);
                    Vector2 ptMousePos = new Vector2(e.X, e.Y);

                    mBrush = null;
                    switch (mBrushMode)
                    {
                        case BrushMode.kPainting:
                            mBrush = new TerrainPaintBrush(this);
                            break;
                        case BrushMode.kSculpting:
                            mBrush = new TerrainSculptBrush(this);
                            break;
                        case BrushMode.kMasking:
                        // Masking and layer visualization share one brush type.
                        case BrushMode.kVisualizeLayer:
                            mBrush = new TerrainMaskBrush(this);
                            break;
                        case BrushMode.kRoutingSurface:
                            mBrush = new RoutableSurfaceBrush(this);
                            break;
                    }

                    mStartMouseMoveDir = MouseMoveDir.kUnknown;
                    // This is the anchor that Shift axis locking in MouseMove measures against.
                    mStartMousePt = ptMousePos;

                    // If BeginApply refuses, the brush is dropped, so MouseMove and MouseUp ignore
                    // the rest of the stroke.
                    if (mBrush != null && !mBrush.BeginApply(pos, ptMousePos, mApp.TerrainPaintingToolForm.CurBrush))
                    {
                        mBrush = null;
                    }
                }
                return true;
            }

            return false;
        }

        public override bool MouseUp(object sender, MouseEventArgs e, ref bool bRemoveTool)
        {
            if (!Enabled)
                return false;

            // Release without an active brush returns true but changes nothing.
            if (mBrush != null && ((e.Button & MouseButtons.Left) != 0))
            {
                mBrush.FinishApply();
                mBrush = null;

                mStartMousePt.Set(0, 0);
                mStartMouseMoveDir = MouseMoveDir.kUnknown;
            }
            return true;
        }

        public override bool MouseMove(object sender, MouseEventArgs e)
        {
            if (!Enabled)
                return false;

            Vector2 ptMousePos = new Vector2(e.X, e.Y);

            if ((Control.ModifierKeys & Keys.Shift) != 0)
            {
                if (mStartMouseMoveDir == MouseMoveDir.kUnknown)
                {
                    // The larger screen offset from the press point picks the axis, and ties go to
                    // horizontal. From (100,100) a move to (110,103) gives 10 against 3, so the
                    // stroke locks horizontal and every later y is forced to 100.
                    if (Math.Abs(ptMousePos.x - mStartMousePt.x) >= Math.Abs(ptMousePos.y - mStartMousePt.y))
                    {
                        mStartMouseMoveDir = MouseMoveDir.kHorizontal;
                    }
                    else
                    {
                        mStartMouseMoveDir = MouseMoveDir.kVertical;
                    }
                }

                if (mStartMouseMoveDir == MouseMoveDir.kHorizontal)
                {
                    ptMousePos.y = mStartMousePt.y;
                }
                else if (mStartMouseMoveDir == MouseMoveDir.kVertical)
                {
                    ptMousePos.x = mStartMousePt.x;
                }
            }

            RayCastHit rayCastHit = new RayCastHit();
            // The pick uses the locked position, so both the brush and the visual follow the
            // constrained line.
            if (World.Pick((int)ptMousePos.x, (int)ptMousePos.y, CollisionLayer.kFull, ref rayCastHit))
            {
                // Alt held mid-stroke pauses painting but keeps the brush, so releasing Alt
                // resumes the same stroke.
                if ((e.Button & MouseButtons.Left) != 0 && mBrush != null && (Control.ModifierKeys & Keys.Alt) == 0)
                {
                    Vector2 pos = new Vector2(rayCastHit.mPoint.x, rayCastHit.mPoint.z);

                    mBrush.Apply(pos);
                }

                // Hi, we're now doing the Visual brush stuff here, seems better than somewhere else.
                mWorld.ShowBrushVisual(true);
                mWorld.SetBrushVisualPos(rayCastHit.mPoint.x, rayCastHit.mPoint.z);

                return true;
            }
            else
            {
                // When the cursor leaves the terrain the brush visual is hidden and the event is
                // reported as unhandled.
                mWorld.ShowBrushVisual(false);
            }

            return false;
        }

        public override bool KeyDown(object sender, KeyEventArgs e)
        {
            if (!Enabled)
                return false;

            bool bLastKeyDown = false;
            // Equality means Control alone; Ctrl+Shift+PageUp, for example, falls through without
            // effect.
            if (Control.ModifierKeys == Keys.Control)
            {
                switch (e.KeyCode)
                {
                    case Keys.PageUp:
                        bLastKeyDown = mApp.TerrainPaintingToolForm.AddBrushSizeValue(1);
                        break;
                    case Keys.PageDown:
                        bLastKeyDown = mApp.TerrainPaintingToolForm.AddBrushSizeValue(-1);
                        break;
                    case Keys.D:    
                        bLastKeyDown = ClearMask();
                        break;
                }
            }
            else
            {
                // C is checked whenever the modifiers are not exactly Control, so Shift+C also
                // swaps colors.
                if (e.KeyCode == Keys.C)
                {
                    bLastKeyDown = SwapPaintColors();
                }
            }

            // True only when the chosen action reports that it acted.
            return bLastKeyDown;
        }
        #endregion

        public void DoPerFrameUpdate(float elapsedMilliSecs)
        {
            // Empty just to make this IPerFrameUpdateTarget.
        }

        /// <summary>
        /// Returns false and does nothing unless the mask is active. In masking mode the mask is
        /// hidden and shown again with the current alpha choice, and the flags stay set. In any
        /// other mode it stays hidden, and both the active and alpha flags are cleared.
        /// </summary>
        public bool ClearMask()
        {
            if (IsMaskActive)
            {
                // The previous cursor is restored afterwards, because the mask calls may take
                // noticeable time.
                Cursor curCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;

                mWorldTerrain.ShowPaintingMask(false, false);

                if (mBrushMode == BrushMode.kMasking)
                {
                    mWorldTerrain.ShowPaintingMask(!IsMaskShowAlpha, IsMaskShowAlpha);
                }
                else
                {
                    IsMaskActive = false;
                    IsMaskShowAlpha = false;
                }

                Cursor.Current = curCursor;
                return true;
            }
            return false;
        }

        public void InvertMask()
        {
            if (IsMaskActive)
            {
                Cursor curCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;

                // Runs only while the mask is active; otherwise the call is silently skipped.
                mWorld.InvertMaskWeight();

                Cursor.Current = curCursor;
            }
        }

        public void SetBrushVisualSize(float size)
        {
            float factor = size;

            // Sculpting shows the visual at twice the given size: a size of 5 gives 10.
            if (mBrushMode == BrushMode.kSculpting)
            {
                factor *= 2.0F;
            }

            mWorld.SetBrushVisualSize(factor);
        }

        public void SetBrushVisualShape(int shapeId)
        {
            mWorld.SetBrushVisualShape(shapeId);
        }

        public bool SwapPaintColors()
        {
            // Colors swap only in individual paint mode. The form is told so it can show the new
            // pair, and the return value tells KeyDown whether C was handled.
            if (mbIndividualPaintMode)
            {
                int t = mColor;
                mColor = mPrevColor;
                mPrevColor = t;

                TerrainBrushForm tbf = mApp.TerrainPaintingToolForm;
                if (tbf != null)
                    tbf.OnSwapPaintColors();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Enable the visualization of a selected layer.
        /// </summary>
        internal void EnableLayerGrayscaleView(byte layerId)
        {
            // Copy the alpha over to our mask-layer for view.
            mGrayscaleLayerId = layerId;
            // Sets both flags and shows alpha only, so the mask layer displays the copied layer as
            // grayscale.
            mWorldTerrain.WorldToWorldBuilderLayer(mGrayscaleLayerId, (byte)WorldBuilderLayers.kMaskLayer);
            IsMaskActive = true;
            IsMaskShowAlpha = true;
            mWorldTerrain.ShowPaintingMask(false, true);
        }

        /// <summary>
        /// Disable the visualization of the current selected layer.
        /// </summary>
        internal void DisableLayerGrayscaleView()
        {
            // Clean up what we previously changed in the mask layer.
            mWorldTerrain.WorldBuilderToWorldLayer((byte)WorldBuilderLayers.kMaskLayer, mGrayscaleLayerId);
            // mGrayscaleLayerId is left unchanged, so it still names the last layer viewed.
            ClearMask();
        }

    }
}

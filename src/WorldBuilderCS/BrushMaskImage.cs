using System;
using System.Drawing;
using System.Windows.Forms;

namespace WorldBuilderCS
{
    /// <summary>
    /// Preview of the terrain brush in the TerrainBrushForm: the brush's weight from ForeColor (full)
    /// down to BackColor (none), over a circle or a square filling the control.
    /// </summary>
    public class BrushMaskImage : Panel
    {
        private TerrainBrushesManager.Brush.Shape mShape = TerrainBrushesManager.Brush.Shape.kCircle;
        private uint mFalloff = 100;

        public BrushMaskImage()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        public TerrainBrushesManager.Brush.Shape Shape
        {
            get { return mShape; }
            set { mShape = value; Invalidate(); }
        }

        /// <summary>
        /// Part of the brush radius, in percent from the edge inwards, over which the weight falls to none.
        /// </summary>
        public uint Falloff
        {
            get { return mFalloff; }
            set { mFalloff = Math.Min(value, 100u); Invalidate(); }
        }

        /// <summary>
        /// Brush weight (0..1) at distance d from the centre, d in brush radii: as the terrain
        /// applies it, falling off in a straight line.
        /// </summary>
        private float GetWeight(float d)
        {
            float inner = 1.0f - mFalloff / 100.0f;
            if (d <= inner)
            {
                return 1.0f;
            }
            if (d >= 1.0f)
            {
                return 0.0f;
            }
            return (1.0f - d) / (1.0f - inner);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            int width = ClientSize.Width;
            int height = ClientSize.Height;
            if (width <= 0 || height <= 0)
            {
                return;
            }

            float radius = Math.Min(width, height) / 2.0f;
            using (Bitmap image = new Bitmap(width, height))
            {
                for (int y = 0; y < height; ++y)
                {
                    for (int x = 0; x < width; ++x)
                    {
                        float dx = Math.Abs(x + 0.5f - width / 2.0f) / radius;
                        float dy = Math.Abs(y + 0.5f - height / 2.0f) / radius;
                        float d = (mShape == TerrainBrushesManager.Brush.Shape.kSquare) ?
                            Math.Max(dx, dy) : (float)Math.Sqrt(dx * dx + dy * dy);
                        float w = GetWeight(d);
                        image.SetPixel(x, y, Color.FromArgb(
                            (int)(BackColor.R + (ForeColor.R - BackColor.R) * w),
                            (int)(BackColor.G + (ForeColor.G - BackColor.G) * w),
                            (int)(BackColor.B + (ForeColor.B - BackColor.B) * w)));
                    }
                }
                e.Graphics.DrawImage(image, 0, 0);
            }
        }
    }
}

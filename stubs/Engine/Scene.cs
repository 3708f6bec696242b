// Stand-in for the engine's scene and renderer (Sims3.CSHost.SceneManager, SceneLayer, Camera, CameraTuning,
// GfxDevice, GraphicsUtil, Animation.Manager, Renderer.TextRenderer): nothing is drawn; the main camera is
// a perspective view over the world that maps render-panel pixels to rays and back.
using System;
using System.Drawing;
using System.Windows.Forms;
using Sims3.Math;

namespace Sims3.CSHost
{
    public enum SceneLayer
    {
        Atmospheric,
        Background,
        Building,
        Floor,
        Flora,
        Misc,
        Object,
        Sim,
        Terrain,
        VisualEffect,
        Wall,
        Water
    }

    public class SceneManager : IDisposable
    {
        private static bool[] sLayerHidden = new bool[Enum.GetValues(typeof(SceneLayer)).Length];

        private Camera mMainCamera;
        private bool mBoundingBoxes;
        private bool mCustomBoundingBoxes;
        private bool mBackfaceCulling = true;
        private bool mWireframe;
        private bool mCulling = true;
        private bool mShadows = true;

        public void Init()
        {
            mMainCamera = new Camera();
            Camera.Main = mMainCamera;
        }

        public void Shutdown()
        {
            if (Camera.Main == mMainCamera)
            {
                Camera.Main = null;
            }
            mMainCamera = null;
        }

        public void Dispose()
        {
        }

        public Camera MainCamera
        {
            get { return mMainCamera; }
        }

        public void BeginFrame()
        {
        }

        public void DrawScene()
        {
        }

        public static void SetLayerVisibility(SceneLayer layer, bool visible)
        {
            sLayerHidden[(int)layer] = !visible;
        }

        public bool GetLayerVisibility(SceneLayer layer)
        {
            return !sLayerHidden[(int)layer];
        }

        public bool GetBoundingBoxesEnabled() { return mBoundingBoxes; }
        public void SetBoundingBoxesEnabled(bool enabled) { mBoundingBoxes = enabled; }
        public bool GetCustomBoundingBoxesEnabled() { return mCustomBoundingBoxes; }
        public void SetCustomBoundingBoxesEnabled(bool enabled) { mCustomBoundingBoxes = enabled; }
        public bool GetBackfaceCullingEnabled() { return mBackfaceCulling; }
        public void SetBackfaceCullingEnabled(bool enabled) { mBackfaceCulling = enabled; }
        public bool GetWireframeEnabled() { return mWireframe; }
        public void SetWireframeEnabled(bool enabled) { mWireframe = enabled; }
        public bool GetCullingEnabled() { return mCulling; }
        public void SetCullingEnabled(bool enabled) { mCulling = enabled; }
        public bool GetShadowsEnabled() { return mShadows; }
        public void SetShadowsEnabled(bool enabled) { mShadows = enabled; }
    }

    // A perspective camera at Position looking at Target with the world's y axis up. FOV is the vertical
    // field of view in degrees. Screen points are render-panel client pixels, (0, 0) at the top left.
    public class Camera
    {
        public enum CameraControllerType
        {
            Fly
        }

        private Vector3 mPosition;
        private Vector3 mTarget;
        private Vector3 mRight;
        private Vector3 mUp;
        private Vector3 mAt;

        public Camera()
        {
            FOV = 70.0f;
            NearClip = 0.1f;
            FarClip = 5500.0f;
            Frame(new Vector3(0.0f, 0.0f, 0.0f), new Vector3(256.0f, 0.0f, 256.0f));
        }

        public static Camera Main { get; internal set; }

        public float FOV { get; set; }
        public float NearClip { get; set; }
        public float FarClip { get; set; }
        public CameraControllerType ControlStyle { get; set; }

        public Vector3 Position
        {
            get { return mPosition; }
        }

        public Vector3 Target
        {
            get { return mTarget; }
        }

        // Camera to world: rows right, up, at (the view direction) and pos.
        public Matrix44 Transform
        {
            get
            {
                Matrix44 m = Matrix44.gIdentity;
                m.right = new Vector4(mRight.x, mRight.y, mRight.z, 0.0f);
                m.up = new Vector4(mUp.x, mUp.y, mUp.z, 0.0f);
                m.at = new Vector4(mAt.x, mAt.y, mAt.z, 0.0f);
                m.pos = mPosition.ToVector4();
                return m;
            }
            set
            {
                Vector3 position = value.pos.ToVector3();
                Vector3 at = value.at.ToVector3();
                at.Normalize();
                LookAt(position, position + at * System.Math.Max((mTarget - mPosition).Length(), 1.0f));
            }
        }

        public void LookAt(Vector3 position, Vector3 target)
        {
            Vector3 at = target - position;
            if (at.Length() < 1e-6f)
            {
                return;
            }
            at.Normalize();
            Vector3 right = Cross(at, new Vector3(0.0f, 1.0f, 0.0f));
            if (right.Length() < 1e-4f)
            {
                // Straight down or up: keep -z at the top of the screen.
                right = Cross(at, new Vector3(0.0f, 0.0f, -1.0f));
            }
            right.Normalize();
            mPosition = position;
            mTarget = target;
            mAt = at;
            mRight = right;
            mUp = Cross(right, at);
        }

        // Looks at the middle of the box from the +z side, 60 degrees down, so that the whole box shows.
        public void Frame(Vector3 min, Vector3 max)
        {
            Vector3 center = (min + max) * 0.5f;
            float radius = System.Math.Max((max - min).Length() * 0.5f, 1.0f);
            float halfFov = (float)System.Math.Min(HalfFovY, System.Math.Atan(System.Math.Tan(HalfFovY) * Aspect));
            float distance = radius / (float)System.Math.Sin(halfFov);
            float down = Geometry.Radians(60.0f);
            Vector3 back = new Vector3(0.0f, (float)System.Math.Sin(down), (float)System.Math.Cos(down));
            LookAt(center + back * distance, center);
        }

        // The ray from the eye through the pixel (x, y); direction has length 1.
        public bool ScreenToRay(int x, int y, out Vector3 origin, out Vector3 direction)
        {
            Size size = ViewportSize;
            float tanY = (float)System.Math.Tan(HalfFovY);
            float sx = (2.0f * x / size.Width - 1.0f) * tanY * Aspect;
            float sy = (1.0f - 2.0f * y / size.Height) * tanY;
            origin = mPosition;
            direction = mAt + mRight * sx + mUp * sy;
            direction.Normalize();
            return true;
        }

        // The pixel a world point shows at; false if the point is not in front of the camera.
        public bool WorldToScreen(Vector3 world, out Vector2 screen)
        {
            screen = new Vector2();
            Vector3 v = world - mPosition;
            float depth = Vector3.DotProduct(v, mAt);
            if (depth <= 1e-6f)
            {
                return false;
            }
            Size size = ViewportSize;
            float tanY = (float)System.Math.Tan(HalfFovY);
            float sx = Vector3.DotProduct(v, mRight) / (depth * tanY * Aspect);
            float sy = Vector3.DotProduct(v, mUp) / (depth * tanY);
            screen.Set((sx + 1.0f) * size.Width / 2.0f, (1.0f - sy) * size.Height / 2.0f);
            return true;
        }

        // Moves the camera towards the target by the factor of the distance (below 1 nearer).
        internal void Zoom(float factor)
        {
            Vector3 back = mPosition - mTarget;
            LookAt(mTarget + back * System.Math.Max(factor, 1.0f / back.Length()), mTarget);
        }

        // Slides camera and target over the ground plane by a fraction of the distance, in screen directions.
        internal void Pan(float right, float forward)
        {
            float distance = (mTarget - mPosition).Length();
            Vector3 ahead = new Vector3(mAt.x, 0.0f, mAt.z);
            if (ahead.Length() < 1e-4f)
            {
                ahead = mUp;
            }
            ahead.Normalize();
            Vector3 move = mRight * (right * distance) + ahead * (forward * distance);
            LookAt(mPosition + move, mTarget + move);
        }

        // The render panel's client size (from the handle given to InitApp), at the time of the call.
        internal static Size ViewportSize
        {
            get
            {
                Control panel = App.CanvasHWND != IntPtr.Zero ? Control.FromHandle(App.CanvasHWND) : null;
                Size size = panel != null ? panel.ClientSize : new Size(App.InitialWidth, App.InitialHeight);
                if (size.Width <= 0 || size.Height <= 0)
                {
                    size = new Size(1024, 768);
                }
                return size;
            }
        }

        private float HalfFovY
        {
            get { return Geometry.Radians(FOV) / 2.0f; }
        }

        private static float Aspect
        {
            get
            {
                Size size = ViewportSize;
                return (float)size.Width / size.Height;
            }
        }

        private static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }
    }

    // The engine's own handling of the render window: it paints the window plain (nothing is drawn), the wheel
    // zooms, dragging with the middle button pans over the ground.
    internal static class CameraInput
    {
        private static Control sPanel;
        private static Point sLast;

        public static void Attach(IntPtr hwnd)
        {
            if (sPanel != null)
            {
                sPanel.MouseWheel -= OnMouseWheel;
                sPanel.MouseDown -= OnMouseDown;
                sPanel.MouseMove -= OnMouseMove;
                sPanel.Paint -= OnPaint;
            }
            sPanel = hwnd != IntPtr.Zero ? Control.FromHandle(hwnd) : null;
            if (sPanel != null)
            {
                sPanel.MouseWheel += OnMouseWheel;
                sPanel.MouseDown += OnMouseDown;
                sPanel.MouseMove += OnMouseMove;
                sPanel.Paint += OnPaint;
            }
        }

        // The panel no longer erases itself once the renderer has it: what other windows left there goes.
        private static void OnPaint(object sender, PaintEventArgs e)
        {
            e.Graphics.Clear(sPanel.BackColor);
        }

        private static void OnMouseWheel(object sender, MouseEventArgs e)
        {
            if (Camera.Main != null)
            {
                Camera.Main.Zoom((float)System.Math.Pow(0.9, e.Delta / 120.0));
            }
        }

        private static void OnMouseDown(object sender, MouseEventArgs e)
        {
            sLast = e.Location;
            sPanel.Focus();
        }

        private static void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (Camera.Main != null && (e.Button & MouseButtons.Middle) != 0)
            {
                Size size = Camera.ViewportSize;
                Camera.Main.Pan(-(float)(e.X - sLast.X) / size.Width, (float)(e.Y - sLast.Y) / size.Height);
            }
            sLast = e.Location;
        }
    }

    public static class CameraTuning
    {
        public static void InitializeTuningData()
        {
        }

        public static void Load(Camera.CameraControllerType style)
        {
        }
    }

    public static class GfxDevice
    {
        public struct RectInt
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        public static bool BeginScene()
        {
            return true;
        }

        public static void EndScene()
        {
        }

        public static void Present()
        {
        }

        public static RectInt GetViewport()
        {
            Size size = Camera.ViewportSize;
            RectInt rect = new RectInt();
            rect.right = size.Width;
            rect.bottom = size.Height;
            return rect;
        }
    }

    public static class GraphicsUtil
    {
        public static void DrawBoundingBox(ref BoundingBox box, ref Matrix44 transform, uint color, bool clamped)
        {
        }

        public static void DrawClampedLine(ref Vector3 start, ref Vector3 end, ref Matrix44 transform, uint color)
        {
        }

        public static void DrawWorldLine(ref Vector3 start, ref Vector3 end, uint color, bool onTop)
        {
        }
    }
}

namespace Sims3.CSHost.Animation
{
    public static class Manager
    {
        public static void UpdateRenderer(float deltaTime)
        {
        }
    }
}

namespace Sims3.CSHost.Renderer
{
    public class TextRenderer : IDisposable
    {
        public void DrawText(string text, Vector3 position)
        {
        }

        public void Dispose()
        {
        }
    }
}

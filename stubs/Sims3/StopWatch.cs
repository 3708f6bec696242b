// Replacement for the engine runtime's frame timer (Sims3.SimIFace.StopWatch): milliseconds since
// Start(); WorldBuilderMain.Draw takes each frame's delta from the difference of two readings.
namespace Sims3.SimIFace
{
    public class StopWatch
    {
        private System.Diagnostics.Stopwatch mWatch = new System.Diagnostics.Stopwatch();

        public void Start()
        {
            mWatch.Reset();
            mWatch.Start();
        }

        public float GetElapsedMilliSecs()
        {
            return (float)mWatch.Elapsed.TotalMilliseconds;
        }
    }
}

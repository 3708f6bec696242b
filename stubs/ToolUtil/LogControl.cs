// Replacement for the tool library's log view (ToolUtil.LogControl): lists the lines of Sims3.Log and signals
// NotifyEvent when a line of at least NotifyLevel arrives.
using System;
using System.Windows.Forms;
using Sims3;

namespace ToolUtil
{
    public class LogControl : UserControl
    {
        private const int kMaxLines = 5000;

        private ListBox mLines = new ListBox();
        private Log.Severity mNotifyLevel = Log.Severity.Error;

        public event EventHandler NotifyEvent;

        public LogControl()
        {
            mLines.Dock = DockStyle.Fill;
            mLines.IntegralHeight = false;
            mLines.HorizontalScrollbar = true;
            Controls.Add(mLines);
            Log.LineLogged += OnLineLogged;
        }

        public Log.Severity NotifyLevel
        {
            get { return mNotifyLevel; }
            set { mNotifyLevel = value; }
        }

        private void OnLineLogged(Log.Severity severity, string category, string text)
        {
            if (IsHandleCreated && InvokeRequired)
            {
                BeginInvoke(new Log.LineHandler(OnLineLogged), severity, category, text);
                return;
            }
            if (mLines.Items.Count >= kMaxLines)
            {
                mLines.Items.RemoveAt(0);
            }
            mLines.Items.Add(severity + " [" + category + "] " + text);
            mLines.TopIndex = mLines.Items.Count - 1;
            if (severity >= mNotifyLevel && NotifyEvent != null)
            {
                NotifyEvent(this, EventArgs.Empty);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Log.LineLogged -= OnLineLogged;
            }
            base.Dispose(disposing);
        }
    }
}

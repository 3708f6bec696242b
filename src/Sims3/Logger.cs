using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace Sims3
{
    /// <summary>
    /// Log information messages during the proccessing of data. This can be use to replace 
    /// existing code: Console.WriteLine( ... )
    /// </summary>
    public class Logger
    {
        /// <summary>
        /// Add a TextWriter to recive log messages as they are added. The log internally keeps
        /// a buffer, so previous entries will recorded in the recieving IO stream
        /// </summary>
        /// <param name="listener">A TextWriter that will recieve log messages</param>
        public void AddListener(TextWriter listener)
        {
            // The wrapper goes in the list, so every later line reaches this listener through the
            // same synchronized writer.
            TextWriter syncListener = TextWriter.Synchronized(listener);
            // The buffered log is written first, so a late listener still receives every earlier
            // entry before new ones.
            syncListener.WriteLine(mLog.ToString());
            mListeners.Add(syncListener);
        }

        public void AppendLine(string line)
        {
            mLog.AppendLine(line);
            foreach (TextWriter listener in mListeners)
            {
                TextWriter syncListener = TextWriter.Synchronized(listener);
                syncListener.WriteLine(line);
            }
        }

        public void AppendFormat(string format, params object[] args)
        {
            // The buffer and the listeners get the same formatted text; the arguments are
            // formatted once for each.
            mLog.AppendFormat(format, args).AppendLine();
            string line = string.Format(format, args);
            foreach (TextWriter listener in mListeners)
            {
                TextWriter syncListener = TextWriter.Synchronized(listener);
                syncListener.WriteLine(line);
            }
        }

        public override string ToString()
        {
            return mLog.ToString();
        }

        public void Clear()
        {
            // Only the listeners are dropped; the buffered log stays, so ToString and later
            // listeners still see earlier entries.
            mListeners.Clear();
        }

        private List<TextWriter> mListeners = new List<TextWriter>();

        private StringBuilder mLog = new StringBuilder();

    }
}

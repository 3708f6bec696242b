// Stand-in for the engine runtime's log (Sims3.Log): categorised lines by severity, handed to listeners
// (the program's log view); warnings and errors also go to stderr.
using System;

namespace Sims3
{
    public static class Log
    {
        public enum Severity { Debug, Info, Warning, Error }

        public delegate void LineHandler(Severity severity, string category, string text);

        public static event LineHandler LineLogged;

        public static void gDebug(string category, string format, params object[] args) { Write(Severity.Debug, category, format, args); }
        public static void gInfo(string category, string format, params object[] args) { Write(Severity.Info, category, format, args); }
        public static void gWarn(string category, string format, params object[] args) { Write(Severity.Warning, category, format, args); }
        public static void gError(string category, string format, params object[] args) { Write(Severity.Error, category, format, args); }

        private static void Write(Severity severity, string category, string format, object[] args)
        {
            string text = (args == null || args.Length == 0) ? format : string.Format(format, args);
            if (severity >= Severity.Warning)
            {
                Console.Error.WriteLine(severity + " [" + category + "] " + text);
            }
            LineHandler handler = LineLogged;
            if (handler != null)
            {
                handler(severity, category, text);
            }
        }
    }
}

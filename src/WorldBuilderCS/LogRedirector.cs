/*
 * Forwards each ColladaUtils logger message to Sims3.Log under the category given at construction,
 * sending errors to gError, warnings to gWarn and plain output to gInfo.
 */
using System.Windows.Forms;

namespace WorldBuilderCS {
   internal sealed class LogRedirector : ColladaUtils.ILogger {
      #region Instance Fields
      private string mCategory = "LogRedirector";
      #endregion //////////////////////////////// 

      #region ILogger
      /// <summary>
      /// Nothing is counted or stored here, so this is always zero and AllLogOutput always empty,
      /// whatever was logged.
      /// </summary>
      public int ErrorCount { get { return 0; } }
      public string AllLogOutput { get { return ""; } }
      #endregion //////////////////////////////// 

      #region Constructors
      internal LogRedirector(string category) {
         this.mCategory = category;
      }
      #endregion /////////////////////////////// 

      #region ILogger Members
      public void ErrorOutput(string val) {
         Sims3.Log.gError(mCategory, val);
      }
      public void ErrorOutputF(string format, params object[] args) { Sims3.Log.gError(mCategory, format, args); }
      public void WarnOutput(string val) { Sims3.Log.gWarn(mCategory, val); }
      public void WarnOutputF(string format, params object[] args) { Sims3.Log.gWarn(mCategory, format, args); }
      public void LogOutput(string val) { Sims3.Log.gInfo(mCategory, val); }
      public void LogOutputF(string format, params object[] args) { Sims3.Log.gInfo(mCategory, format, args); }
      /// <summary>
      /// Since no output is buffered, clearing has nothing to remove.
      /// </summary>
      public void LogClear() { }
      #endregion /////////////////////////////// 
   }
}

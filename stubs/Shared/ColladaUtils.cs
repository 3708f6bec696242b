// Stand-in for the maker's shared asset-tool logger interface (ColladaUtils.ILogger), which the texture
// pipeline writes its messages to.
namespace ColladaUtils
{
    public interface ILogger
    {
        int ErrorCount { get; }
        string AllLogOutput { get; }
        void ErrorOutput(string val);
        void ErrorOutputF(string format, params object[] args);
        void WarnOutput(string val);
        void WarnOutputF(string format, params object[] args);
        void LogOutput(string val);
        void LogOutputF(string format, params object[] args);
        void LogClear();
    }
}

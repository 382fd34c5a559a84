// Stand-in for Unity's Debug, ILogHandler, ILogger and LogType: log calls go through Debug.logger.logHandler
// (the game may replace it); the default handler prints to standard error with a "[Unity ...]" prefix unless
// EngineLoop.Quiet is set. DrawLine draws nothing.
using System;
using System.Globalization;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);

        void LogException(Exception exception, Object context);
    }

    public interface ILogger : ILogHandler
    {
        ILogHandler logHandler { get; set; }
    }

    internal sealed class ConsoleLogHandler : ILogHandler
    {
        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            if (EngineLoop.Quiet)
            {
                return;
            }
            string message = format;
            if (args != null && args.Length > 0)
            {
                try
                {
                    message = string.Format(CultureInfo.InvariantCulture, format, args);
                }
                catch (FormatException)
                {
                    message = format + " " + string.Join(", ", args);
                }
            }
            Console.Error.WriteLine("[Unity " + logType + "] " + message);
        }

        public void LogException(Exception exception, Object context)
        {
            if (EngineLoop.Quiet)
            {
                return;
            }
            Console.Error.WriteLine("[Unity Exception] " + exception);
        }
    }

    internal sealed class EngineLogger : ILogger
    {
        internal static readonly ILogHandler DefaultHandler = new ConsoleLogHandler();

        public ILogHandler logHandler { get; set; } = DefaultHandler;

        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            (logHandler ?? DefaultHandler).LogFormat(logType, context, format, args);
        }

        public void LogException(Exception exception, Object context)
        {
            (logHandler ?? DefaultHandler).LogException(exception, context);
        }
    }

    public static class Debug
    {
        private static readonly EngineLogger s_Logger = new EngineLogger();

        public static ILogger logger { get { return s_Logger; } }

        public static bool isDebugBuild { get { return false; } }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void Log(object message) { Write(LogType.Log, null, message); }
        public static void Log(object message, Object context) { Write(LogType.Log, context, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, null, message); }
        public static void LogError(object message) { Write(LogType.Error, null, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, context, message); }

        public static void LogFormat(string format, params object[] args) { s_Logger.LogFormat(LogType.Log, null, format, args); }
        public static void LogFormat(Object context, string format, params object[] args) { s_Logger.LogFormat(LogType.Log, context, format, args); }
        public static void LogWarningFormat(string format, params object[] args) { s_Logger.LogFormat(LogType.Warning, null, format, args); }
        public static void LogWarningFormat(Object context, string format, params object[] args) { s_Logger.LogFormat(LogType.Warning, context, format, args); }
        public static void LogErrorFormat(string format, params object[] args) { s_Logger.LogFormat(LogType.Error, null, format, args); }
        public static void LogErrorFormat(Object context, string format, params object[] args) { s_Logger.LogFormat(LogType.Error, context, format, args); }

        internal static void LogExceptionInternal(Exception exception, Object context)
        {
            s_Logger.LogException(exception, context);
        }

        internal static void Reset()
        {
            s_Logger.logHandler = EngineLogger.DefaultHandler;
        }

        private static void Write(LogType type, Object context, object message)
        {
            s_Logger.LogFormat(type, context, "{0}", message ?? "Null");
        }
    }
}

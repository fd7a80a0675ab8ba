// Stand-in for UnityEngine.Debug (Unity engine): writes the game's log lines to the console and raises Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            // Printed to standard output; Unity writes to its console and log file.
            Console.WriteLine(type == LogType.Log ? text : "[" + type + "] " + text);
            Exception exception = message as Exception;
            Application.Log(exception != null ? exception.GetType().Name + ": " + exception.Message : text,
                exception != null ? exception.StackTrace ?? string.Empty : Environment.StackTrace, type);
        }
    }
}

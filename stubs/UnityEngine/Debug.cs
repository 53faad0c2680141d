// Stand-in for UnityEngine.Debug: logs to the console, and keeps the lines for the host to read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        /// <summary>Every line logged since the start, as "Type: message".</summary>
        public static readonly List<string> Lines = new List<string>();

        /// <summary>When false, lines are only kept, not printed.</summary>
        public static bool Print = true;

        private static void Write(LogType type, object message)
        {
            string line = type + ": " + message;
            lock (Lines)
            {
                Lines.Add(line);
            }
            if (Print)
            {
                Console.WriteLine(line);
            }
            Application.RaiseLogMessage(message == null ? "Null" : message.ToString(), type);
        }

        public static void Log(object message)
        {
            Write(LogType.Log, message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Write(LogType.Log, string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Write(LogType.Warning, string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message);
        }

        /// <summary>
        /// The context is ignored here; in Unity it links the console entry to that object.
        /// </summary>
        public static void LogError(object message, Object context)
        {
            Write(LogType.Error, message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            Write(LogType.Error, string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception);
        }
    }
}

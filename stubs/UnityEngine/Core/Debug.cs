// Stand-in for UnityEngine (engine not available here): Debug log to Console.Out, LogType, and a hook for other code.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        // Every message goes to Console.Out and to this event (condition, stack trace, type).
        public static event Action<string, string, LogType> MessageLogged;

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogException(Exception exception)
        {
            // A handler called through reflection (a persistent button call) is reported by what it threw, as the engine does.
            while (exception is System.Reflection.TargetInvocationException && exception.InnerException != null) exception = exception.InnerException;
            var text = exception.GetType().FullName + ": " + exception.Message;
            Emit(LogType.Exception, text, exception.StackTrace ?? "");
        }

        static void Write(LogType type, object message) { Emit(type, message == null ? "Null" : message.ToString(), ""); }
        static void Emit(LogType type, string text, string stack)
        {
            var prefix = type == LogType.Log ? "" : "[" + type + "] ";
            lock (typeof(Debug))
            {
                Console.Out.WriteLine(prefix + text);
                if (stack.Length > 0) Console.Out.WriteLine(stack);
            }
            var h = MessageLogged;
            if (h != null) h(text, stack, type);
        }
    }
}

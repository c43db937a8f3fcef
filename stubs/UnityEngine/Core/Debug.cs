// Stand-in for the game engine (UnityEngine): Debug, LogType, and Application's log event and Quit.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message, null);
        public static void LogError(object message) => Write(LogType.Error, message, null);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");

        static void Write(LogType type, object message, string stack)
        {
            string text = message == null ? "Null" : message.ToString();
            string tag = type == LogType.Log ? "[log] " : type == LogType.Warning ? "[warning] " : "[error] ";
            Console.WriteLine(tag + text);
            Application.OnLog(text, stack ?? new System.Diagnostics.StackTrace(2, false).ToString(), type);
        }
    }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void OnLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
        /// <summary>
        /// Only prints a line and sets Engine.QuitRequested; a Unity player closes the application
        /// instead, and the editor ignores the call.
        /// </summary>
        public static void Quit()
        {
            Console.WriteLine("[app] quit");
            Engine.QuitRequested = true;
        }
    }
}

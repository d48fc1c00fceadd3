// Stand-in for UnityEngine's Debug (the engine is not here): the console is standard error; drawing is a no-op.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { Console.Error.WriteLine(Text(message)); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + Text(message)); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + Text(message)); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }

        /// <summary>Editor-only scene drawing: nothing here.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }
}

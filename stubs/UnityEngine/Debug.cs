// Stand-in for the Unity engine (not the engine): the console log; exceptions are counted for the host.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string line)
        {
            World.log.Add(line);
            Console.WriteLine(line);
        }
        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        public static void LogWarning(object message) => Write("Warning: " + message);
        public static void LogError(object message) => Write("Error: " + message);
        public static void LogException(Exception exception)
        {
            World.exceptionCount++;
            Write("Exception: " + exception);
        }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }
}

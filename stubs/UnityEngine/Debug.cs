// Stand-in for UnityEngine.Debug (Unity 5 engine, not available here): each line goes to the console and is kept
// for the host to read (Host.Log); warnings start "Warning: ", errors "Error: ".
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Debug
    {
        internal static readonly List<string> lines = new List<string>();

        public static void Log(object message)
        {
            Write(message == null ? "Null" : message.ToString());
        }

        public static void LogError(object message)
        {
            Write("Error: " + message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning: " + message);
        }

        static void Write(string line)
        {
            lines.Add(line);
            Console.WriteLine(line);
        }
    }
}

// Stand-in for the game engine's Debug (the engine is not on this machine): log lines go to
// standard output with their level.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string level, object message)
        {
            Console.WriteLine("[" + level + "] " + (message == null ? "Null" : message.ToString()));
        }

        public static void Log(object message)
        {
            Write("Log", message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning", message);
        }

        public static void LogError(object message)
        {
            Write("Error", message);
        }

        public static void LogException(Exception exception)
        {
            Write("Exception", exception);
        }
    }
}

/*
 * Sends messages to the Unity console at two severities and writes crash text to a file, setting
 * the global stack-trace level before each console call.
 */
using System.IO;
using UnityEngine;

namespace Logging
{
    public static class Logger
    {
        public static void Log(string msg)
        {
            Application.stackTraceLogType = StackTraceLogType.ScriptOnly;
            Debug.Log(msg);
        }

        public static void LogError(string msg)
        {
            Application.stackTraceLogType = StackTraceLogType.Full;
            Debug.LogError(msg);
        }

        public static void LogCrash(string msg)
        {
            // Passing false overwrites crash.txt, so only the latest crash message is kept.
            StreamWriter file = new StreamWriter("crash.txt", false);
            file.WriteLine(msg);
            file.Close();
        }
    }
}

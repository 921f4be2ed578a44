// Stand-in for Unity's Debug, Application, Screen and SystemInfo (UnityEngine): logging to stderr and device settings.
using System;
using System.IO;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Warning,
        Log,
        Exception
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Write(message, "", LogType.Log);
        }

        public static void LogWarning(object message)
        {
            Write(message, "", LogType.Warning);
        }

        public static void LogError(object message)
        {
            Write(message, "", LogType.Error);
        }

        public static void LogException(Exception exception)
        {
            Write(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }

        private static void Write(object message, string stackTrace, LogType type)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Error.WriteLine(type == LogType.Log ? text : type + ": " + text + (stackTrace == "" ? "" : "\n" + stackTrace));
            Application.Raise(text, stackTrace, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        // INTERNET=off starts without a network; tests set this too.
        public static NetworkReachability internetReachability = Environment.GetEnvironmentVariable("INTERNET") == "off"
            ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;

        // The folder named by PERSISTENT_DATA_PATH, else ./data.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                return Path.GetFullPath(string.IsNullOrEmpty(path) ? "data" : path);
            }
        }

        public static void OpenURL(string url)
        {
            // Only writes the address to the log, unlike Unity, which opens it.
            Debug.Log("OpenURL: " + url);
        }

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null)
                handler(condition, stackTrace, type);
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// These are plain writable fields with fixed values, unlike Unity's read-only properties,
        /// which report the real screen size.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
        /// <summary>
        /// Assigning this changes nothing on the machine, unlike Unity, where it sets when the
        /// device screen dims.
        /// </summary>
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        // DEVICE_ID, else a fixed local id.
        public static string deviceUniqueIdentifier
        {
            // Unlike Unity, this gives the same id on every machine unless the variable is set.
            get { return Environment.GetEnvironmentVariable("DEVICE_ID") ?? "local-device"; }
        }
    }
}

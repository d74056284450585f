// Stand-in for Unity's Application, SystemInfo, Debug, attributes, Analytics and SceneManagement.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// This is a fixed name. Unity returns the product name set in the project's player
        /// settings.
        /// </summary>
        public static string productName => "Game";
        public static int targetFrameRate { get; set; } = -1;

        // Every URL the game opened, in order.
        public static readonly List<string> OpenedURLs = new List<string>();

        // The setting GAME_DATA_DIR, or "save" beside the program; created if missing.
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(AppContext.BaseDirectory, "save");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>
        /// Nothing is opened here: the URL is only logged and recorded. Unity hands it to the
        /// system's default handler.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
            OpenedURLs.Add(url);
        }
    }

    public static class SystemInfo
    {
        // Stable for this machine and user.
        public static string deviceUniqueIdentifier
        {
            get
            {
                using (var md5 = MD5.Create())
                {
                    var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                    return string.Concat(hash.Select(b => b.ToString("x2")));
                }
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        internal static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
        /// <summary>
        /// Draws nothing, unlike Unity, which shows the line in the editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public sealed class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
    }

    public static class Analytics
    {
        // Every custom event sent, with its data, in order.
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Events = new List<KeyValuePair<string, IDictionary<string, object>>>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics: " + customEventName + " {" + string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value)) + "}");
            Events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult SetUserId(string userId)
        {
            Debug.Log("Analytics: user " + userId);
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    // The game imports the namespace; there is one scene and nothing loads another.
    internal static class SceneManager { }
}

// Stands in for UnityEngine.Time, Debug and Application.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Write(message == null ? "Null" : message.ToString());
        /// <summary>
        /// Warnings and errors are written just like plain logs with no level marker, unlike Unity,
        /// which tags each with its severity.
        /// </summary>
        public static void LogWarning(object message) => Log(message);
        public static void LogError(object message) => Log(message);
        public static void LogException(Exception exception) => Log(exception.GetType().Name + ": " + exception.Message + "\n" + exception.StackTrace);
    }

    public static class Application
    {
        static string s_streaming;
        public static int targetFrameRate { get; set; } = -1;
        public static void Quit() { Engine.Quit(); EngineHost.QuitRequested = true; }
        public static string streamingAssetsPath => s_streaming ??= FindStreamingAssets();

        static string FindStreamingAssets()
        {
            var env = Environment.GetEnvironmentVariable("STREAMING_ASSETS");
            if (!string.IsNullOrEmpty(env)) return Path.GetFullPath(env);
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    if (d.Name == "StreamingAssets") return d.FullName;
                    var sub = Path.Combine(d.FullName, "StreamingAssets");
                    if (Directory.Exists(sub)) return sub;
                }
            return Path.Combine(Directory.GetCurrentDirectory(), "StreamingAssets");
        }
    }
}

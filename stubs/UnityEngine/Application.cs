// Stand-in for UnityEngine's Application (the engine is not here): reports the platform the game ships for (Android,
// not the editor), the machine's language (Russian when the environment variable LANG starts with "ru", else
// English), a network (the store and sign-in stand-ins answer for what is online); the save folder is settable by
// the start. What the phone would do outside the game (OpenURL) is printed on standard output.
// LoadLevelAsync is run by Engine (see Engine.OnLoadLevel).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        MetroPlayerX64 = 19, WP8Player = 21,
    }

    public enum SystemLanguage { English = 10, Russian = 30, Unknown = 42 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    /// <summary>An operation that finishes in a later frame; a coroutine can yield it to wait for it.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        /// <summary>0.9 while a level load waits for allowSceneActivation, 1 when done.</summary>
        public float progress { get { return isDone ? 1f : 0.9f; } }
        public bool allowSceneActivation { get; set; } = true;
        internal void Finish() { isDone = true; }
    }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static SystemLanguage systemLanguage { get { return (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ru") ? SystemLanguage.Russian : SystemLanguage.English; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>The save folder: environment variable GAME_SAVE_DIR, else ./save; settable by the start.</summary>
        public static string persistentDataPath { get; set; } = Path.GetFullPath(
            string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SAVE_DIR")) ? "save" : Environment.GetEnvironmentVariable("GAME_SAVE_DIR"));

        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }

        /// <summary>Activated by Engine.Step at the start of a frame once allowSceneActivation is true.</summary>
        public static AsyncOperation LoadLevelAsync(string levelName) { return Engine.BeginLoadLevel(levelName); }
    }
}

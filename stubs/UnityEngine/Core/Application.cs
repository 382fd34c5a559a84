// Stand-in for Unity's Application, RuntimePlatform and SystemLanguage: an Android phone player (not the editor),
// with persistentDataPath under the current directory (or $UNITY_PERSISTENT_DATA), system language English
// (or $UNITY_SYSTEM_LANGUAGE). Quit only sets
// EngineLoop.QuitRequested; OpenURL and CaptureScreenshot do nothing.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11,
        WebGLPlayer = 17,
        WSAPlayerARM = 20,
    }

    public enum SystemLanguage
    {
        English = 10,
        Russian = 30,
    }

    public static class Application
    {
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static bool isEditor { get { return false; } }

        public static bool isMobilePlatform { get { return true; } }

        public static bool isPlaying { get { return true; } }

        public static string productName { get { return "Tanks"; } }

        // English, or the language named (or numbered) by $UNITY_SYSTEM_LANGUAGE.
        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage language;
                return Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE"), out language) ? language : SystemLanguage.English;
            }
        }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath { get { return Path.Combine(EngineLoop.DataPath, "StreamingAssets"); } }

        public static void Quit()
        {
            EngineLoop.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
        }

        public static void CaptureScreenshot(string filename, int superSize)
        {
        }
    }
}

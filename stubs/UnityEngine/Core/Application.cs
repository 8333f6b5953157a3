// Stand-in for UnityEngine's Application (engine not available here): where saved data lives
// (env UNITY_PERSISTENT_DATA_PATH, else ~/.local/share/game-standin) and the player's settings.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        LinuxPlayer,
        Android,
        IPhonePlayer
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                return string.IsNullOrEmpty(path)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game-standin")
                    : path;
            }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static void Quit()
        {
            Environment.Exit(0);
        }
    }
}

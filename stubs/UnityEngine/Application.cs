// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// Application: the data folders and version are host settings (Host.DataPath, Host.Version);
// Quit sets Host.QuitRequested, which ends the host's loop.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static int s_TargetFrameRate = -1;

        /// <summary>The folder for saved data (Host.DataPath), made if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Host.DataPath;
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The game's data folder: the same folder as persistentDataPath here.</summary>
        public static string dataPath => persistentDataPath;

        public static string version => Host.Version;

        /// <summary>Plain data: the stand-in's frames have a fixed length (Host.FrameTime).</summary>
        public static int targetFrameRate
        {
            get => s_TargetFrameRate;
            set => s_TargetFrameRate = value;
        }

        public static void Quit() => Host.QuitRequested = true;

        internal static void Reset() => s_TargetFrameRate = -1;
    }
}

// Stand-in for the game engine's Application (the engine is not on this machine). The members
// marked "host" are the controls with which the example and the tests play the engine's part.
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor,
        OSXPlayer,
        WindowsPlayer,
        WindowsEditor,
        IPhonePlayer,
        Android,
        LinuxPlayer,
    }

    public static class Application
    {
        static string s_dataPath = Directory.GetCurrentDirectory();
        static string s_persistentDataPath = Directory.GetCurrentDirectory();

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        /// <summary>
        /// host: settable; the current folder by default.
        /// </summary>
        public static string dataPath
        {
            get { return s_dataPath; }
            set { s_dataPath = value; }
        }

        /// <summary>
        /// host: settable; the current folder by default.
        /// </summary>
        public static string persistentDataPath
        {
            get { return s_persistentDataPath; }
            set { s_persistentDataPath = value; }
        }

        /// <summary>
        /// host: destroys every root object not kept across loads, then sends OnLevelWasLoaded to
        /// the behaviours that remain.
        /// </summary>
        public static void LoadLevel(int index)
        {
            Scene.LoadLevel(index);
        }

        /// <summary>
        /// host: plays one frame of deltaTime seconds.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Scene.RunFrame(deltaTime);
        }

        /// <summary>
        /// host: empties the scene and sets the clock and the input back to their start.
        /// </summary>
        public static void ResetScene()
        {
            Scene.Reset();
        }
    }
}

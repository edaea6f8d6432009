// Part of the stand-in for the game engine, which is not on this machine and is not rebuilt: it
// stands in for the engine's Resources. An asset is the main asset of a bundle file under
// <dataPath>/Resources.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>
        /// The main asset of the bundle file at that path, or null when there is none or it is not
        /// a bundle.
        /// </summary>
        public static Object Load(string path)
        {
            string file = Path.Combine(Application.dataPath, "Resources", path);
            byte[] bytes;
            try
            {
                bytes = File.ReadAllBytes(file);
            }
            catch (Exception)
            {
                return null;
            }
            AssetBundle bundle = AssetBundle.Parse(bytes, Path.GetFileName(file));
            return bundle == null ? null : bundle.mainAsset;
        }

        public static void UnloadUnusedAssets()
        {
        }
    }
}

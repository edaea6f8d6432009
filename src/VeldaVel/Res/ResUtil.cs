using System.IO;

using VeldaVel.AB;
using VeldaVel.Struct;

namespace VeldaVel.Res
{
    public delegate void ConfigFileEntryParsed(string baseKey, string subKey, string value, object userData);

    public class ResUtil
    {
        /// <summary>
        /// "hunan/shendu" gives "shendu"; a path without '/' is returned whole.
        /// </summary>
        public static string GetNameFromPath(string path)
        {
            return path.Substring(path.LastIndexOf('/') + 1);
        }

        /// <summary>
        /// The bundle url that the resource system loads and keys for a relative path.
        /// </summary>
        public static string MakePath(string path)
        {
            return Singleton<ABUrlDB>.It.UrlToFullUrl(path);
        }

        /// <summary>
        /// The file url of the bundle under the persistent data root, e.g. "effects/fire" gives
        /// UData/effects/fire there.
        /// </summary>
        public static string RealMakePath(string path)
        {
            return ResourcesMgr.GetABFullNameInExternPath(path);
        }

        /// <summary>
        /// Reads an ini-style file: "[Name]" starts a section, and each "Key = value" line in it
        /// calls back (Name, Key, value, userData), both sides trimmed. Blank lines, lines starting
        /// with ';' or '#', lines without '=' and lines before the first section are skipped.
        /// </summary>
        public static void ParseConfigFile(string file, ConfigFileEntryParsed callback, object userData)
        {
            string baseKey = null;
            foreach (string rawLine in File.ReadAllLines(file))
            {
                string line = rawLine.Trim();
                if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#"))
                {
                    continue;
                }

                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    baseKey = line.Substring(1, line.Length - 2).Trim();
                    continue;
                }

                int index = line.IndexOf('=');
                if (baseKey == null || index < 0)
                {
                    continue;
                }
                callback(baseKey, line.Substring(0, index).Trim(), line.Substring(index + 1).Trim(), userData);
            }
        }
    }
}

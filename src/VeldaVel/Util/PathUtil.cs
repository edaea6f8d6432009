/*
 * SurePath creates the directory part of a file path if it is missing. A bare file name, or a path
 * with no directory part, does nothing.
 */
using System.IO;

namespace VeldaVel.Util
{
    public class PathUtil
    {
        public static void SurePath(string path)
        {
            string dir = Path.GetDirectoryName(path);
            if (string.IsNullOrEmpty(dir) || Directory.Exists(dir)) return;
            Directory.CreateDirectory(dir);
        }
    }
}

// Part of the stand-in for the game engine, which is not on this machine and is not rebuilt: it
// stands in for the engine's WWW download. Only files are read, at once, and the result is ready
// one frame later.
using System;
using System.IO;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        readonly string _path;
        readonly int _frame;
        byte[] _bytes;
        string _error;
        AssetBundle _bundle;
        bool _bundleRead;

        /// <summary>
        /// A file:// URL (its %XX escapes decoded) or a plain path; a read error becomes error.
        /// </summary>
        public WWW(string url)
        {
            _frame = Time.frameCount;
            _path = PathOf(url);
            try
            {
                _bytes = File.ReadAllBytes(_path);
            }
            catch (Exception e)
            {
                _error = "Couldn't read " + url + ": " + e.Message;
            }
        }

        internal static string PathOf(string url)
        {
            const string scheme = "file://";
            if (url == null || !url.StartsWith(scheme, StringComparison.OrdinalIgnoreCase))
                return url;
            string path = url.Substring(scheme.Length);
            if (path.StartsWith("localhost/", StringComparison.OrdinalIgnoreCase))
                path = path.Substring("localhost".Length);
            return Uri.UnescapeDataString(path);
        }

        /// <summary>
        /// True once a frame has passed since the request was made.
        /// </summary>
        public bool isDone
        {
            get { return Time.frameCount != _frame; }
        }

        public string error
        {
            get { return _error; }
        }

        /// <summary>
        /// The file read as a bundle, null when it is not one; the same bundle on every read.
        /// </summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (!_bundleRead && _bytes != null)
                {
                    _bundleRead = true;
                    _bundle = AssetBundle.Parse(_bytes, Path.GetFileName(_path));
                }
                return _bundle;
            }
        }

        public void Dispose()
        {
            _bytes = null;
        }
    }
}

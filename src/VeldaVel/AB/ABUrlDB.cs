/*
 * Maps relative bundle URLs to full paths and back, giving each new URL an entry with a running
 * ID. UrlToFullUrl registers a URL on first use: it builds the full path with ResUtil.RealMakePath
 * and stores the entry in both dictionaries. FullUrlToUrl only finds paths registered that way.
 */
using System.Collections.Generic;

using VeldaVel.Res;
using VeldaVel.Struct;

namespace VeldaVel.AB
{
    public class ABUrlDB : Singleton<ABUrlDB>
    {
        private class ABAsset
        {
            public string url;
            public string fullUrl;
            public int uid;
        }

        Dictionary<string, ABAsset> _urlToAssets = new Dictionary<string, ABAsset>();  // 相对路径 -> url ->uid -> 全路径
        Dictionary<string, ABAsset> _fullToAssets = new Dictionary<string, ABAsset>(); // 全路径url -> ＡＢＡｓｓｅｔ

        /// <summary>
        /// IDs start at 1 and grow by one for each new URL.
        /// </summary>
        int _nIDAlloced = 1;

        private int AllocID()
        {
            return _nIDAlloced++;
        }

        private ABAsset AddAB(string url)
        {
            // Returns null for a URL that is already known; UrlToFullUrl only calls this after a
            // lookup miss.
            if (_urlToAssets.ContainsKey(url))
                return null;

            ABAsset ab = new ABAsset();
            ab.url = url;
            ab.fullUrl = ResUtil.RealMakePath(url);
            ab.uid = AllocID();
            _urlToAssets[url] = ab;
            // If two relative URLs produce the same full path, the later one wins in the reverse
            // map.
            _fullToAssets[ab.fullUrl] = ab;
            return ab;
        }

        public string UrlToFullUrl(string url)
        {
            ABAsset ab;
            if (_urlToAssets.TryGetValue(url, out ab))
            {
                return ab.fullUrl;
            }
            ab = AddAB(url);
            return ab.fullUrl;
        }

        public string FullUrlToUrl( string full )
        {
            ABAsset ab;
            if ( _fullToAssets.TryGetValue(full, out ab))
            {
                return ab.url;
            }
            // A full path that was never registered gives an empty string.
            return string.Empty;
        }
    }
}

/*
 * Holds dependency records for asset bundles, keyed by path. FindAsset looks up the extended
 * record in _dataEx, and IsBeDepend tests whether a path is a key of _beDepended. Dump logs each
 * key of _dataEx with its number of dependencies, or 0 when the list is null.
 */
using UnityEngine;
using System.Collections.Generic;

namespace VeldaVel.Res
{
    //AssetBunlde依赖关系
    public class DependFile
    {
        Dictionary<string, DFAsset> _data = new Dictionary<string, DFAsset>();
        private Dictionary<string, DFAssetEx> _dataEx = new Dictionary<string, DFAssetEx>();
        private Dictionary<string, object> _beDepended = new Dictionary<string, object>();
        public DependFile()
        {
        }

        public DFAssetEx FindAsset(string path)
        {
            DFAssetEx ret;
            if (_dataEx.TryGetValue(path, out ret))
                return ret;
            // A miss whose path contains this specific asset name logs the whole table to the
            // asset log through Dump.
            if (-1 != path.IndexOf("T_Ball_Light_001_Ball"))
            {
                Dump();
            }
            return null;
        }

        //指定资源是不是被某个包依赖
        public bool IsBeDepend(string path)
        {
            return _beDepended.ContainsKey(path);
        }

        public void Dump()
        {
            foreach (var pair in _dataEx)
            {
                int count = 0;
                if (pair.Value.dependencise != null)
                    count = pair.Value.dependencise.Count;
                Log.Log.Asset.Print("key:{0} deps:{1}", pair.Key, count);
            }
        }
    }
}

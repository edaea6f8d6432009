// Part of the stand-in for the game engine, which is not on this machine and is not rebuilt: it
// stands in for the engine's AssetBundle and AssetBundleRequest. A bundle file here is plain text,
// one asset a line: "<name> GameObject [<clip>=<seconds> ...]" or "<name> AudioClip <seconds>".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        readonly List<Object> _assets;
        bool _unloaded;

        AssetBundle(List<Object> assets)
        {
            _assets = assets;
        }

        public Object mainAsset
        {
            get { return _unloaded ? null : _assets[0]; }
        }

        public AssetBundleRequest LoadAsync(string name, Type type)
        {
            Object found = null;
            if (!_unloaded)
            {
                foreach (Object o in _assets)
                {
                    if (o.name == name && type.IsInstanceOfType(o))
                    {
                        found = o;
                        break;
                    }
                }
            }
            return new AssetBundleRequest(found);
        }

        /// <summary>
        /// The bundle gives nothing any more; with true its assets are destroyed as well.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            _unloaded = true;
            if (!unloadAllLoadedObjects)
                return;
            foreach (Object o in _assets)
            {
                GameObject go = o as GameObject;
                if (go != null)
                    MarkDestroyed(go.transform);
                o.destroyed = true;
            }
        }

        static void MarkDestroyed(Transform t)
        {
            for (int i = 0; i < t.childCount; i++)
                MarkDestroyed(t.GetChild(i));
            foreach (Component c in t.gameObject.components)
                c.destroyed = true;
            t.gameObject.destroyed = true;
        }

        /// <summary>
        /// The bundle that the file holds, or null when it is not one (empty, an unknown kind or a
        /// malformed line). Prefabs are made outside the scene.
        /// </summary>
        internal static AssetBundle Parse(byte[] bytes, string name)
        {
            string text = Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
            var lines = new List<string[]>();
            foreach (string line in text.Split('\n'))
            {
                string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0)
                    continue;
                if (!IsValid(parts))
                    return null;
                lines.Add(parts);
            }
            if (lines.Count == 0)
                return null;

            var assets = new List<Object>();
            foreach (string[] parts in lines)
            {
                if (parts[1] == "AudioClip")
                {
                    assets.Add(new AudioClip(parts[0], Seconds(parts[2])));
                    continue;
                }
                GameObject prefab = new GameObject(parts[0], false);
                if (parts.Length > 2)
                {
                    Animation anim = prefab.AddComponent<Animation>();
                    for (int i = 2; i < parts.Length; i++)
                    {
                        int eq = parts[i].IndexOf('=');
                        AnimationClip clip = new AnimationClip();
                        clip.name = parts[i].Substring(0, eq);
                        clip.length = Seconds(parts[i].Substring(eq + 1));
                        anim.AddClip(clip, clip.name);
                    }
                }
                assets.Add(prefab);
            }
            AssetBundle bundle = new AssetBundle(assets);
            bundle.name = name;
            return bundle;
        }

        static bool IsValid(string[] parts)
        {
            if (parts.Length < 2)
                return false;
            if (parts[1] == "AudioClip")
                return parts.Length == 3 && IsSeconds(parts[2]);
            if (parts[1] != "GameObject")
                return false;
            for (int i = 2; i < parts.Length; i++)
            {
                int eq = parts[i].IndexOf('=');
                if (eq <= 0 || !IsSeconds(parts[i].Substring(eq + 1)))
                    return false;
            }
            return true;
        }

        static bool IsSeconds(string s)
        {
            float v;
            return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v)
                && !float.IsNaN(v) && !float.IsInfinity(v) && v >= 0;
        }

        static float Seconds(string s)
        {
            return float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }

    public sealed class AssetBundleRequest
    {
        readonly Object _asset;
        readonly int _frame;

        internal AssetBundleRequest(Object asset)
        {
            _asset = asset;
            _frame = Time.frameCount;
        }

        /// <summary>
        /// The named asset when its type fitted the request, else null.
        /// </summary>
        public Object asset
        {
            get { return _asset; }
        }

        /// <summary>
        /// True once a frame has passed since the request was made.
        /// </summary>
        public bool isDone
        {
            get { return Time.frameCount != _frame; }
        }
    }
}

/*
 * Keeps one AB per URL and drives all of them. LoadAB creates and starts a bundle on first use and
 * forwards every asset request to it. ABMgr also owns the WWW slot counter, which allows three
 * concurrent downloads; AB takes slots from it and returns them, and returning one immediately
 * updates the first bundle still waiting. The update methods advance every bundle not due for
 * unloading, and CheckUnloadUnused removes idle bundles and releases auto-release bundles.
 */
using System.Collections.Generic;
using UnityEngine;
using VeldaVel.Log;
using VeldaVel.Res;

namespace VeldaVel.AB
{
    public class ABMgr
    {
        static ABMgr _instance = null;
        /// <summary>
        /// Free WWW slots. It starts at 3, so at most three downloads run at once as long as every
        /// allocation is paired with one free.
        /// </summary>
        int _iWWWPoolCount = 3;

        /// <summary>
        /// The dictionary serves lookups by URL and the list gives ordered iteration; AddAB and
        /// CheckUnloadUnused keep the two in step.
        /// </summary>
        Dictionary<string, AB> _dictABs = new Dictionary<string, AB>();
        List<AB> _ABs = new List<AB>();

        List<string> _ltoremove = new List<string>();

        Dictionary<string, AB> _dictTemp = new Dictionary<string, AB>();

        List<AB> _ltoremoveAB = new List<AB>();

        /// <summary>
        /// Created lazily on first access.
        /// </summary>
        public static ABMgr It
        {
            get
            {
                if (_instance == null)
                {
                    Log.Log.Asset.Print("ABMgr created!");
                    _instance = new ABMgr();
                }
                return _instance;
            }
        }

        public bool AllocWWWLoader()
        {
            // With no free slot the count stays at zero and the caller must wait.
            if ( _iWWWPoolCount == 0 )
                return false;
            _iWWWPoolCount--;
            return true;
        }

        public void FreeWWWLoader()
        {
            _iWWWPoolCount++;
            // Hands the slot straight to a waiting bundle instead of leaving it until the next
            // update.
            OnWWWLoaderFreed();
        }

        void AddAB(string key, AB ab)
        {
            _dictABs[key] = ab;
            _ABs.Add(ab);
        }

        public AB LoadAB(string url, string strName, ResNotify callback, bool bScene, System.Type type = null)
        {
            AB ab;
            if (_dictABs.TryGetValue(url, out ab))
            {
                ab.LoadAsset(strName, callback, bScene, type);
            }
            else
            {
                // Load runs before LoadAsset, so the first request sees the state Load set:
                // waiting for a slot, failed, or downloading.
                ab = new AB();
                AddAB(url, ab);
                ab.Load(url);
                ab.LoadAsset(strName, callback, bScene, type);
            }
            return ab;
        }

        public AB LoadABScene(string url, string strName, ResNotify callback)
        {
            AB ab = LoadAB(url, strName, callback, true);
            // Set after LoadAB, and Load only ever clears this flag, so scene bundles are never
            // auto-released.
            ab.SetCanAutoReleaseWWW(false);
            return ab;
        }

        /// <summary>
        /// Updates only bundles that report NeedUpdateImmediately, whereas Update advances every
        /// bundle not due for unloading.
        /// </summary>
        public void UpdateEachFrame()
        {
            AB ab;
            for (int i = 0; i < _ABs.Count; i++)
            {
                ab = _ABs[i];
                if ( ! ab.CheckNeedUnloadAll() && ab.NeedUpdateImmediately())
                    ab.Update();
            }
        }

        public void Update()
        {
            AB ab;
            for (int i = 0; i < _ABs.Count; i++)
            {
                ab = _ABs[i];
                if (!ab.CheckNeedUnloadAll())
                    ab.Update();
            }
        }

        public bool CheckUnloadUnused()
        {
            AB ab;
            bool bRemoved = false;
            for (int i = 0; i < _ABs.Count; i++)
            {
                ab = _ABs[i];
                if (ab.CheckNeedUnloadAll())
                {
                    ab.UnloadAll();
                    // Bundles are collected and removed after the loop, so _ABs is not changed
                    // while it is being indexed.
                    _ltoremoveAB.Add(ab);
                    bRemoved = true;
                }
                else
                {
                    // Auto-release frees only the bundle's data; the AB stays registered, so it
                    // can reload later.
                    if (ab.CheckAutoReleaseWWW())
                        bRemoved = true;
                }
            }
            if( _ltoremoveAB.Count > 0 )
            {
                for (int i = 0; i < _ltoremoveAB.Count; i++)
                {
                    _dictABs.Remove(_ltoremoveAB[i].url);
                    _ABs.Remove(_ltoremoveAB[i]);
                }
                _ltoremoveAB.Clear();
            }

            // True if any bundle was removed or auto-released.
            return bRemoved;
        }

        /// <summary>
        /// Returns the first waiting bundle in registration order.
        /// </summary>
        AB FindPendingAB()
        {
            AB ab;
            for (int i = 0; i < _ABs.Count; i++)
            {
                ab = _ABs[i];
                if (ab.IsPendingWWW())
                {
                    return ab;
                }
            }
            return null;
        }

        public void OnWWWLoaderFreed()
        {
            AB ab = FindPendingAB();
            if (ab == null)
                return;
            // For a waiting bundle, Update only runs UpdateWWWPending, which takes the freed slot.
            ab.Update();
        }
    }
}

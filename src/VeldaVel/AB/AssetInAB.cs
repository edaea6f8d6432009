/*
 * Loads one named object out of an AB's AssetBundle and delivers it to the callbacks gathered for
 * it. AB creates it, calls Load with the bundle, adds callbacks, then calls Update each time the
 * bundle updates. Update polls the async request and passes the result, or null on failure, to the
 * callbacks through ResNotify. When an async load completes, it also notifies its AB and the
 * matching BundleRes. CheckAssetLoad can drop an object whose name differs from the request.
 */
using System.Collections.Generic;

using VeldaVel.Res;
using VeldaVel.Log;

using UnityEngine;

namespace VeldaVel.AB
{
    public class AssetInAB // asset 为ＡＢ包中的资源
    {
        /// <summary>
        /// Async request; set back to null once its result has been taken.
        /// </summary>
        AssetBundleRequest _req = null;
        AB _ab = null;
        string _name = null;
        System.Type _type = null;
        /// <summary>
        /// Set for an empty name, which loads the bundle's main asset synchronously.
        /// </summary>
        private bool _bMainAsset = false;
        private bool _bDone = false;
        private bool _bError = false;
        UnityEngine.Object _asset = null;
        List<ResNotify> _callbacks = new List<ResNotify>();

        public AssetInAB(AB ab)
        {
            _ab = ab;
        }

        public string Name { get { return _name;} }
        public System.Type Type { get { return _type; } }

        public Object GetAsset()
        {
            return _asset;
        }

        public void Load(AssetBundle bundle, string strName, bool bScene = false, System.Type t = null)
        {
            if (_ab != null)
            {
                Log.Log.Asset.Print("Beging load Asset:{0} from {1}", strName, _ab.url);
            }

            _type = t;
            _name = strName;
            try
            {
                if (bScene)
                {
                    // A scene request finishes at once without an object.
                    _bDone = true;
                    _asset = null;
                    return;
                }

                if (strName.Length == 0)
                {
                    _bMainAsset = true;
                    _bDone = true;
                    _asset = bundle.mainAsset;
                }
                else
                {
                    if (t == null)
                        t = typeof(UnityEngine.Object);
                    // A null request takes the error path.
                    _req = bundle.LoadAsync(strName, t);
                    if (_req == null)
                    {
                        _bError = true;
                        _bDone = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                _bError = true;
                _bDone = true;
                Debug.LogError(ex);
            }
        }

        public void AddCallback(ResNotify callback)
        {
            // Null callbacks are dropped, so they never keep the asset updating and never block
            // CanUnload.
            if (callback != null)
                _callbacks.Add(callback);
        }

        // 得到asset最重要的位置
        public void Update()
        {
            // Results go to whatever callbacks are waiting on each call, so a callback added after
            // completion is served on the next update.
            if (_bError)
            {
                ResNotify.CallResNotify(_callbacks, null);
                return;
            }

            if (_bMainAsset)    // mainasset 无需加载
            {
                CallResLoadCallback();
                return;
            }

            if (_bDone)  // 只有是AssetBundle.Load内部资源的时候需要多一个异步结果的判断流程
            {
                CallResLoadCallback();
                return;
            }

            if (_req != null)
            {
                if (!_req.isDone)
                {
                    return;
                }
                // Marking done before the checks means a rejected or null asset still counts as
                // finished.
                _bDone = true;
                _asset = _req.asset;
                _req = null;
                CheckAssetLoad();
                // Only this async path reaches OnLoadOver, so main-asset and scene loads never
                // mark the AB as load-over.
                OnLoadOver();
            }

            CallResLoadCallback();
        }

        void OnLoadOver()
        {
            _ab.OnAssetInABLoadOver();
            
            // The BundleRes is looked up by bundle URL, name and type; when none is found, only
            // the callbacks receive the asset.
            var br = ResourcesMgr.It.FindBundleRes(_ab.url, _name, _type) as BundleRes;
            if ( br == null )
            {
                return;
            }
            br.OnLoadOver(_asset);
        }

        void CallResLoadCallback()
        {
            if (_callbacks.Count > 0)
            {
                ResNotify.CallResNotify(_callbacks, _asset);
            }
        }

        public bool IsLoading()
        {
            // Errors also set _bDone, so a failed asset is not reported as loading.
            return ! _bDone;
        }

        /// <summary>
        /// A name mismatch is logged unless the request was for a plain Object (or gave no type) or
        /// the result is a Shader; on Windows the wrong object is also discarded.
        /// </summary>
        void CheckAssetLoad()
        {
            if (_asset != null)
            {
                if (_asset.name != _name && _type != null && _type != typeof(UnityEngine.Object) && _asset.GetType() != typeof(UnityEngine.Shader))
                {
                    Log.Log.Error.PrintError(" AB load ret object name missmatch! req:{0} != real:{1} type req:{2}---real:{3}",
                        _name, _asset.name, _type.ToString(), _asset.GetType().ToString());
                }

                if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
                {
                     
                    if (_asset.GetType() != typeof(UnityEngine.Shader))
                    {
                        if (_name != _asset.name)
                        {
                            _asset = null;
                        }
                    }
                }
            }
        }


        public bool NeedUpdateImmediately()
        {
            if (! _bDone)
                return true;

            // Waiting callbacks keep the owning AB updating every frame.
            if (_callbacks.Count > 0)
            {
                return true;
            }
            return false;
        }

        public bool CanUnload()
        {
            return !IsLoading() && _callbacks.Count == 0;
        }

        public void Unload()
        {
            // Callbacks still waiting get the asset before the reference is dropped; an unfinished
            // asset is only detached from its AB.
            _ab = null;

            if (_bDone)
            {
                CallResLoadCallback();
                _asset = null;
            }
        }
    }
}

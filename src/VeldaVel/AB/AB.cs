/*
 * Tracks one downloaded asset bundle from its URL through every asset request made against it.
 * ABMgr creates it, calls Load, then drives it through Update. A request that arrives before the
 * download finishes is parked in a PendingReq. When the download succeeds, the parked request
 * becomes an AssetInAB; when it fails, the request goes to the error list. Downloads share a small
 * pool of WWW slots in ABMgr, so a bundle that gets no slot waits and retries on later updates.
 * After a cooldown the bundle can be released as a whole, and a released bundle is downloaded
 * again when an asset it has not loaded yet is requested.
 */
using System.Collections.Generic;
using UnityEngine;

using VeldaVel.Struct;
using VeldaVel.Res;
using VeldaVel.Log;

namespace VeldaVel.AB
{
    public class AB
    {
        /// <summary>
        /// Seconds that must pass after a successful download before CanResExpire or
        /// CheckNeedUnloadAll will let the bundle go.
        /// </summary>
        private const float UNLOAD_CD = 8.88f;

        /// <summary>
        /// Set while the bundle waits for a free WWW slot; while it is set, Update only retries the
        /// allocation.
        /// </summary>
        private bool _bPendingWWW = false;
        private WWW _www = null;
        private AssetBundle _bundle = null;
        private string _url = null;
        /// <summary>
        /// True once the download has finished, failed, or could not start; CheckReloadAB sets it
        /// back to false to force a new download.
        /// </summary>
        private bool _bDone = false;
        /// <summary>
        /// Set by the first asset whose async load completes; CheckAutoReleaseWWW waits for it.
        /// </summary>
        private bool _bAssetLoadOver = false;
        /// <summary>
        /// Set once the bundle and WWW are released; a later request for an asset not loaded yet
        /// then reloads the bundle.
        /// </summary>
        private bool _bWWWUnloaded = false;

        private List<AssetInAB> _assets = new List<AssetInAB>();
        private List<PendingReq> _pendings = new List<PendingReq>();
        private List<ResNotify> _errCallbacks = new List<ResNotify>();
        /// <summary>
        /// Starts true, so until Load clears it the bundle counts as failed.
        /// </summary>
        private bool _bError = true;
        private bool _bScene = false;
        /// <summary>
        /// When true, the bundle may hold only one AssetInAB and is released as soon as that asset
        /// finishes loading.
        /// </summary>
        private bool _bCanAutoReleaseWWW = true;
        /// <summary>
        /// Time.time of the last successful download, which starts the UNLOAD_CD cooldown.
        /// </summary>
        private float _fWWWLoadOverTime = 0f;
        private int _refCount = 0;
        /// <summary>
        /// Reused scratch list for UpdateAssets.
        /// </summary>
        List<AssetInAB> _listTemp = new List<AssetInAB>();

        public string url { get { return _url; } }
        public bool IsPendingWWW() { return _bPendingWWW; }
        public void SetCanAutoReleaseWWW( bool bCan ) { _bCanAutoReleaseWWW = bCan; }

        // #### 接下来的 处理请求函数 负责 加载一个具体的asset #### ////////////////////////////////////////////////////////

        public AssetInAB GetAsset(string name, System.Type type = null)
        {
            // With a null type, the first asset of that name matches, whatever its type.
            AssetInAB asset;
            if (Asset_TryGetValue(name, type, out asset))
                return asset;
            return null;
        }

        public bool ObjectIsReady(string strName, System.Type type)
        {
            AssetInAB asset;
            // Ready only means the asset exists and reports done, which is also true when its load
            // ended in error.
            return Asset_TryGetValue(strName, type, out asset) && !asset.IsLoading();
        }

        public void Load(string url)
        {
            _url = url;
            _bError = false;
            _bDone = false;
            Log.Log.Asset.Print("bCanAutoReleaseWWW:{0} IsBeDepend:{1}", _bCanAutoReleaseWWW, IsBeDepend());
            // Load can only turn auto-release off, never back on: a bundle that IsBeDepend reports
            // as depended on never auto-releases.
            _bCanAutoReleaseWWW = (_bCanAutoReleaseWWW && !IsBeDepend());

            // With every slot taken, the download waits and UpdateWWWPending retries on each
            // Update.
            if ( ! ABMgr.It.AllocWWWLoader() )
            {
                _bPendingWWW = true;
                return;
            }
            _bPendingWWW = false;

            // LoadURL has already marked the bundle as failed and done, so only the slot is given
            // back.
            if ( ! LoadURL() )
            {
                ABMgr.It.FreeWWWLoader();
            }
        }

        bool LoadURL()
        {
            Log.Log.Asset.Print("Begin load {0}!", url);
            try
            {
                // Creating the WWW starts the download; if it throws, the bundle is marked failed
                // and done so that later requests go to the error list.
                _www = new WWW(_url);
            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex);
                _www = null;
                _bError = true;
                _bDone = true;
                return false;
            }
            return true;
        }

        public void OnWWWLoaded()
        {
            // The slot is returned before the result is checked, so FreeWWWLoader can start the
            // next waiting bundle whether this one succeeded or not.
            _bDone = true;
            ABMgr.It.FreeWWWLoader();

            // Success needs both a WWW with no error and a bundle that can be read from it.
            if ((_www).error == null && TrySetBundle() )
            {
                Log.Log.Asset.Print("{0} load succ!", _url);
                OnWWWSucc();
                return;
            }
            Log.Log.Asset.Print("{0} load error!  {1}", _url, _www.error);
            Log.Log.Error.PrintError("{0} load error!  {1}", _url, _www.error);
            _bError = true;
            OnWWWFailed();
        }

        bool TrySetBundle()
        {
            try
            {
                // If this throws, _bundle keeps its previous value, which is null on the first
                // load and again after UnloadBundle.
                _bundle = _www.assetBundle;
            }
            catch( System.Exception e)
            {
                Debug.LogError("TrySetBundle Failed!");
                Debug.LogError(e);
            }
            return _bundle != null;
        }

        void OnWWWSucc()
        {
            // Starts the cooldown, then turns the requests queued during the download into asset
            // loads.
            _fWWWLoadOverTime = Time.time;
            AddPendingToReq();
        }

        void OnWWWFailed()
        {
            // The failed WWW is disposed at once, and every request queued during the download is
            // failed.
            _www.Dispose();
            _www = null;
            AddPendingToError();
        }

        public void OnAssetInABLoadOver()
        {
            // Lets CheckAutoReleaseWWW release the bundle.
            _bAssetLoadOver = true;
        }

        public void LoadAsset(string strName, ResNotify callback, bool bScene, System.Type type)
        {
            _bScene = bScene;
            if (type == null)
                type = typeof(UnityEngine.Object);

            // Must run before the state checks below: if the bundle was released and this asset is
            // new, it puts the bundle back into pending so this request is queued for the reload.
            CheckReloadAB(strName, type);

            // 1.WWW还没分配().2或者是请求分配了但是没资源
            if ( _bPendingWWW)
            {
                AddToPending(strName, callback, bScene, type);
                return;
            }
            // 不论是3或者4，出错了就什么都不加载或者匹配了
            if (_bError)
            {
                AddToErrorList(callback);
                return;
            }

            if ( ! _bDone )   //3. _www.isDone == false //4.万一.wwww为NULL()，是压根没加载，还是压根不应该加载（有时候中断下载也会没有）
            {
                AddToPending(strName, callback, bScene, type);
                return;
            }

            // 5.文件下载好了.但是资源没匹配到.
            AddToAssetReq(strName, callback, bScene, type);
        }

        void AddToErrorList(ResNotify callback)
        {
            // Callbacks here receive a null asset on the next Update that flushes the error list.
            _errCallbacks.Add(callback);
        }

        void UpdateErrorList()
        {
            if (_errCallbacks.Count > 0)
            {
                ResNotify.CallResNotify(_errCallbacks, null);
            }
        }

        /// <summary>
        /// Requests for the same name and type share one PendingReq; the bScene of the first
        /// request is kept for all later ones.
        /// </summary>
        void AddToPending(string strName, ResNotify callback, bool bScene, System.Type type)
        {
            PendingReq req;
            if ( ! Pending_TryGetValue( strName, type, out req) )
            {
                req = new PendingReq();
                req.strName = strName;
                req.bScene = bScene;
                req.type = type;
                _pendings.Add(req);
            }
            // Callbacks accumulate in request order on the shared PendingReq.
            req.AddCallback(callback);
        }

        void AddPendingToReq()
        {
            List<ResNotify> callbacks;
            foreach (PendingReq req in _pendings)
            {
                // Each callback of a shared request is added separately; AddToAssetReq merges them
                // back into one AssetInAB because they share name and type.
                callbacks = req.GetCallbacks();
                for (int i = 0; i < callbacks.Count; i++)
                    AddToAssetReq(req.strName, callbacks[i], req.bScene, req.type);
            }
            // Cleared after the loop, so the list is not changed while it is enumerated.
            _pendings.Clear();
        }

        void AddPendingToError()
        {
            List<ResNotify> callbacks;
            foreach (PendingReq req in _pendings)
            {
                callbacks = req.GetCallbacks();
                foreach (ResNotify cb in callbacks)
                {
                    AddToErrorList(cb);
                }
            }
            _pendings.Clear();
        }

        void AddToAssetReq(string strName, ResNotify callback, bool bScene, System.Type type)
        {
            AssetInAB asset;
            if ( ! Asset_TryGetValue(strName, type, out asset) )
            {
                // An auto-release bundle is unloaded after its first asset finishes, so a second,
                // different asset is refused with an error callback instead of being loaded.
                if (_bCanAutoReleaseWWW && _assets.Count > 0)
                {
                    Debug.LogError("Multi Asset in a AutoReleaseWWW AB! url:" + _url);
                    AddToErrorList(callback);
                    return;
                }
                asset = new AssetInAB( this );
                // The asset starts loading from _bundle right away, and its callbacks fire from
                // UpdateAssets.
                asset.Load(_bundle, strName, bScene, type);
                asset.AddCallback(callback);
                _assets.Add(asset);
            }
            else
            {
                // A repeated request joins the existing asset's callbacks instead of loading the
                // asset again.
                asset.AddCallback(callback);
            }
        }

        // 又妙的一笔 增加了一个 临时内存 存储来避免list发生变更修改的机制
        void UpdateAssets()
        {
            if (_assets.Count == 0)
            {
                return;
            }

            // Assets added while this pass runs are updated on the next call.
            for (int i = 0; i < _assets.Count; i++)
            {
                _listTemp.Add(_assets[i]);
            }

            for (int i = 0; i < _listTemp.Count; i++)
            {
                _listTemp[i].Update();
            }

            _listTemp.Clear();
        }

        void UpdateWWWPending()
        {
            if ( ! _bPendingWWW )
                return;

            if ( ! ABMgr.It.AllocWWWLoader() )
            {
                return;
            }
            _bPendingWWW = false;

            // As in Load, a WWW that cannot be created gives its slot back; the requests queued
            // meanwhile get their error.
            if ( ! LoadURL() )
            {
                ABMgr.It.FreeWWWLoader();
                AddPendingToError();
            }
        }

        void UpdateLoading()
        {
            // Nothing is polled once the bundle is done, including after a failed start.
            if (_bDone)
            {
                return;
            }

            // _www is null when LoadURL failed, and that case has already set _bDone.
            if (_www != null && _www.isDone)
            {
                OnWWWLoaded();
            }
        }

        /// <summary>
        /// A failed bundle only flushes its error callbacks, and a bundle waiting for a slot only
        /// retries the allocation. Otherwise the WWW is polled first, so a download that fails on
        /// this frame flushes its errors at once, and one that succeeds updates its assets in the
        /// same call.
        /// </summary>
        public void Update()
        {
            if (_bError)
            {
                UpdateErrorList();
                return;
            }

            if (_bPendingWWW)
            {
                UpdateWWWPending();
                return;
            }

            UpdateLoading();

            if (_bError)
            {
                UpdateErrorList();
                return;
            }

            if (_bDone)
            {
                UpdateAssets();
            }
            // Flushes requests refused by AddToAssetReq or failed by UnloadObject.
            UpdateErrorList();
        }

        public bool CanResExpire()
        {
            // All checks must pass. With no assets the loop rejects nothing, so a finished,
            // cooled-down bundle with no pending requests expires; for example, a bundle
            // downloaded at Time.time 10 cannot expire before 18.88.
            if ( ! _bDone )
            {
                return false;
            }

            if ( _pendings.Count > 0)
            {
                return false;
            }

            if ( Time.time - _fWWWLoadOverTime < UNLOAD_CD )
            {
                return false;
            }
        
            foreach (AssetInAB asset in _assets)
            {
                if ( ! asset.CanUnload() )
                {
                    return false;
                }
            }
            return true;
        }

        bool Asset_TryGetValue(string strName, System.Type type, out AssetInAB asset)
        {
            // Linear search in insertion order; a null type acts as a wildcard, so the first asset
            // with that name wins.
            for( int i = 0; i < _assets.Count; i++ )
            {
                if (strName == _assets[i].Name)
                {
                    if (type == null || type == _assets[i].Type)
                    {
                        asset = _assets[i];
                        return true;
                    }
                }
            }
            asset = null;
            return false;
        }

        bool Pending_TryGetValue(string strName, System.Type type, out PendingReq req)
        {
            for (int i = 0; i < _pendings.Count; i++)
            {
                // Unlike Asset_TryGetValue, the type must match exactly here, and null only
                // matches null.
                if (strName == _pendings[i].strName && type == _pendings[i].type)
                {
                    req = _pendings[i];
                    return true;
                }
            }
            req = null;
            return false;
        }

        public void UnloadObject(string strName)
        {
            // 把含有strName的 asset/pending 失败 回调出去
            // 1.等待中的找到strName的，将它发起的加载请求回复失败
            int i = 0; 
            PendingReq req;
            // The index advances only when nothing was removed, so the element that slides into
            // slot i is still checked.
            while (i < _pendings.Count)
            {
                req = _pendings[i];
                if (req.strName == strName)
                {
                    List<ResNotify> callbacks = req.GetCallbacks();
                    foreach (ResNotify cb in callbacks)
                    {
                        AddToErrorList(cb);
                    }
                    _pendings.Remove(req);
                }
                else
                {
                    i++;
                }
            }

            // Before the download finishes there are no assets to unload.
            if ( !_bDone )
                return;

            // 2.正在申请的 找到strName的，卸掉它
            i = 0;
            AssetInAB asset;
            while (i < _assets.Count)
            {
                asset = _assets[i];
                // Assets that are still loading or have callbacks waiting stay in the list, and a
                // later call can remove them.
                if (asset.Name == strName && asset.CanUnload())
                {
                    asset.Unload();
                    _assets.Remove(asset);
                }
                else
                {
                    i++;
                }
            }
        }

        public bool CheckNeedUnloadAll()
        {
            // Only a bundle that downloaded successfully, has cooled down for UNLOAD_CD, and holds
            // no assets or pending requests qualifies; a failed bundle is never reported.
            if (!_bDone)
                return false;

            if (_bError)
                return false;

            if (Time.time - _fWWWLoadOverTime < UNLOAD_CD)
                return false;

            if (_assets.Count == 0 && _pendings.Count == 0)
                return true;
            return false;
        }

        public void UnloadAll()
        {
            Log.Log.Asset.Print("UnloadAll:" + _url);
            // 1.刚加载的时候就加载错误
            if (_bError)
            {
                return;
            }
            // 2.正在加载的情况 - 释放掉WWW
            // A bundle still waiting for a slot (or queued for reload) holds none to give back.
            if (!_bDone && !_bPendingWWW)
            {
                // A bundle that is still downloading holds a slot, so the slot is returned here.
                ABMgr.It.FreeWWWLoader();
            }
            UnloadBundle();
        }

        void UnloadBundle()
        {
            // Marking the bundle as released first lets CheckReloadAB download it again for a new
            // asset.
            _bWWWUnloaded = true;
            Log.Log.Asset.Print("UnloadWWW:" + _url);
            if (_bundle != null )  // *重要*！这个不为空是因为 这个资源加载的时间太长，被卸载掉了，但是main AB又成功加载了
            {
                // Unload(false) frees the bundle's data but leaves objects already loaded from it
                // in memory.
                _bundle.Unload(false);
                _bundle = null;
            }
            if (_www != null)
            {
                _www.Dispose();
                _www = null;
            }
        }

        bool IsBeDepend()
        {
            // Converts the full URL back to a relative one; FullUrlToUrl finds it only if it was
            // registered through UrlToFullUrl.
            var relUrl = Singleton<ABUrlDB>.It.FullUrlToUrl(_url);
            return Singleton<SAssetBundleMgr>.It.df.IsBeDepend(relUrl);
        }
        
        public bool CheckAutoReleaseWWW()
        {
            // Releases at most once per download: auto-release must be allowed, an asset load must
            // have finished, and the bundle must not be released already.
            if ( ! _bCanAutoReleaseWWW  || ! _bAssetLoadOver || _bWWWUnloaded)
            {
                return false;
            }

            UnloadBundle();
            return true;
        }

        void CheckReloadAB(string strName, System.Type type)
        {
            AssetInAB asset;
            // Only a released, finished bundle that lacks the requested asset is reloaded; assets
            // already loaded keep serving their requests from memory.
            if (_bWWWUnloaded && _bDone && !Asset_TryGetValue(strName, type, out asset))
            {
                // 主AB的wwww已经卸载
                // 并且loadAB已经完成
                // 再请求加载其内部的AB资源[它的主ab第一次加载的时候没有加载！！如果已经加载这个句if判断不会成立]
                _bPendingWWW = true;
                // Back to pending, so the next Update or a freed slot restarts the download
                // through UpdateWWWPending; assets loaded earlier stay in _assets.
                _bWWWUnloaded = false;
                _bDone = false;
                _bAssetLoadOver = false;
                Log.Log.Asset.Print("Reload AB:{0}", _url);
            }
        }

        public bool NeedUpdateImmediately()
        {
            // Lets ABMgr.UpdateEachFrame skip idle bundles, meaning bundles that are finished,
            // have no errors waiting, and have no busy asset.
            if (!_bDone)
                return true;
            if (_bPendingWWW)
                return true;
            if (_bError && _errCallbacks.Count > 0)
                return true;
            for (int i = 0; i < _assets.Count; i++)
            {
                if (_assets[i].NeedUpdateImmediately())
                {
                    return true;
                }
            }
            return false;
        }
    }
}

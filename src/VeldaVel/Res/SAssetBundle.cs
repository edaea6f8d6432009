/*
 * Loads a bundle path together with the bundles it depends on, using DependFile entries.
 * SAssetBundleMgr.LoadRes loads directly if the path is already cached or has no dependency entry.
 * Otherwise it starts an SAssetBundleLoadReq, which requests and locks each dependency through
 * LoadRes again, then loads the main bundle once every dependency has notified. When the main
 * bundle notifies, the dependencies are unlocked and the caller's notify runs. The manager's
 * Update polls pending requests each frame and drops those that reached AllOK.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using VeldaVel.Log;
using VeldaVel.AB;

namespace VeldaVel.Res
{
  public class SAssetBundleLoadReq
  {
    /// <summary>
    /// States run Prepare, LoadDepend, LoadMain, AllOK; AllOK is set once the main load is issued,
    /// not when it completes.
    /// </summary>
    enum eState
    {
      State_Prepare,
      State_LoadDepend,
      State_LoadMain,
      State_AllOK,
    }

    eState _state;
    /// <summary>
    /// Selects a scene load in LoadMain; the constructor sets it false.
    /// </summary>
    bool _bMainScene;
    string _main;
    string _mainName;
    ResNotify _notify;
    System.Type _type;
    ResCategory _category;
    /// <summary>
    /// Outstanding dependency count, decremented by each OnDependLoaded.
    /// </summary>
    int _nDependReq;
    /// <summary>
    /// When set, LoadMain locks the main resource right after requesting it.
    /// </summary>
    bool _bNeedLock;
    bool _bLocked;
    BaseRes _mainRes;

    List<ISResProxy> _deps= new List<ISResProxy>();

    public SAssetBundleLoadReq ()
	  {
      _bMainScene = false;
      _bNeedLock = false;
      _bLocked = false;
      _mainRes = null;
	  }
    void SetState(eState s)
    {
      _state = s;
    }
    public bool IsOver ()
    {
      return _state == eState.State_AllOK;
    }
    /// <summary>
    /// Locks or unlocks only on a change and only if a main resource exists, so repeated calls keep
    /// the count balanced.
    /// </summary>
    void LockMain(bool bLock)
    {
      if(bLock)
      {
        if(!_bLocked && _mainRes != null)
        {
          _mainRes.Lock();
          _bLocked = true;
        }
      }
      else
      {
        if(_bLocked && _mainRes != null)
        {
          _mainRes.Unlock();
          _bLocked = false;
        }
      }
    }

    public void LoadRes(ResCategory category, string path, ResNotify notify, System.Type type)
    {
      _state = eState.State_Prepare;
      _category = category;
      _main = path;
      _notify = notify;
      _type = type;


      // With no DependFile entry, the name is derived from the path and the main bundle loads at
      // once.
      DFAssetEx asset = Struct.Singleton<SAssetBundleMgr>.It.df.FindAsset(path);
      if(asset == null) //error
      {
        //some special
        _mainName = Struct.Singleton<SAssetBundleMgr>.It.GetNameFromPath(_main);
        LoadMain();
        return;
      }

      _mainName = asset.name;
      LoadAllDepend(asset);
    }

    void LoadAllDepend(DFAssetEx asset)
    {
      SetState(eState.State_LoadDepend);
      // A null or empty dependency list goes straight to the main load.
      if(asset.dependencise == null)
      {
        LoadMain();
        return;
      }
      // The count is set before any request, so a dependency that notifies during the loop
      // decrements the full total.
      _nDependReq = asset.dependencise.Count;
      if(_nDependReq == 0)
      {
        LoadMain();
        return;
      }
      Log.Log.Asset.Print("Res:{0} depends:{1}", asset.name, _nDependReq);
      _deps.Clear();
      //load each dependence and add dependence on this asset
      for (int i = 0; i< _nDependReq; i++)
      {
        string path = asset.dependencise[i].path;
        Log.Log.Asset.Print(" dep:{0}", path);

        // Dependencies load into the "other" category whatever the request's category, each
        // reporting back through DependResNotify and staying locked until UnlockAllDeps.
        ISResProxy res = Struct.Singleton<SAssetBundleMgr>.It.LoadRes(Struct.Singleton<ResCategoryMgr>.It.other, path, new DependResNotify(this), typeof(UnityEngine.Object));
        res.Lock();
        _deps.Add(res);
      }
    }
    //
    //notify called from dependce
    public void OnDependLoaded()
    {
      // Example: two dependencies give 2; the first call leaves 1, the second 0, which loads the
      // main bundle.
      _nDependReq--;
      if (  IsAllDependReady())
      {
        SetState(eState.State_LoadMain);
        LoadMain();
      }
    }

    void UnlockAllDeps()
    {
      for (int i = 0; i < _deps.Count; i++)
      {
        _deps[i].Unlock();
      }
      // Clearing stops a second OnMainLoaded from unlocking again.
      _deps.Clear();
    }

    //
    // all depend is loaded
    bool IsAllDependReady()
    {
      return _nDependReq <= 0;
    }

    void LoadMain()
    {
      string url = Struct.Singleton<SAssetBundleMgr>.It.MakePath(_main);
      if(_bMainScene){
        _mainRes = _category.LoadStreamingScene(url, _mainName, new MainResNotify(this));
      }else{
        _mainRes = _category.LoadStreamingRes(url, _mainName, new MainResNotify(this), _type);
      }
      if (_bNeedLock)
        LockMain(true);
      // The manager may drop this request on its next Update while the main bundle is still
      // loading; completion arrives through MainResNotify.
      SetState(eState.State_AllOK);
    }

    //
    //
    public void OnMainLoaded(UnityEngine.Object objLoaded)
    {
      Log.Log.Asset.Print("SRes:{0} ret", _main);
      // Dependencies are unlocked before the caller is notified, even with no notify.
      UnlockAllDeps();
      if(_notify == null)
        return;
      _notify.OnResNotify(objLoaded);
    }

    public void Update()
    {
      // Re-issues the main load; since LoadMain always ends in AllOK this happens at most once.
      if (_state == eState.State_LoadMain)
        LoadMain();
    }
  }




  public class SAssetBundleMgr :Struct.Singleton<SAssetBundleMgr>
  {
    DependFile _df = new DependFile();
    public DependFile df{get{
        return _df;
      }}
    bool ExsitInResourcesMgr(string path, System.Type type)
    {
      // Same name and URL derivation as the load paths, so the check finds the key a load would
      // use; a hit is also marked used.
      string name = GetNameFromPath(path);
      string url= Struct.Singleton<SAssetBundleMgr>.It.MakePath(path);
      BaseRes res= ResourcesMgr.It.FindBundleRes(url, name, type);
      return res != null;
    }

    ISResProxy LoadDirectly(ResCategory category, string path, ResNotify notify, System.Type type)
    {
      Log.Log.Asset.Print("Load Res:{0} directly", path);
      string name = GetNameFromPath(path);
      path = Struct.Singleton<SAssetBundleMgr>.It.MakePath(path);

      return new SResProxy_Res(category.LoadStreamingRes(path, name, notify, type));
    }


    ISResProxy LoadNoDepend(ResCategory category, string path, ResNotify notify, System.Type type)
    {

      Log.Log.Asset.Print("Load Res:{0} no depends", path);
      string name = GetNameFromPath(path);
      path = Struct.Singleton<SAssetBundleMgr>.It.MakePath(path);

      return new SResProxy_Res(category.LoadStreamingRes(path, name, notify, type));
    }
    //
    // change AssetBundle to assetbundles
    //
    //1. if asset loaded , add to category, and return proxy(Lock,Unlock)
    //2. if asset not loaded, 
    //    load depend , [Notify onDependLoaded], OnDependLoaded, 
    //                                          (loaded: add to category, Unlock)
    //
    //   load main    ,[Notify onMainLoaded], OnMainLoaded, 
    //                                          (loaded: add to category,Unlock All depends) 
    public ISResProxy LoadRes(ResCategory category, string path, ResNotify notify, System.Type type)
    {
      // Order: cached first, then no dependency entry, then a full dependency request.
      if( ExsitInResourcesMgr(path, type))
      {
        return LoadDirectly(category, path, notify, type);
      }
      DFAssetEx asset = Struct.Singleton<SAssetBundleMgr>.It.df.FindAsset(path);
      if (asset == null)
      {
        return LoadNoDepend(category, path, notify, type);
      }
      // The request starts loading at once and is kept for polling in Update.
      SAssetBundleLoadReq req = new SAssetBundleLoadReq();
      req.LoadRes(category, path, notify, type);
      _reqs.Add(req);
      return new SResProxy_SAsset(req);
    }

    //
    // Path must be file name style like 'hunan/shendu'
    //
    public string GetNameFromPath(string path)
    {
      return ResUtil.GetNameFromPath(path);
    }

    public string MakePath(string path)
    {
      return ResUtil.MakePath(path);
    }

    //
    //
    // Update changes
    //

    List<SAssetBundleLoadReq> _reqs = new List<SAssetBundleLoadReq>();
    public void Update()
    {
      // The index advances only when nothing is removed, so no request is skipped.
      for (int i = 0; i < _reqs.Count; )
      {
        SAssetBundleLoadReq req = _reqs[i];
        req.Update();
        if (req.IsOver())
          _reqs.RemoveAt(i);
        else
          i++;
      }
    }
  }
}

/*
 * Caches loaded bundle resources by a key built from URL, name and type, and computes per-platform
 * data folders once when the lazily created singleton is built, creating the WTF and UData folders
 * at that time. Loads go through LoadBundleRes, which reuses a cached BundleRes or asks ABMgr for
 * a bundle and wraps it. Update must be called every frame: per-frame work is forwarded to ABMgr
 * and SAssetBundleMgr. Every 1.88 seconds it also updates ABMgr and ResCategoryMgr, releases
 * expired resources and, after a settable delay and at most every 10 seconds, unloads unused
 * bundles and assets. Registered filters hear the id of each freed resource.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;


namespace VeldaVel.Res
{
  public class ResourcesMgr
  {

    /// <summary>
    /// Seconds between the slower housekeeping passes in Update; CheckNeedUpdate counts
    /// _updateDelay down by frame time toward it.
    /// </summary>
    const float UPDATE_INTERVAL = 1.88f;
    private float _updateDelay = 0f;

    /// <summary>
    /// Absolute Time.time before which a non-forced CheckCleanUnusedABs does nothing.
    /// </summary>
    float _fCheckDelay = 0;
    /// <summary>
    /// Time.time of the last non-forced clean, used to keep a 10-second gap between them.
    /// </summary>
    float _fLastCheck = 0;
    /// <summary>
    /// Counts removals since the last CleanUnusedABs, which resets it to zero.
    /// </summary>
    int _iResFreed = 0;
    /// <summary>
    /// When false, Update skips both expiry release and non-forced cleaning; FreeAllExpiredRes and
    /// forced checks ignore it.
    /// </summary>
    bool _bPermitUnloadUnusedAssets = true;

    /// <summary>
    /// The constructor assigns _instance itself, so the discarded new expression is enough; first
    /// access also computes paths and creates folders on disk.
    /// </summary>
    public static ResourcesMgr It {get{
      if (_instance == null)
          new ResourcesMgr();
      return _instance;
    }}
    private string _rootPersistentDataPath;
    private string _PersistentDataPath;


    private static string initGetRootPersistentDataPath()
    {
      string ret;
      // Editor uses the folder above Assets, desktop players go two levels above the data folder,
      // and mobile and all other platforms use persistentDataPath.
      switch (Application.platform)
      {
      case RuntimePlatform.OSXEditor:
      case RuntimePlatform.WindowsEditor:
        ret = UnityEngine.Application.dataPath + "/../";
        break;
      case RuntimePlatform.OSXPlayer:
      case RuntimePlatform.WindowsPlayer:
        ret = UnityEngine.Application.dataPath + "/../../";
        break;
      case RuntimePlatform.IPhonePlayer:
      case RuntimePlatform.Android:
        ret = UnityEngine.Application.persistentDataPath;
        break;
      default:
        ret = Application.persistentDataPath;
        break;
      }
      if (ret.Length == 0)
      {
        return string.Empty;
      }
      // A trailing slash is ensured so callers can append file names directly; an empty path is
      // returned as is.
      if (ret[ret.Length - 1] != '/')
         ret += '/';

      return ret;
    }
    private static string initGetPersistentDataPath()
    {
      // Example: an editor root of ".../Assets/../" gives ".../Assets/../UData/".
      return initGetRootPersistentDataPath() + "UData/";
    }

    /// <summary>
    /// Reads the value cached at construction, so the platform is not queried again.
    /// </summary>
    public static string GetRootPersistentDataPath()
    {
      return It.ItGetRootPersistentDataPath();
    }




    public string ItGetRootPersistentDataPath()
    { return _rootPersistentDataPath; }

    public static string GetPersistentDataPath()
    {
       return It.ItGetPersistentDataPath();
    }

    public string ItGetPersistentDataPath()
    {
      return _PersistentDataPath;
    }



    public static string GetABFullNameInExternPath(string strFileName)
    {
      StringBuilder sb = new StringBuilder(255);
      sb.AppendFormat("file://{0}{1}", GetPersistentDataPath(), strFileName);
      string strRet = sb.ToString();
      //for ipad
      strRet = strRet.Replace(" ", "%20");
      return strRet;
    }
    /// <summary>
    /// Plain file-system path under UData, without scheme or escaping.
    /// </summary>
    public static string GetFullNameInExternPath(string strFileName)
    {
      StringBuilder sb = new StringBuilder(255);
      sb.AppendFormat("{0}{1}", GetPersistentDataPath(), strFileName);
      return sb.ToString();
    }

    public static string RootGetFullNameInExternPath(string strFileName)
    {
      StringBuilder sb = new StringBuilder(255);
      sb.AppendFormat("{0}{1}", GetRootPersistentDataPath(), strFileName);
      return sb.ToString();
    }

    /// <summary>
    /// Path in the WTF folder that sits beside UData under the root.
    /// </summary>
    public static string WTFGetFullNameInExternPath(string strFileName)
    {
      StringBuilder sb = new StringBuilder(255);
      sb.AppendFormat("{0}WTF/{1}", GetRootPersistentDataPath(), strFileName);
      return sb.ToString();
    }


    /// <summary>
    /// Notifies filters in the order they were added.
    /// </summary>
    void CallFilterOnResFreed(int idRes)
    {
    if (_filters.Count == 0)
        return;
    for(int i= 0; i<_filters.Count; i++)
    {
      _filters[i].OnResFreed(idRes);
    }
    }

    /// <summary>
    /// An existing entry with the same key is overwritten without being unloaded.
    /// </summary>
    void AddRes(string strPath, BaseRes res)
    {
      _dictRes[strPath] = res;
    }

    /// <summary>
    /// A hit calls SetUsed, so a lookup alone counts as use; a miss returns null.
    /// </summary>
    public BaseRes FindRes(string strPath)
    {
      BaseRes cur;
      if(_dictRes.TryGetValue(strPath, out cur)){
        cur.SetUsed();
        return cur;
      }
      return null;
    }


    /// <summary>
    /// The resource is detached and unloaded before its key is removed and filters are notified.
    /// </summary>
    void RemoveRes(string key, BaseRes res)
    {
      ReleaseRes(res);
      _dictRes.Remove(key);
      CallFilterOnResFreed(res.nID);
      _iResFreed++;
    }

    void ReleaseRes(BaseRes res)
    {
      res.RemoveFromCategory();
      res.Unload();
    }
    //
    // simple load is used of system resources
    //
    public UnityEngine.Object LoadLocalPrefab(string strPath, eResLifeType life = eResLifeType.lifetype_delay)
    {
      // Goes straight to Resources.Load; the result never enters _dictRes.
      return Resources.Load(strPath);
    }

    /// <summary>
    /// Asset and scene wrappers over LoadBundleRes; the scene form passes a null type.
    /// </summary>
    public BaseRes LoadStreamingRes(string path, string name, ResNotify notify, System.Type type, eResLifeType life = eResLifeType.lifetype_delay)
    {
      return LoadBundleRes(path, name, notify, type, false, life);
    }
    public BaseRes LoadStreamingScene(string path, string name, ResNotify notify, eResLifeType life = eResLifeType.lifetype_delay)
    {
      return LoadBundleRes(path, name, notify, null, true, life);
    }




    /// <summary>
    /// Cache key: url + "/[name]" for scenes, or url + "/[name" + full type name + "]". Example:
    /// "u", "hero", GameObject gives "u/[heroUnityEngine.GameObject]".
    /// </summary>
    public string BuildBundleString(string url, string name, System.Type t)
    {
      StringBuilder sbFullName = new StringBuilder(url, 255);
      if (t == null) //for local scene, try with [name]
      {
        sbFullName.AppendFormat("/[{0}]", name);
      }
      else
      {
        sbFullName.AppendFormat("/[{0}{1}]", name, t.ToString());
      }
      return sbFullName.ToString();
    }
    AB.AB LoadAB(string url, string name, ResNotify notify, System.Type type, bool bScene)
    {
      if(bScene)
        return AB.ABMgr.It.LoadABScene(url, name, notify);
      return AB.ABMgr.It.LoadAB(url, name, notify, false, type);
    }

    public BaseRes FindBundleRes(string url, string name, System.Type t)
    {
      // FindRes marks a hit as used.
      string sbFullName = BuildBundleString(url, name, t);
      return FindRes(sbFullName);
    }
    //type = null bscene
    public BaseRes LoadBundleRes(string url, string name, ResNotify notify, System.Type type, bool bScene= false, eResLifeType life = eResLifeType.lifetype_delay)
    {
      // The same url, name and type always map to the same cache entry.
      string sbFullName = BuildBundleString(url, name, type);
      BaseRes baseRes  = FindRes(sbFullName);
      BundleRes brRes;
      // On a hit LoadAB is still called with the notify, then the new life is applied and the
      // cached BundleRes is handed to the notify.
      if (baseRes != null){
        brRes = baseRes as BundleRes;
        //need  update the dependence
        LoadAB(url, name, notify, type, bScene);
        baseRes.ChangeResLife(life);
        baseRes.SetUsed();
        if(notify !=null)
            notify.res = brRes;
        return baseRes;
      }

      AB.AB ab = LoadAB(url, name, notify, type, bScene);
      // A null bundle means nothing is cached and the notify is left untouched.
      if (ab == null) return null;
      brRes = new BundleRes();
      brRes.Init( ab, name, type);
      AddRes(sbFullName, brRes);
      if(notify!=null)
        notify.res = brRes;
      brRes.ChangeResLife(life);
      return brRes;
    }
    //
    //--------------update---------

    bool CheckNeedUpdate()
    {
      // Example: at 60 fps about 113 frames pass between true results; the counter resets to the
      // full interval, dropping any overshoot.
      _updateDelay -= Time.deltaTime;
      if (_updateDelay <= 0f)
      {
          _updateDelay = UPDATE_INTERVAL;
          return true;
      }
      return false;
    }
    //
    // for MonoMain 
    //
    public void Update()
    {
      // Per-frame work runs before the throttle check.
      AB.ABMgr.It.UpdateEachFrame();
      Struct.Singleton<SAssetBundleMgr>.It.Update();
      if (!CheckNeedUpdate())
        return;
      // Throttled order: bundle manager, categories, expiry release, then bundle cleanup.
      AB.ABMgr.It.Update();
      Struct.Singleton<ResCategoryMgr>.It.Update();
      ReleaseExpiredRes();
      CheckCleanUnusedABs();
    }

    void ImplReleaseExpiredRes()
    {
      // Keys are collected first because removing from the dictionary inside foreach would throw.
      List<string> RemoveKeys = new List<string>();
      foreach (KeyValuePair<string, BaseRes> item in _dictRes)
      {
        if(item.Value.IsExpired())
          RemoveKeys.Add(item.Key);
      }
      for (int i = 0; i< RemoveKeys.Count; i++){
        string key = RemoveKeys[i];
        Log.Log.Asset.Print("ToRelease Res:" + key);
        BaseRes res = _dictRes[key];
        RemoveRes(key, res);
      }
    }

    //
    // 释放过期资源，如果不需要就不做
    //

    void  ReleaseExpiredRes()
    {
      if (!_bPermitUnloadUnusedAssets)
            return;
      ImplReleaseExpiredRes();
    }
    public void OnLevelWasLoaded()
    {
      // Each cached resource gets the level-load callback before FreeAllExpiredRes checks expiry.
      foreach (KeyValuePair<string, BaseRes> item in _dictRes)
      {
        item.Value.OnLevelWasLoaded();
      }
      FreeAllExpiredRes();
      // A zero delay lifts any earlier hold-off; the 10-second gap still applies.
      SetCheckCleanUnusedAssetsDelay(0);
    }
    //
    //清除不用的场景AB
    public void SetCheckCleanUnusedAssetsDelay(float fDelay)
    {
      // Stored as absolute time: at Time.time 50 with fDelay 5, cleaning waits until 55.
      _fCheckDelay = Time.time + fDelay;
    }

    public void CheckCleanUnusedABs(bool bForce= false)
    {
      // Forced calls bypass the flag, delay and gap, and leave _fLastCheck unchanged.
      if (!bForce)
      {
        if(!_bPermitUnloadUnusedAssets ||
           (Time.time < _fCheckDelay)  ||
           (Time.time - _fLastCheck < 10))
          return;
        _fLastCheck = Time.time;
      }

      CleanUnusedABs();
    }
    void CleanUnusedABs()
    {
      // Resources.UnloadUnusedAssets runs only when ABMgr reports that it unloaded something.
      if (AB.ABMgr.It.CheckUnloadUnused())
      {
        Resources.UnloadUnusedAssets();
      }
      _iResFreed = 0;
    }
    /// <summary>
    /// Immediate release and clean, regardless of the permission flag and timers.
    /// </summary>
    public void FreeAllExpiredRes()
    {
      ImplReleaseExpiredRes();
      CleanUnusedABs();
    }

    ResourcesMgr ()
	  {
      // _instance is set first because the SurePath calls below reach RootGetFullNameInExternPath
      // through It, which would otherwise construct again.
      _instance = this;
      _rootPersistentDataPath = initGetRootPersistentDataPath();
      _PersistentDataPath = initGetPersistentDataPath();
      Util.PathUtil.SurePath(RootGetFullNameInExternPath("WTF/"));
      Util.PathUtil.SurePath(RootGetFullNameInExternPath("UData/"));
      _iResFreed = 0;
	  }
    /// <summary>
    /// Keys are BuildBundleString results.
    /// </summary>
    Dictionary<string, BaseRes> _dictRes= new Dictionary<string, BaseRes>();
    //
    // singleton
    static ResourcesMgr _instance = null;

    List<IResMgrFilter> _filters= new List<IResMgrFilter>();
    /// <summary>
    /// A filter added twice is notified twice per freed resource.
    /// </summary>
    public void AddResMgrFilter(IResMgrFilter filter)
    {
      _filters.Add(filter);
    }

  }
}

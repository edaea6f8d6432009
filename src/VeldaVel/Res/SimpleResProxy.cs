using UnityEngine;

namespace VeldaVel.Res
{
  //class in different type with same interface,must has same base? no.
  //
  public class SResProxy_Res :ISResProxy
  {
    BaseRes _res;
    public SResProxy_Res(BaseRes res)
    {
      _res = res;
    }
    public void Lock()
    {
      _res.Lock();
    }
    public void Unlock()
    {
      _res.Unlock();
    }
  }
  /// <summary>
  /// Lock and Unlock do nothing; SAssetBundleLoadReq locks and unlocks its own dependencies.
  /// </summary>
  public class SResProxy_SAsset :ISResProxy
  {
    SAssetBundleLoadReq _req;
    public SResProxy_SAsset(SAssetBundleLoadReq req)
    {
      _req = req;
    }
    public void Lock()
    {
    }
    public void Unlock()
    {
    }
  }
}

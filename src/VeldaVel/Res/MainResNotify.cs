/*
 * Forwards a finished main load, with its object, to the request's OnMainLoaded, and does nothing
 * when created with a null request.
 */
using UnityEngine;

namespace VeldaVel.Res
{
    //主资源加载通知
    public class MainResNotify : ResNotify
    {
        SAssetBundleLoadReq _req;
        public MainResNotify(SAssetBundleLoadReq req)
        {
            _req = req;
        }

        public override void OnResNotify(UnityEngine.Object objLoaded)
        {
 	        if(_req!=null)
  		        _req.OnMainLoaded(objLoaded);
        }
    }
}

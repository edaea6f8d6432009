/*
 * Forwards a finished dependency load to its request's OnDependLoaded and ignores the loaded
 * object.
 */
using UnityEngine;

namespace VeldaVel.Res
{
    //依赖资源加载通知
    public class DependResNotify : ResNotify
    {
        SAssetBundleLoadReq _req;
        public DependResNotify(SAssetBundleLoadReq req)
        {
            _req = req;
        }

        public override void OnResNotify(UnityEngine.Object objLoaded)
        {
            _req.OnDependLoaded();
        }
    }
}

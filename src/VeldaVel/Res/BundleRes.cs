/*
 * Resource backed by a named, typed asset in the _bundle object given to Init. IsReady and Unload
 * ask that object, so Init must be called before them. OnLoadOver stores the loaded asset and
 * marks it done.
 */
using UnityEngine;
using VeldaVel.AB;

namespace VeldaVel.Res
{
    public class BundleRes : BaseRes
    {
        private VeldaVel.AB.AB _bundle;//AB包
        private System.Type _type;//类型
        private string _name;//资源文件名
        private UnityEngine.Object _asset;
        private bool _bDone = false;//是否好了

        public BundleRes()
        {
        }

        public void Init(VeldaVel.AB.AB ab, string name, System.Type type)
        {
            _bundle = ab;
            _name = name;
            _type = type;
        }

        public void OnLoadOver(UnityEngine.Object asset)
        {
            _asset = asset;
            _bDone = true;
        }

        public VeldaVel.AB.AB GetBundle()
        {
            return _bundle;
        }

        public override bool IsReady()
        {
            return _bundle.ObjectIsReady(_name, _type);
        }

        public override void Unload()
        {
            _bundle.UnloadObject(_name);
        }

        public override bool IsExpired()
        {
            // Expires only when the base rules agree and _bundle, if set, allows it through
            // CanResExpire. A null _bundle does not block expiry.
            if (base.IsExpired())
            {
                if (_bundle != null && !_bundle.CanResExpire())
                    return false;
                return true;
            }
            return false;
        }
    }
}

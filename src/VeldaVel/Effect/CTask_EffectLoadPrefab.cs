using VeldaVel.Base.Effect;
using VeldaVel.Res;
using UnityEngine;

namespace VeldaVel.Effect
{
    public class CTask_EffectLoadPrefab : IdleTask
    {
        private string _path;
        private BaseEffect _effect;

        /// <summary>
        /// Takes its own reference so the effect stays alive until the task runs.
        /// </summary>
        public CTask_EffectLoadPrefab(string strPath, BaseEffect effect)
        {
            _path = strPath;
            _effect = effect;
            _effect.AddRef();
        }

        public override void Execute()
        {
            // Releases the task's reference. A result of 0 means nothing else holds the effect, so
            // the load is skipped.
            if (_effect.Free() == 0)
            {
                return;
            }

            var go = ResourcesMgr.It.LoadLocalPrefab(_path, eResLifeType.lifetype_delay) as GameObject;
            var eff = _effect as BaseObjectEffect;
            // A prefab that failed to load, or an effect that holds no object, is skipped before an
            // instance is made, so none is left in the scene without an owner.
            if (go == null || eff == null)
            {
                return;
            }
            var instance = Object.Instantiate(go) as GameObject;
            eff.effect = instance;
            eff.Bind();
        }
    }
}

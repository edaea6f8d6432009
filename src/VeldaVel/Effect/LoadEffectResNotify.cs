/*
 * Receives the loaded resource for one effect and turns it into a bound instance. The constructor
 * adds a reference to the effect so it stays alive while loading. OnResNotify releases that
 * reference and, unless Free returns 0, instantiates the prefab at the effect's start position and
 * rotation, assigns it and binds. Any exception on the way destroys the partly made instance.
 */
using VeldaVel.Base.Effect;
using VeldaVel.Res;
using UnityEngine;

namespace VeldaVel.Effect
{
    public class LoadEffectResNotify : ResNotify
    {
        private BaseEffect m_effect;

        public LoadEffectResNotify(BaseEffect effect)
        {
            m_effect = effect;
            m_effect.AddRef();
        }

        public override void OnResNotify(Object objLoaded)
        {
            // Releases the reference taken in the constructor; a result of 0 drops the load
            // without creating anything.
            if (m_effect.Free() == 0)
            {
                return;
            }

            var prefab = objLoaded as GameObject;
            if (prefab == null)
            {
                return;
            }

            GameObject instance = null;
            try
            {
                // If the effect is not a BaseObjectEffect, eff is null and the call throws before
                // any instance exists, so the catch has nothing to destroy.
                var eff = m_effect as BaseObjectEffect;
                instance = Object.Instantiate(prefab, eff.GetStartPos(), eff.GetStartRot()) as GameObject;
                eff.effect = instance;
                eff.Bind();
            }
            catch (System.Exception)
            {
                if (instance != null)
                {
                    Object.Destroy(instance);
                }
            }
        }
    }
}

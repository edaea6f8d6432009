/*
 * Default engine plugin whose AddParticleScaler hook does nothing until overridden.
 */
using UnityEngine;

namespace VeldaVel.Engine
{
    public class BaseEnginePlugin
    {
        public virtual void AddParticleScaler(Transform effect)
        {
        }
    }
}

/*
 * Abstract hook for per-character behaviour, whose empty virtual Attach, Detach and Update
 * subclasses override.
 */
#region

using VeldaVel.Base.Effect;
using UnityEngine;

#endregion

namespace VeldaVel.Char
{
    public abstract class BaseCharAttach
    {
        public virtual void Attach(GameChar c)
        {
        }

        public virtual void Detach()
        {
        }

        public virtual void Update()
        {
        }
    }
}

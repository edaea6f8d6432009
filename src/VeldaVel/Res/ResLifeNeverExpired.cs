/*
 * Life policy that never expires and ignores use and scene loads. It ranks 999, the top value, so
 * eviction picks it only when nothing ranks lower.
 */
using UnityEngine;

namespace VeldaVel.Res
{
    public class ResLifeNeverExpired : BaseResLife
    {
        public ResLifeNeverExpired(BaseRes res)
            : base(res)
        {
        }

        public override void SetUsed()
        {
        }

        public override bool IsExpired()
        {
            return false;
        }

        public override void OnLevelWasLoaded()
        {
        }

        public override int GetPriorityValue()
        {
            return 999;
        }
    }
}

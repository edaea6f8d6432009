/*
 * Life policy that reports expired at once, which marks the resource for release. Using the
 * resource again before it is released switches it back to the delay life with a fresh 180-second
 * timer.
 */
using UnityEngine;

namespace VeldaVel.Res
{
    //立即过期
    public class ResLifeToRelease : BaseResLife
    {
        public ResLifeToRelease(BaseRes res)
            : base(res)
        {
        }

        public override void SetUsed()
        {
            if (_res == null)
                return;
            _res.ChangeResLife(eResLifeType.lifetype_delay);
        }

        public override bool IsExpired()
        {
            return true;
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

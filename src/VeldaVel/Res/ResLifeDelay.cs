/*
 * Life policy that expires a resource 180 seconds after it is created or last marked used. Its
 * priority is the whole seconds left, truncated toward zero: 42.7 s left gives 42. Once expired,
 * the value turns negative, so stale resources are evicted first.
 */
using UnityEngine;

namespace VeldaVel.Res
{
    //固定生命时间
    public class ResLifeDelay : BaseResLife
    {
        private const float constResLifeTime = 180f;
        //结束时间
        private float _fToExpired = 0;

        public ResLifeDelay(BaseRes res) : base(res)
        {
            implSetUsed();
        }

        public override void SetUsed()
        {
            implSetUsed();
        }

        private void implSetUsed()
        {
            _fToExpired = Time.time + constResLifeTime;
        }

        public override bool IsExpired()
        {
            return Time.time >= _fToExpired;
        }

        public override void OnLevelWasLoaded()
        {
        }

        public override int GetPriorityValue()
        {
            float lifeTime = _fToExpired - Time.time;
            if (lifeTime > 900f)
                lifeTime = 900f;
            return (int)lifeTime;
        }
    }
}

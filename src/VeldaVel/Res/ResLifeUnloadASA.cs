/*
 * Life policy that lets a resource expire 8 seconds after it is first seen ready. The first
 * IsExpired call that finds IsReady true starts the timer and returns false. Later SetUsed calls
 * move the deadline to 8 seconds after that use. It ranks 999 for eviction.
 */
using UnityEngine;

namespace VeldaVel.Res
{
    public class ResLifeUnloadASA : BaseResLife
    {
        //经历时间
        const float fToRelease = 8f;
        private float _fToExpired;
        private bool _bTriggled = false;

        public ResLifeUnloadASA(BaseRes res) : base(res)
        {
        }

        public override void SetUsed()
        {
            _fToExpired = Time.time + fToRelease;
        }

        public override bool IsExpired()
        {
            if (!_res.IsReady())
                return false;

            if (!_bTriggled)
            {
                _bTriggled = true;
                _fToExpired = Time.time + fToRelease;
                return false;
            }
            return Time.time >= _fToExpired;
        }

        public override int GetPriorityValue()
        {
 		    return 999;
        }
    }
}

/*
 * Default life policy for a BaseRes: it never expires and ignores use and scene loads. Its
 * priority is 0, below every value the other policies give, so ResCategory evicts such resources
 * first.
 */
using UnityEngine;

namespace VeldaVel.Res
{
    public class BaseResLife
    {
        protected BaseRes _res;
        public BaseResLife(BaseRes res)
        {
            _res = res;
        }

        public virtual void SetUsed()
        {
        }

        //资源是否失效
        public virtual bool IsExpired()
        {
            return false;
        }

        //场景被加载
        public virtual void OnLevelWasLoaded()
        {
        }

        //优先值（多小资源使用先后序）
        public virtual int GetPriorityValue()
        {
            return 0;
        }

    }
}

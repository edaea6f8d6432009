/*
 * Groups resources under a capacity cap and chooses which to evict. The Load helpers forward to
 * ResourcesMgr and register any result here. When Update finds more entries than the capacity, it
 * evicts the excess one at a time, each time taking the entry with the lowest GetPriorityValue. A
 * negative capacity turns eviction off and always permits expiry.
 */
using UnityEngine;
using System.Collections.Generic;

namespace VeldaVel.Res
{
    //资源类型管理
    public class ResCategory
    {
        private string _name;
        private List<BaseRes> _reses = new List<BaseRes>();
        //容量
        private int _capacity = -1;
        private int _minCapacity = -1;

        public ResCategory(string name, int capacity)
        {
            _name = name;
            _capacity = capacity;
            _minCapacity = _capacity;
        }

        public bool IsNeedRemoveExpired()
        {
            if (_minCapacity < 0)
                return true;
            // With a capacity set, expiry is allowed only while the count exceeds it. For example,
            // capacity 2 with 2 entries keeps both from expiring.
            return _reses.Count > _minCapacity;
        }

        //添加资源
        public void AddRes(BaseRes res)
        {
            _reses.Add(res);
        }

        //移除资源
        public void RemoveRes(BaseRes res)
        {
            _reses.Remove(res);
        }

        //每帧执行
        public void Update()
        {
            CheckRelease();
        }

        private void CheckRelease()
        {
            if (_capacity < 0)
                return;

            if (_reses.Count <= _capacity)
                return;
            // Example: capacity 50 with 53 entries gives 3 evictions.
            int loopNum = _reses.Count - _capacity;
            for (int i = 0; i < loopNum; ++i)
            {
                ReleaseLeastPriorityRes();
            }
        }

        private void ReleaseLeastPriorityRes()
        {
            BaseRes res = null;
            int nMinPriority = 999;
            int resIndex = -1;
            for (int i = 0; i < _reses.Count; ++i)
            {
                // The first entry is taken as it is and only a strictly lower value replaces it,
                // so ties go to the earliest entry in the list.
                if (null==res || _reses[i].GetPriorityValue() < nMinPriority)
                {
                    res = _reses[i];
                    nMinPriority = _reses[i].GetPriorityValue();
                    resIndex = i;
                }
            }

            if (null == res)
                return;

            res.ChangeResLife(eResLifeType.lifetype_torelease);
            _reses.RemoveAt(resIndex);
            // The to-release life reports expired at once, and with _category cleared the category
            // check passes, so only a lock or a subclass rule can keep the resource.
            res.ClearCategory();
        }

        public BaseRes LoadStreamingRes(string path, string name, ResNotify notify, System.Type type, eResLifeType life = eResLifeType.lifetype_delay)
        {
            BaseRes res = ResourcesMgr.It.LoadStreamingRes(path, name, notify, type, life);
            if (null != res)
            {
                res.AddToCategory(this);
            }
            return res;
        }

        public BaseRes LoadStreamingScene(string path, string name, ResNotify notify, eResLifeType life = eResLifeType.lifetype_delay)
        {
            BaseRes res = ResourcesMgr.It.LoadStreamingScene(path,name, notify, life);
            if (null != res)
            {
                res.AddToCategory(this);
            }
            return res;
        }
    }
}

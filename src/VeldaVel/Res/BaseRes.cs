/*
 * Base for a loaded resource that carries a unique ID, a lock count, an optional ResCategory and a
 * replaceable life object that decides expiry and eviction priority. A new resource starts on the
 * delay life. IsExpired needs three things: the life reports expiry, the category, if there is
 * one, permits it, and no lock is held.
 */
using UnityEngine;

namespace VeldaVel.Res
{
    //资源基类管理
    public class BaseRes
    {
        //生命类型
        private eResLifeType _lifeType;
        //实际生命体
        private BaseResLife _life;
        //资源分类
        private ResCategory _category;
        //资源ID
        private int _nID = 0;
        //锁的个数
        //只要_nLock不为0，该资源就无法释放
        private int _nLock = 0;

        public BaseRes()
        {
            _nLock = 0;
            // s_id starts at 1 and is pre-incremented, so the first ID handed out is 2.
            _nID = AllocID();
            _lifeType = eResLifeType.lifetype_none;
            // _lifeType is set to none first, so the same-type check in ChangeResLife does not
            // skip creating the first life object.
            ChangeResLife(eResLifeType.lifetype_delay);
        }

        //分配的资源管理静态ID
        static private int s_id = 1;
        public int nID
        {
            get { return _nID; }
        }

        //分配ID方法
        static private int AllocID()
        {
            return ++s_id;
        }

        public void Lock()
        {
            _nLock++;
        }

        public void Unlock()
        {
            _nLock--;
        }

        private bool IsLocked()
        {
            return _nLock > 0;
        }

        //是否准备好了
        public virtual bool IsReady()
        {
            return false;
        }

        public virtual void Unload()
        {
        }

        public void AddToCategory(ResCategory category)
        {
            // Adding to the current category again does nothing, so no duplicate entry is made.
            // Moving to another category removes the entry from the old list first.
            if (category == _category)
                return;
            if (null != _category)
            {
                _category.RemoveRes(this);
            }
            _category = category;
            _category.AddRes(this);
        }

        public void ClearCategory()
        {
            // Only drops the reference. ResCategory calls this after it has already removed the
            // entry from its own list.
            _category = null;
        }

        public void RemoveFromCategory()
        {
            if (null == _category)
                return;
            _category.RemoveRes(this);
        }

        public int GetPriorityValue()
        {
            return _life.GetPriorityValue();
        }

        public void SetUsed()
        {
            _life.SetUsed();
        }

        private bool IsCategoryPermitExpire()
        {
            if (null == _category)
                return true;
            return _category.IsNeedRemoveExpired();
        }

        public virtual bool IsExpired()
        {
            return _life.IsExpired() 
                && IsCategoryPermitExpire()
                && !IsLocked();
        }

        public void ChangeResLife(eResLifeType type)
        {
            if (_lifeType == type)
                return;
            _lifeType = type;
            // A new life object is made each time, so timers such as ResLifeDelay's expiry start
            // again.
            _life = ResLifeFactory.It.CreateLifeObject(type, this);
        }

        public void OnLevelWasLoaded()
        {
            _life.OnLevelWasLoaded();
        }
    }
}

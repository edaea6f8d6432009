/*
 * Base for frame tasks driven by LittleTaskMgr, which calls Update each frame and removes the task
 * once IsToRemove is true. The default IsOver returns true, so a plain instance ends at its first
 * check.
 */
using UnityEngine;

namespace VeldaVel.Res
{
    //--可以理解为小游戏
    //--不适合用于远程等待
    public class BaseLittleTask
    {
        public BaseLittleTask()
        {

        }

        public virtual void Update()
        {

        }

        public virtual bool IsOver()
        {
            return true;
        }

        public bool IsToRemove()
        {
            return _bStoped || IsOver();
        }

        public virtual void Cleanup()
        {
            _bStoped = false;
        }

        private int _nRunID = 0;
        private bool _bStoped = false;
    }
}

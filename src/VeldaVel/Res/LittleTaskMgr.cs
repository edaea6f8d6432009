/*
 * Drives BaseLittleTask objects each frame. Entries waiting in _toAdd are moved into _tasks at the
 * start of Update, and then each task is asked IsToRemove. Tasks that should go get Cleanup and
 * are removed, and the rest get Update. An exception from either call is logged and the task is
 * removed.
 */
using UnityEngine;
using System.Collections.Generic;

namespace VeldaVel.Res
{
    public class LittleTaskMgr : VeldaVel.Struct.Singleton<LittleTaskMgr>
    {
        private List<BaseLittleTask> _tasks = new List<BaseLittleTask>();
        private List<BaseLittleTask> _toAdd = new List<BaseLittleTask>();
        private int _nRunIDAlloc = 1;
        public LittleTaskMgr()
        {
        }

        public void Update()
        {
            if (_toAdd.Count > 0)
            {
                for (int i = 0; i < _toAdd.Count; ++i)
                {
                    _tasks.Add(_toAdd[i]);
                }
                _toAdd.Clear();
            }

            if (_tasks.Count == 0)
                return;
            // i advances only after a successful Update, because RemoveAt shifts the next task
            // into slot i.
            for (int i = 0; i < _tasks.Count;)
            {
                BaseLittleTask task = _tasks[i];

                bool bRemove = false;
                try
                {
                    bRemove = task.IsToRemove();
                }
                catch (System.Exception e)
                {
                    Debug.LogError(e);
                    bRemove = true;
                }
                if (bRemove)
                {
                    task.Cleanup();
                    _tasks.RemoveAt(i);
                    continue;
                }

                //更新任务
                try
                {
                    task.Update();
                    ++i;
                }
                catch (System.Exception e)
                {
                    Debug.LogError(e);
                    _tasks.RemoveAt(i);
                    task.Cleanup();
                }
            }
        }

    }
}

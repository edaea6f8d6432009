/*
 * Runs IdleTasks within a time budget for each step. ProcessOneStep first requeues the tasks left
 * unfinished by the last step, behind any new ones. It then executes queued tasks until the queue
 * is empty or more than 10 ms of TickCount time have passed. A task whose IsOver is false after
 * Execute is held for the next step. A task that throws is logged and dropped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace VeldaVel.Res
{
    //--Idle任务管理
    public class IdleTask
    {
        public IdleTask()
        {
        }

        public virtual bool IsOver()
        {
            return true;
        }

        public virtual void Execute()
        {
        }
    }

    public class IdleTaskMgr
    {
        private const int nDefaultCost = 10;
        private int _nTotalCost = nDefaultCost;
        private Queue<IdleTask> _tasks = new Queue<IdleTask>();
        List<IdleTask> _notOver = new List<IdleTask>();

        private bool _bLog = false;
        public IdleTaskMgr()
        {
        }

        static IdleTaskMgr _instance;

        public static IdleTaskMgr It
        {
            get
            {
                if (_instance == null)
                    _instance = new IdleTaskMgr();
                return _instance;
            }
        }

        public void AddTask(IdleTask task)
        {
            _tasks.Enqueue(task);
        }

        public void ProcessOneStep()
        {
            // Unfinished tasks are held apart while a step runs, so a repeating task is not
            // executed again in the same step until the budget is used up.
            if (_notOver.Count > 0)
            {
                for (int i = 0; i < _notOver.Count; ++i)
                    _tasks.Enqueue(_notOver[i]);
                _notOver.Clear();
            }

            int beg = System.Environment.TickCount;
            while (_tasks.Count > 0)
            {
                IdleTask task = _tasks.Dequeue();
                try
                {
                    int begItem = System.Environment.TickCount;
                    task.Execute();
                    if (!task.IsOver())
                        _notOver.Add(task);
                    if (_bLog)
                    {
                        int costItem = System.Environment.TickCount-begItem;
                        Debug.Log("Execute Task,Cost:"+ costItem);
                    }
                }
                catch (System.Exception e)
                {
                    Debug.LogError(e);
                }
                // The budget is checked after each task, so every step runs at least one task and
                // a slow task can overrun it. For example, a first task taking 25 ms finishes, and
                // then the loop stops.
                if (System.Environment.TickCount - beg > _nTotalCost)
                {
                    if (!_bLog)
                        break;
                    Debug.Log("totalCost reach,delay others:" + _tasks.Count);
                    break;
                }
            }
        }
    }
}

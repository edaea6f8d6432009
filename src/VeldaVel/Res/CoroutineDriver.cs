/*
 * Runs BaseCoroutineTasks one at a time as Unity coroutines, in the order they were queued. Each
 * Update clears the current task once its isOver is true, and when no task is running it starts
 * the next queued one. A task that never sets _isOver therefore holds back every task behind it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace VeldaVel.Res
{
    public class CoroutineDriver : MonoBehaviour
    {
        public static CoroutineDriver It;
        Queue<BaseCoroutineTask> _tasks = new Queue<BaseCoroutineTask>();

        private BaseCoroutineTask _task;

        // Use this for initialization
        public void Start()
        {
            It = this;
        }

        public void Update()
        {
            CheckTaskOver();
        }

        public void AddTask(BaseCoroutineTask task)
        {
            _tasks.Enqueue(task);
        }

        private void CheckTaskOver()
        {
            if (_task != null && _task.isOver())
            {
                _task = null;
            }

            if (_task == null)
            {
                BeginNextTask();
            }
        }

        private void BeginNextTask()
        {
            if (_tasks.Count == 0)
                return;

            _task = _tasks.Dequeue();
            StartCoroutine(_task.execute());
        }

    }
}

/*
 * Runs tasks one at a time: Update ticks the current task and, while it reports IsOver, starts the
 * next in list order and ticks it within the same call. An empty list leaves no current task, and
 * later Updates then return immediately.
 */
using System.Collections.Generic;

namespace QueuedTaskQueue
{
	public class ITask
	{
		public virtual bool IsOver()
		{
			return true;
		}

		public virtual void Start()
		{
			return;
		}

		public virtual void Update()
		{
			return;
		}
	}

	public class TaskQueue
	{
		List<ITask> _listTasks = new List<ITask>();
		ITask _curTask;

		public TaskQueue()
		{

		}

		public void Update()
		{
			if( _curTask == null )
				return;
			
			_curTask.Update();
			
			// 核心思路：
			// 当我update的时候，检查当前 task 是不是完成，完成后clear
			while( _curTask.IsOver() )
			{
				StartNextTask();

				if( _curTask == null )
					break;
				
				_curTask.Update();
			}
		}

		void StartNextTask()
		{
			if( _listTasks.Count == 0)
			{
				_curTask = null;
				return;
			}

			_curTask = _listTasks[0];
			_listTasks.Remove( _curTask );

			_curTask.Start();
		}
	}
}

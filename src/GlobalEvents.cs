/*
 * Lazily created singleton holding a global EventDispatcher. Its constructor registers a
 * TimerManager callback that dispatches each queued event name as an HEvent, in queue order, and
 * then empties the queue. GameChar raises OnCharDead on it directly.
 */
using VeldaVel.Events;
using System.Collections.Generic;
using UnityEngine;
using VeldaVel.Manager;

public class GlobalEvents
{
	private static GlobalEvents _instance;

	public static GlobalEvents It
	{
		get
		{
			if (_instance == null)
				_instance = new GlobalEvents();

			return _instance;
		}
	}

	public GlobalEvents()
	{
		TimerManager.Instance.addTimer (OnUpdate, 1.0f, 1.0f);
	}

	public EventDispatcher events = new EventDispatcher();

	List<string> _asyncEventsPending = new List<string>();

	void UpdateEventsPending()
	{
		if (_asyncEventsPending.Count == 0) {
			return;
		}

		lock (_asyncEventsPending) {

			for (int i = 0; i < _asyncEventsPending.Count; i++) {
				events.dispatchEvent (new HEvent (_asyncEventsPending [i]));
			}

			_asyncEventsPending.Clear ();
		}
	}

	void OnUpdate(params object[] ps)
	{
		Update ();
	}

	private void Update()
	{
		UpdateEventsPending ();
	}
}

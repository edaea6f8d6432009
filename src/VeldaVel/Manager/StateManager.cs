/*
 * Holds one current state view and its type name behind a lazily created shared instance;
 * changeState swaps both, and update forwards each call to the current view.
 */
using System.Collections.Generic;

using VeldaVel.States;

using UnityEngine;

namespace VeldaVel.Manager
{
	public class StateManager
	{
		private Dictionary<string, BaseStateView> dic;
		private GameObject root;
		
		private BaseStateView current;
		private BaseStateView next;
		
		public string currentStateType;
		
		
		//State Creator
		private IStateCreator _creator;
		private object _data;
		
		private static StateManager _instance;

		public StateManager ()
		{
		}
		
		
		public static StateManager Instance
		{
			get
			{
				if(_instance == null)
				{
					_instance = new StateManager();
				}
				
				return _instance;
			}
		}
		
		public BaseStateView currentState{
			get{ return current; }
		}

		// Makes the view of that state type the current one.
		public void changeState(string stateType, BaseStateView view)
		{
			currentStateType = stateType;
			current = view;
		}

	
		/// <summary>
		/// changeState must have run first, because current is dereferenced here without a null
		/// check.
		/// </summary>
		public void update()
		{
			current.update();
		}
		
	}
}

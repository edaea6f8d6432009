/*
 * Dispatches events to delegates registered under each event's type name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VeldaVel.TEvent
{
	public class TEventHandler : ITEventHandler
	{
		private Dictionary<string,TEventHandlerDelegate> _dictHandlers = new Dictionary<string, TEventHandlerDelegate> ();
		public TEventHandler ()
		{
		}
        public void RegisterHandler(string name, TEventHandlerDelegate handle)
        {
            // Registering a name again replaces the earlier delegate.
            _dictHandlers[name] = handle;
        }
        /// <summary>
        /// Returns true whenever a handler exists, even if it threw; the exception is logged and
        /// not rethrown. False means no handler is registered for the event's type name.
        /// </summary>
        public bool Handle(ITEvent eve,object arg)
		{
            TEventHandlerDelegate handler;
            if (_dictHandlers.TryGetValue(eve.GetTypeName(), out handler))
	        {
                try
                {
                    handler(eve, arg);
                }
                catch (Exception ex)
                {
                    Debug.LogError(ex);
                }
                return true;
            }
            return false;
		}
	}
	
}

#region

using System.Collections.Generic;

#endregion

namespace VeldaVel.Events
{
    public delegate void HEventHandler(HEvent e);

    /// <summary>
    /// Calls the listeners added under an event's name, in the order added.
    /// </summary>
    public class EventDispatcher
    {
        private Dictionary<string, List<HEventHandler>> _listeners = new Dictionary<string, List<HEventHandler>>();

        public void addEventListener(string name, HEventHandler handler)
        {
            List<HEventHandler> handlers;
            if (!_listeners.TryGetValue(name, out handlers))
            {
                handlers = new List<HEventHandler>();
                _listeners[name] = handlers;
            }
            handlers.Add(handler);
        }

        /// <summary>
        /// A listener added during the dispatch is called in the same dispatch.
        /// </summary>
        public void dispatchEvent(HEvent e)
        {
            List<HEventHandler> handlers;
            if (!_listeners.TryGetValue(e.Name, out handlers))
            {
                return;
            }
            for (int i = 0; i < handlers.Count; i++)
            {
                handlers[i](e);
            }
        }
    }
}

using System.Collections.Generic;
using VeldaVel.Struct;

namespace VeldaVel.TEvent
{
	public class TEventFactory : Singleton<TEventFactory>
	{
		private Dictionary<string, ITEvent> _dictTEvents = new Dictionary<string, ITEvent> ();
		public TEventFactory ()
		{
		}
		/// <summary>
		/// Returns null for an unregistered type; otherwise a fresh instance made from the
		/// registered template.
		/// </summary>
		public ITEvent Create (string type)
		{
			ITEvent geTemplate;
			if (!_dictTEvents.TryGetValue (type, out geTemplate))
			{
				return null;
			}
			return geTemplate.New ();
		}
	}
	
}

/*
 * Builds events by XML element name. The constructor runs once through the singleton, scanning
 * this assembly and keeping one template per registered event class.
 */
using System.Collections.Generic;
using VeldaVel.Struct;

namespace VeldaVel.TEvent
{
	public class TEventFactory : Singleton<TEventFactory>
	{
		private Dictionary<string, ITEvent> _dictTEvents = new Dictionary<string, ITEvent> ();
		public TEventFactory ()
		{
			// One template of every event class of this assembly, keyed by its XML element name.
			foreach (System.Type t in typeof(TEventFactory).Assembly.GetTypes ())
			{
				// The attribute is looked up without inheritance, so a subclass needs its own
				// TEventCategory to register. A repeated type name keeps the last one found.
				if (typeof(ITEvent).IsAssignableFrom (t) && t.IsDefined (typeof(TEventCategoryAttribute), false))
				{
					ITEvent geTemplate = (ITEvent)System.Activator.CreateInstance (t);
					_dictTEvents [geTemplate.GetTypeName ()] = geTemplate;
				}
			}
		}
		/// <summary>
		/// An unknown name gives null. A match gives a fresh instance from the template's New with
		/// fields at their defaults; the caller still has to run LoadFromXml.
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

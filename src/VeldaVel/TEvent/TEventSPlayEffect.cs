/*
 * Two effect events that share target, effect and armtarget strings. The first reads a float life
 * with zero as its default. The second, keyed splayeffectdtime, keeps dtime as an unparsed string
 * instead.
 */
using System;
using System.Xml;
using VeldaVel.Util;

namespace VeldaVel.TEvent
{
	using UnityEngine;


    [TEventCategory("Effect")]
	[Tooltip ("场景某个节点播放特效")]
	public class TEventSPlayEffect : ITEvent
	{
		public string target;
		public string effect;
		public string armtarget;
		public float life;

		#region ITEvent Members
		public string GetTypeName ()
		{
			return "splayeffect";
		}
		public ITEvent New ()
		{
			return (Activator.CreateInstance (GetType ()) as ITEvent);
		}
		public void LoadFromXml (XmlNode node)
		{
			target = Xml.GetAttribute<string> (node, "target", string.Empty);
			effect = Xml.GetAttribute<string> (node, "effect", string.Empty);
			// armtarget is a separate string from target, each read from its own attribute with an
			// empty default.
			armtarget = Xml.GetAttribute<string> (node, "armtarget", string.Empty);
			life = Xml.GetAttribute<float> (node, "life", 0);
		}
		#endregion
	}

	/// <summary>
	/// Mirrors TEventSPlayEffect field for field except for the timing field. A handler registered
	/// for one key is never called for the other.
	/// </summary>
	[TEventCategory ("Effect")]
	[Tooltip ("场景某个节点播放特效 动态时间")]
	public class TEventSPlayEffectDTime : ITEvent
	{
		public string target;
		public string effect;
		public string armtarget;
		public string dtime;

		#region ITEvent Members
		public string GetTypeName ()
		{
			return "splayeffectdtime";
		}
		public ITEvent New ()
		{
			return (Activator.CreateInstance (GetType ()) as ITEvent);
		}
		public void LoadFromXml (XmlNode node)
		{
			target = Xml.GetAttribute<string> (node, "target", string.Empty);
			effect = Xml.GetAttribute<string> (node, "effect", string.Empty);
			armtarget = Xml.GetAttribute<string> (node, "armtarget", string.Empty);
			dtime = Xml.GetAttribute<string> (node, "dtime", string.Empty);
		}
		#endregion
	}
}

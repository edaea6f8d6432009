/*
 * Event with a target, an effect, a bind point name and a life time. It is filed under the Anim
 * category and keyed scharplayeffect.
 */
using System;
using System.Xml;
using VeldaVel.Util;

namespace VeldaVel.TEvent
{
	using UnityEngine;


    [TEventCategory("Anim")]
	[Tooltip ("场景某个角色播放动画")]
	public class TEventSCharPlayEffect : ITEvent
	{
		public string target;
		public string effect;
		public string bind;
		public float life;

		#region ITEvent Members
		public string GetTypeName ()
		{
			return "scharplayeffect";
		}
		public ITEvent New ()
		{
			return (Activator.CreateInstance (GetType ()) as ITEvent);
		}
		public void LoadFromXml (XmlNode node)
		{
			target = Xml.GetAttribute<string> (node, "target", string.Empty);
			effect = Xml.GetAttribute<string> (node, "effect", string.Empty);
			bind = Xml.GetAttribute<string> (node, "bind", string.Empty);
			// Life gets zero as its default here.
			life = Xml.GetAttribute<float> (node, "life", 0);
		}
		#endregion
	}
}

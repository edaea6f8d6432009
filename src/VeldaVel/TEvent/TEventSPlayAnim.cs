/*
 * Anim event with target and anim strings. It has the same fields as scharplayanim but is
 * registered under its own key, splayanim.
 */
using System;
using System.Xml;
using VeldaVel.Util;

namespace VeldaVel.TEvent
{
	using UnityEngine;


	[TEventCategory ("Anim")]
	[Tooltip ("场景某个节点播放动画")]
	public class TEventSPlayAnim : ITEvent
	{
		public string target;
		public string anim;

		#region ITEvent Members
		public string GetTypeName ()
		{
			return "splayanim";
		}
		public ITEvent New ()
		{
			return (Activator.CreateInstance (GetType ()) as ITEvent);
		}
		public void LoadFromXml (XmlNode node)
		{
			target = Xml.GetAttribute<string> (node, "target", string.Empty);
			anim = Xml.GetAttribute<string> (node, "anim", string.Empty);
		}
		#endregion
	}
}

/*
 * Two effect events with the same string fields: a character, a source bone, a destination, and
 * start, line and end names. They differ only in timing. The first reads a float life with a
 * default of 1.0; the second keeps dtime as an unparsed string. Each has its own key.
 */
using System;
using System.Xml;
using VeldaVel.Util;

namespace VeldaVel.TEvent
{
	using UnityEngine;


	[TEventCategory ("Effect")]
	[Tooltip ("场景某个角色播放连线特效(绑定点-->场景节点)")]
	public class TEventSCharLineEffect0 : ITEvent
	{
		public string gamechar;
		public string srcbone;
		public string dstt;
		public string start;
		public string line;
		public string end;
		public float life;

		#region ITEvent Members
		public string GetTypeName ()
		{
			return "scharlineeffect0";
		}
		public ITEvent New ()
		{
			return (Activator.CreateInstance (GetType ()) as ITEvent);
		}
		public void LoadFromXml (XmlNode node)
		{
			// The character name is read from the char attribute, not from one named gamechar.
			gamechar = Xml.GetAttribute<string> (node, "char", string.Empty);
			srcbone = Xml.GetAttribute<string> (node, "srcbone", string.Empty);
			dstt = Xml.GetAttribute<string> (node, "dstt", string.Empty);
			start = Xml.GetAttribute<string> (node, "start", string.Empty);
			line = Xml.GetAttribute<string> (node, "line", string.Empty);
			end = Xml.GetAttribute<string> (node, "end", string.Empty);
			life = Xml.GetAttribute<float> (node, "life", 1.0f);
		}
		#endregion
	}

	/// <summary>
	/// Registered separately under scharlineeffectdtime, so the XML element key chooses which
	/// variant is built.
	/// </summary>
	[TEventCategory ("Effect")]
	[Tooltip ("场景某个角色播放连线特效(绑定点-->场景节点) 动态时间")]
	public class TEventSCharLineEffectDTime : ITEvent
	{
		public string gamechar;
		public string srcbone;
		public string dstt;
		public string start;
		public string line;
		public string end;
		public string dtime;

		#region ITEvent Members
		public string GetTypeName ()
		{
			return "scharlineeffectdtime";
		}
		public ITEvent New ()
		{
			return (Activator.CreateInstance (GetType ()) as ITEvent);
		}
		public void LoadFromXml (XmlNode node)
		{
			gamechar = Xml.GetAttribute<string> (node, "char", string.Empty);
			srcbone = Xml.GetAttribute<string> (node, "srcbone", string.Empty);
			dstt = Xml.GetAttribute<string> (node, "dstt", string.Empty);
			start = Xml.GetAttribute<string> (node, "start", string.Empty);
			line = Xml.GetAttribute<string> (node, "line", string.Empty);
			end = Xml.GetAttribute<string> (node, "end", string.Empty);
			// dtime is stored as read, with an empty default; no number is parsed here.
			dtime = Xml.GetAttribute<string> (node, "dtime", string.Empty);
		}
		#endregion
	}
}

/*
 * Event data read from an XML node: a camera name and an align name, both strings with empty
 * defaults. TEventFactory finds it under the key ccameraalign.
 */
using System;
using System.Xml;
using VeldaVel.Util;

namespace VeldaVel.TEvent
{
	using UnityEngine;

	[Tooltip ("摄像机对齐角色某个节点")]
	[TEventCategory ("Camera")]
	public class TEventCCameraAlign : ITEvent
	{
		public string camera;
		public string align;

		#region ITEvent Members
		public string GetTypeName ()
		{
			return "ccameraalign";
		}
		public ITEvent New ()
		{
			return (Activator.CreateInstance (GetType ()) as ITEvent);
		}
		public void LoadFromXml (XmlNode node)
		{
			camera = Xml.GetAttribute<string> (node, "camera", string.Empty);
			align = Xml.GetAttribute<string> (node, "align", string.Empty);
		}
		#endregion
	}
}

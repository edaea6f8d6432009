/*
 * Event with a camera name and an align name, both strings with empty defaults. It has the same
 * layout as ccameraalign but its own key, scameraalign.
 */
using System;
using System.Xml;
using VeldaVel.Util;

namespace VeldaVel.TEvent
{
	using UnityEngine;


	[TEventCategory ("Camera")]
	[Tooltip ("摄像机对齐场景某个节点")]
	public class TEventSCameraAlign : ITEvent
	{
		public string camera;
		public string align;

		#region ITEvent Members
		public string GetTypeName ()
		{
			return "scameraalign";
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

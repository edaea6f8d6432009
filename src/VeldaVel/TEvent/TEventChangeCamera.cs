/*
 * Camera event with two strings, camera and mode, each read from the attribute of the same name
 * with an empty default. Its key is changecamera.
 */
using System;
using System.Xml;
using VeldaVel.Util;

namespace VeldaVel.TEvent
{
	using UnityEngine;

	[Tooltip ("恢复摄像机")]
	[TEventCategory ("Camera")]
	public class TEventChangeCamera : ITEvent
	{
		public string camera;
		public string mode;
		#region ITEvent Members
		public string GetTypeName ()
		{
			return "changecamera";
		}
		public ITEvent New ()
		{
			return (Activator.CreateInstance (GetType ()) as ITEvent);
		}
		public void LoadFromXml (XmlNode node)
		{
			camera = Xml.GetAttribute<string> (node, "camera", string.Empty);
			mode = Xml.GetAttribute<string> (node, "mode", string.Empty);
		}
		#endregion
	}
}

/*
 * Event naming a target, a camera and an angle speed. It is filed under the Anim category and
 * keyed scharcameraroty.
 */
using System;
using System.Xml;
using VeldaVel.Util;

namespace VeldaVel.TEvent
{
	using UnityEngine;


	[TEventCategory ("Anim")]
	[Tooltip ("围着场景某个角色的Y轴旋转")]
	public class TEventSCharCameraRotateY : ITEvent
	{
		public string target;
		public string camera;
		public float fAngleSpeed;

		#region ITEvent Members
		public string GetTypeName ()
		{
			return "scharcameraroty";
		}
		public ITEvent New ()
		{
			return (Activator.CreateInstance (GetType ()) as ITEvent);
		}
		public void LoadFromXml (XmlNode node)
		{
			target = Xml.GetAttribute<string> (node, "target", string.Empty);
			camera = Xml.GetAttribute<string> (node, "camera", string.Empty);
			// The speed comes from the anglespeed attribute with zero as its default.
			fAngleSpeed = Xml.GetAttribute<float> (node, "anglespeed", 0);
		}
		#endregion
	}
}

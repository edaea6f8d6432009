/*
 * Camera event with a camera name, a character name and two vectors, keyed scharspacecameralookat.
 */
using System;
using System.Xml;
using VeldaVel.Util;

namespace VeldaVel.TEvent
{
	using UnityEngine;


	[TEventCategory ("Camera")]
	[Tooltip ("摄像机看某点,角色空间内")]
	public class TEventSCharSpaceCameraLookAt : ITEvent
	{
		public string camera;
		public string gamechar;
		public Vector3 vSrc;
		public Vector3 vDst;

		#region ITEvent Members
		public string GetTypeName ()
		{
			return "scharspacecameralookat";
		}
		public ITEvent New ()
		{
			return (Activator.CreateInstance (GetType ()) as ITEvent);
		}
		public void LoadFromXml (XmlNode node)
		{
			camera = Xml.GetAttribute<string> (node, "camera", string.Empty);
			// gamechar comes from the target attribute; the src and dst vectors get a zero vector
			// as their default.
			gamechar = Xml.GetAttribute<string> (node, "target", string.Empty);
			vSrc = Xml.GetAttributeVector3 (node, "src", Vector3.zero);
			vDst = Xml.GetAttributeVector3 (node, "dst", Vector3.zero);
		}
		#endregion
	}
}

/*
 * Camera event with a camera, a character name, a bone, a distance and two vectors, keyed
 * scharcameralookat.
 */
using System;
using System.Xml;
using VeldaVel.Util;

namespace VeldaVel.TEvent
{
	using UnityEngine;


	[TEventCategory ("Camera")]
	[Tooltip ("摄像机看某点,定帧")]
	public class TEventSCharCameraLookAt : ITEvent
	{
		public string camera;
		public string gamechar;
		public string boneLookedAt;
		public float fDist;
		public Vector3 vOffset;
		public Vector3 vEuler;

		#region ITEvent Members
		public string GetTypeName ()
		{
			return "scharcameralookat";
		}
		public ITEvent New ()
		{
			return (Activator.CreateInstance (GetType ()) as ITEvent);
		}
		public void LoadFromXml (XmlNode node)
		{
			camera = Xml.GetAttribute<string> (node, "camera", string.Empty);
			// gamechar is read from the target attribute and boneLookedAt from lookat. The rest
			// follow the cpcameralookat layout with dist, offset and euler.
			gamechar = Xml.GetAttribute<string> (node, "target", string.Empty);
			boneLookedAt = Xml.GetAttribute<string> (node, "lookat", string.Empty);
			fDist = Xml.GetAttribute<float> (node, "dist", 0);
			vOffset = Xml.GetAttributeVector3 (node, "offset", Vector3.zero);
			vEuler = Xml.GetAttributeVector3 (node, "euler", Vector3.zero);
		}
		#endregion
	}
}

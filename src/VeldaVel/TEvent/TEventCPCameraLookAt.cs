/*
 * Camera event data parsed from XML: a name, a bone, a distance and two vectors, keyed
 * cpcameralookat.
 */
using System;
using System.Xml;
using VeldaVel.Util;
using UnityEngine;

namespace VeldaVel.TEvent
{
	[Tooltip ("摄像机看某点,定帧")]
    [TEventCategory("Camera")]
	public class TEventCPCameraLookAt : ITEvent
	{
		public string name;
		public string boneLookedAt;
		public float fDist;
		public Vector3 vOffset;
		public Vector3 vEuler;
		#region ITEvent Members
		public string GetTypeName ()
		{
			return "cpcameralookat";
		}
		public ITEvent New ()
		{
			return (Activator.CreateInstance (GetType ()) as ITEvent);
		}
		public void LoadFromXml (XmlNode node)
		{
			name = Xml.GetAttribute<string> (node, "name", string.Empty);
			// Attribute names differ from the field names: lookat fills boneLookedAt and dist
			// fills fDist. Offset and euler get a zero vector as their default.
			boneLookedAt = Xml.GetAttribute<string> (node, "lookat", string.Empty);
			fDist = Xml.GetAttribute<float> (node, "dist", 0);
			vOffset = Xml.GetAttributeVector3 (node, "offset", Vector3.zero);
			vEuler = Xml.GetAttributeVector3 (node, "euler", Vector3.zero);
		}
		#endregion
	}
}

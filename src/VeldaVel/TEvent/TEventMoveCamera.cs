/*
 * Camera event naming a camera, a target position and a speed, keyed movecamera.
 */
using System;
using System.Xml;
using VeldaVel.Util;
using UnityEngine;

namespace VeldaVel.TEvent
{
    [TEventCategory("Camera")]
    [Tooltip ("摄像机看某点,定帧")]
	public class TEventMoveCamera : ITEvent
	{
        public string camera;
        public Vector3 vTarget;
        public float aspeed;
		#region ITEvent Members
		public string GetTypeName ()
		{
            return "movecamera";
		}
		public ITEvent New ()
		{
			return (Activator.CreateInstance (GetType ()) as ITEvent);
		}
		public void LoadFromXml (XmlNode node)
		{
            camera = Xml.GetAttribute<string>(node, "camera", string.Empty);
            // The target vector gets a zero vector as its default and aspeed gets 1.0 when handed
            // to the XML reader.
            vTarget = Xml.GetAttributeVector3(node, "target", Vector3.zero);
            aspeed = Xml.GetAttribute<float>(node, "aspeed", 1.0f);
		}
		#endregion
	}
}

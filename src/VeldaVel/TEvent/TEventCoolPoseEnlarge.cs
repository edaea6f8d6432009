/*
 * CoolPose event with a single time value, read from the time attribute with 1.0 rather than zero
 * as its default. Its key is coolposeenlarge.
 */
using System;
using System.Xml;
using VeldaVel.Util;
using UnityEngine;

namespace VeldaVel.TEvent
{
    [TEventCategory("CoolPose")]
    [Tooltip("coolpose 扩张")]
    public class TEventCoolPoseEnlarge : ITEvent
	{
        public float fTime;
		#region ITEvent Members
		public string GetTypeName ()
		{
            return "coolposeenlarge";
		}
		public ITEvent New ()
		{
			return (Activator.CreateInstance (GetType ()) as ITEvent);
		}
		public void LoadFromXml (XmlNode node)
		{
            fTime = Xml.GetAttribute<float>(node, "time", 1.0f);
		}
		#endregion
	}
}

/*
 * CoolPose event carrying one message string, read from the message attribute with an empty
 * default. Its key is coolposeborder.
 */
using System;
using System.Xml;
using VeldaVel.Util;
using UnityEngine;

namespace VeldaVel.TEvent
{
    [TEventCategory("CoolPose")]
    [Tooltip("给coolpose的边界对象发送消息(Show,Hide)")]
    public class TEventCoolPoseBorder : ITEvent
	{
        public string message;
		#region ITEvent Members
		public string GetTypeName ()
		{
            return "coolposeborder";
		}
		public ITEvent New ()
		{
			return (Activator.CreateInstance (GetType ()) as ITEvent);
		}
		public void LoadFromXml (XmlNode node)
		{
            message = Xml.GetAttribute<string>(node, "message", string.Empty);
		}
		#endregion
	}
}

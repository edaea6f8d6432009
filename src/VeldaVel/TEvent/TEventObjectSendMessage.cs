/*
 * Event naming an object and a function, read from objectName and funcName with empty defaults.
 * Its key sendmessage is what TEventFactory and TEventHandler match, not the class name.
 */
using System;
using System.Xml;
using VeldaVel.Util;
using UnityEngine;

namespace VeldaVel.TEvent
{
    [TEventCategory("ObjectOperate")]
    [Tooltip("查找对象并 传递消息")]
    public class TEventObjectSendMessage : ITEvent
	{
        public string objectName;
        public string funcName;
		#region ITEvent Members
		public string GetTypeName ()
		{
            return "sendmessage";
		}
		public ITEvent New ()
		{
			return (Activator.CreateInstance (GetType ()) as ITEvent);
		}
		public void LoadFromXml (XmlNode node)
		{
            objectName = Xml.GetAttribute<string>(node, "objectName", string.Empty);
            funcName = Xml.GetAttribute<string>(node, "funcName", string.Empty);
		}
		#endregion
	}
}

/*
 * Event naming a scene object, a function and an argument string, keyed ssendmessage.
 */
using System;
using System.Xml;
using VeldaVel.Util;
using UnityEngine;

namespace VeldaVel.TEvent
{
    [Tooltip("查找SceneObject,并传递消息")]
    [TEventCategory("ObjectOperate")]
    public class TEventSceneObjSendMessage : ITEvent
	{
        public string objectName;
        public string funcName;
        public string args;
		#region ITEvent Members
		public string GetTypeName ()
		{
            return "ssendmessage";
		}
		public ITEvent New ()
		{
			return (Activator.CreateInstance (GetType ()) as ITEvent);
		}
		public void LoadFromXml (XmlNode node)
		{
            // Attribute names are shorter than in the sendmessage event: object, func and args,
            // all with empty defaults. args stays one unsplit string.
            objectName = Xml.GetAttribute<string>(node, "object", string.Empty);
            funcName = Xml.GetAttribute<string>(node, "func", string.Empty);
            args = Xml.GetAttribute<string>(node, "args", string.Empty);
		}
		#endregion
	}
}

/*
 * Event carrying an integer mode, read from the mode attribute with 0 as its default. It is filed
 * under Camera and keyed startcoolpose.
 */
using System;
using System.Xml;
using VeldaVel.Util;
using UnityEngine;

namespace VeldaVel.TEvent
{
    [TEventCategory("Camera")]
    [Tooltip("开始coolpose")]
	public class TEventStartCoolPose : ITEvent
	{
        public int mode;
		#region ITEvent Members
		public string GetTypeName ()
		{
            return "startcoolpose";
		}
		public ITEvent New ()
		{
			return (Activator.CreateInstance (GetType ()) as ITEvent);
		}
		public void LoadFromXml (XmlNode node)
		{
            mode = Xml.GetAttribute<int>(node, "mode", 0);
		}
		#endregion
	}
}

/*
 * Event holding one name, read from the name attribute with an empty default. It is registered in
 * the CoolPose category under the key cpremovechar, the counterpart of cpaddchar.
 */
using System;
using System.Xml;
using VeldaVel.Util;
using UnityEngine;

namespace VeldaVel.TEvent
{
    [TEventCategory("CoolPose")]
    [Tooltip("Coolpose 去掉角色显示")]
    public class TEventCPRemoveChar : ITEvent
	{
		public string name;

		#region ITEvent Members
		public string GetTypeName ()
		{
			return "cpremovechar";
		}
		public ITEvent New ()
		{
			return (Activator.CreateInstance (GetType ()) as ITEvent);
		}
		public void LoadFromXml (XmlNode node)
		{
			name = Xml.GetAttribute<string> (node, "name", string.Empty);
		}
		#endregion
	}
}

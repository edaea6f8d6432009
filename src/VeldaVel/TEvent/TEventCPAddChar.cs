/*
 * Event holding one name, read from the name attribute with an empty default. It is registered in
 * the CoolPose category under the key cpaddchar, which the factory and the handler match.
 */
using System;
using System.Xml;
using VeldaVel.Util;
using UnityEngine;

namespace VeldaVel.TEvent
{
    [TEventCategory("CoolPose")]
    [Tooltip("Coolpose 增加角色显示")]
    public class TEventCPAddChar : ITEvent
	{
		public string name;

		#region ITEvent Members
		public string GetTypeName ()
		{
			return "cpaddchar";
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

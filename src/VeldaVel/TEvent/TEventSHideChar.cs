/*
 * Scene event with one name, read from the name attribute with an empty default. Its key is
 * shidechar.
 */
using System;
using System.Xml;
using VeldaVel.Util;

namespace VeldaVel.TEvent
{
	using UnityEngine;


    [TEventCategory("Scene")]
	[Tooltip ("隐藏角色")]
	public class TEventSHideChar : ITEvent
	{
		public string name;

		#region ITEvent Members
		public string GetTypeName ()
		{
            return "shidechar";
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

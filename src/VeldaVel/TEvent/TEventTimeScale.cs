/*
 * Scene event with one float, read from the scale attribute with 1.0 as its default. Its key is
 * timescale.
 */
using System;
using System.Xml;
using VeldaVel.Util;
using UnityEngine;

namespace VeldaVel.TEvent
{
    [Tooltip("设置时间scale")]
    [TEventCategory("Scene")]
	public class TEventTimeScale : ITEvent
	{
        public float fScale;
		#region ITEvent Members
		public string GetTypeName ()
		{
            return "timescale";
		}
		public ITEvent New ()
		{
			return (Activator.CreateInstance (GetType ()) as ITEvent);
		}
		public void LoadFromXml (XmlNode node)
		{
            fScale = Xml.GetAttribute<float>(node, "scale", 1.0f);
		}
		#endregion
	}
}

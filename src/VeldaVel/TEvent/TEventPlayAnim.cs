/*
 * Anim event with an animation name and a time, keyed playanim.
 */
using System;
using System.Xml;
using VeldaVel.Util;
using UnityEngine;

namespace VeldaVel.TEvent
{
	[Tooltip ("播放指定动画")]
    [TEventCategory("Anim")]
	public class TEventPlayAnim : ITEvent
	{
        public string anim;
        public float fTime;
		#region ITEvent Members
		public string GetTypeName ()
		{
			return "playanim";
		}
		public ITEvent New ()
		{
			return (Activator.CreateInstance (GetType ()) as ITEvent);
		}
		public void LoadFromXml (XmlNode node)
		{
            anim = Xml.GetAttribute<string>(node, "anim", string.Empty);
            // Time gets -1 as its default, unlike the zero or 1.0 defaults of the other events.
            fTime = Xml.GetAttribute<float>(node, "time", -1);
		}
		#endregion
	}
}

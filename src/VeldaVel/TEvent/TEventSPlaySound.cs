/*
 * Sound event with a sound name and a volume, keyed splaysound. Volume gets 1.0 as its default.
 */
using System;
using System.Xml;
using VeldaVel.Util;

namespace VeldaVel.TEvent
{
	using UnityEngine;

	[Tooltip ("非角色播放指定音效")]
    [TEventCategory("Sound")]
	public class TEventSPlaySound : ITEvent
	{
		public string sound;
		public float volume;

		#region ITEvent Members
		public string GetTypeName ()
		{
			return "splaysound";
		}
		public ITEvent New ()
		{
			return (Activator.CreateInstance (GetType ()) as ITEvent);
		}
		public void LoadFromXml (XmlNode node)
		{
			sound = Xml.GetAttribute<string> (node, "sound", string.Empty);
			volume = Xml.GetAttribute<float> (node, "volume", 1.0f);
		}
		#endregion
	}
}

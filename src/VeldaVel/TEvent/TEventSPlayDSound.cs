/*
 * Sound event with a sound name and a volume, keyed splaydsound. Volume gets zero as its default,
 * unlike splaysound's 1.0.
 */
using System;
using System.Xml;
using VeldaVel.Util;

namespace VeldaVel.TEvent
{
	using UnityEngine;


	[TEventCategory ("Sound")]
	[Tooltip ("播放指定音效")]
	public class TEventSPlayDSound : ITEvent
	{
		public string sound;
		public float volume;

		#region ITEvent Members
		public string GetTypeName ()
		{
			return "splaydsound";
		}
		public ITEvent New ()
		{
			return (Activator.CreateInstance (GetType ()) as ITEvent);
		}
		public void LoadFromXml (XmlNode node)
		{
			sound = Xml.GetAttribute<string> (node, "sound", string.Empty);
			volume = Xml.GetAttribute<float> (node, "volume", 0);
		}
		#endregion
	}
}

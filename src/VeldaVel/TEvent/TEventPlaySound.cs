/*
 * Sound event with a sound name and a volume, keyed playsound.
 */
using System;
using System.Xml;
using VeldaVel.Util;
using UnityEngine;

namespace VeldaVel.TEvent
{
    [TEventCategory("Sound")]
    [Tooltip("播放指定特效")]
    public class TEventPlaySound : ITEvent
	{
        public string soundName;
        public float volume;
		#region ITEvent Members
		public string GetTypeName ()
		{
			return "playsound";
		}
		public ITEvent New ()
		{
			return (Activator.CreateInstance (GetType ()) as ITEvent);
		}
		public void LoadFromXml (XmlNode node)
		{
            soundName = Xml.GetAttribute<string>(node, "soundName", string.Empty);
            // Volume gets 0.0 as its default here, while the splaysound event uses 1.0.
            volume = Xml.GetAttribute<float>(node, "volume", 0.0f);
		}
		#endregion
	}
	
}

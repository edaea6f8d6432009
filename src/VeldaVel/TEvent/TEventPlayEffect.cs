/*
 * Effect event with an effect name and a bone name, both strings read from attributes of the same
 * names with empty defaults. Its key is playeffect.
 */
using System;
using System.Xml;
using VeldaVel.Util;
using UnityEngine;

namespace VeldaVel.TEvent
{
	[Tooltip ("播放指定特效")]
    [TEventCategory("Effect")]
	public class TEventPlayEffect : ITEvent
	{
        public string effect;
        public string bone;
		#region ITEvent Members
		public string GetTypeName ()
		{
			return "playeffect";
		}
		public ITEvent New ()
		{
			return (Activator.CreateInstance (GetType ()) as ITEvent);
		}
		public void LoadFromXml (XmlNode node)
		{
            effect = Xml.GetAttribute<string>(node, "effect", string.Empty);
            bone = Xml.GetAttribute<string>(node, "bone", string.Empty);
		}
		#endregion
	}
}

/*
 * Char event carrying one flag, keyed chareffectlayerinherit.
 */
using System;
using System.Xml;
using VeldaVel.Util;

namespace VeldaVel.TEvent
{
	using UnityEngine;

    [Tooltip("是否玩家的特效继承layer")]
	[TEventCategory ("Char")]
	public class TEventCharEffectLayerInherit : ITEvent
	{
        public bool bInherit;
		#region ITEvent Members
		public string GetTypeName ()
		{
            return "chareffectlayerinherit";
		}
		public ITEvent New ()
		{
			return (Activator.CreateInstance (GetType ()) as ITEvent);
		}
		public void LoadFromXml (XmlNode node)
		{
            // The inherit attribute is read as an integer with default 1. Any value above zero
            // gives true; 0 or -1 give false.
            bInherit = Xml.GetAttribute<int>(node, "inherit", 1)>0;
		}
		#endregion
	}
}

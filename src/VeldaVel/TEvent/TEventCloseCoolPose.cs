/*
 * CoolPose event with no data. LoadFromXml reads nothing, so only its key closecoolpose matters to
 * the factory and the handler.
 */
using System;
using System.Xml;
using VeldaVel.Util;

namespace VeldaVel.TEvent
{
    [TEventCategory("CoolPose")]
    [Tooltip("关闭coolpose")]
	public class TEventCloseCoolPose : ITEvent
	{
		#region ITEvent Members
		public string GetTypeName ()
		{
            return "closecoolpose";
		}
		public ITEvent New ()
		{
			return (Activator.CreateInstance (GetType ()) as ITEvent);
		}
		public void LoadFromXml (XmlNode node)
		{
		}
		#endregion
	}
}

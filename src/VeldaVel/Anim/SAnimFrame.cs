/*
 * One keyframe of a super-animation: a trigger time plus events, read from an XML node and fired
 * in order through the SuperAnim's handler with the SuperAnim as arg.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace VeldaVel.Anim
{
	public class SAnimFrame
	{
		public float fTime;

		public List<VeldaVel.TEvent.ITEvent> events = new List<VeldaVel.TEvent.ITEvent>();

		public bool CanTriggle(float nowTime)
		{
			// With >=, a frame whose time is 0 is ready as soon as playback time is 0.
			if (nowTime >= this.fTime)
			{
				return true;
			}
			return false;
		}

		public void Triggle(SuperAnim sa)
		{
			VeldaVel.TEvent.ITEventHandler handler = sa.GetHandler();
			for (int i = 0; i < this.events.Count; i++)
			{
				handler.Handle(this.events[i], sa);
			}
		}

		public void LoadFromXml(XmlNode node)
		{
			this.events.Clear();
			this.fTime = VeldaVel.Util.Xml.GetAttribute<float>(node, "time", 0f);
			for (int i = 0; i < node.ChildNodes.Count; i++)
			{
				XmlNode childNode = node.ChildNodes[i];
				// Comment nodes are skipped, and names TEventFactory cannot create are logged and
				// dropped, so the list keeps the remaining events in XML order.
				if (!(childNode.Name == "#comment"))
				{
					VeldaVel.TEvent.ITEvent evt = VeldaVel.Struct.Singleton<VeldaVel.TEvent.TEventFactory>.It.Create(childNode.Name);
					if (evt == null)
					{
						Debug.LogError("can not find event:" + childNode.Name);
					}
					else
					{
						evt.LoadFromXml(childNode);
						this.events.Add(evt);
					}
				}
			}
		}
	}
}

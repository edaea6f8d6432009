/*
 * Attribute that stores one descriptive text string on any kind of program element.
 */
using System;
namespace VeldaVel.TEvent
{
	[AttributeUsage (AttributeTargets.All)]
	public sealed class TooltipAttribute : Attribute
	{
		private readonly string text;
		public TooltipAttribute (string text)
		{
			this.text = text;
		}
	}
}

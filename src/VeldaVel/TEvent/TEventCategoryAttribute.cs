/*
 * Marks event classes for TEventFactory, which registers only ITEvent types that carry this
 * attribute.
 */
using System;

namespace VeldaVel.TEvent
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class TEventCategoryAttribute : Attribute
	{
		private readonly string category;
		/// <summary>
		/// Custom category
		/// </summary>
		public TEventCategoryAttribute (string category)
		{
			this.category = category;
			
		}
	}
}

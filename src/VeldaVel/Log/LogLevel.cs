/*
 * Ranks log severity from None (0) to Error (4), each value described by its own name.
 */
using System.ComponentModel;

namespace VeldaVel.Log
{
	public enum LogLevel
	{
		[Description("None")]
		None = 0,
		[Description("Debug")]
		Debug = 1,
		[Description("Info")]
		Info = 2,
		[Description("Warning")]
		Warning = 3,
		[Description("Error")]
		Error = 4,
	}
}

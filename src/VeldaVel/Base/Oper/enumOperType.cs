/*
 * Numbers two operation kinds: move-to as 0, attack-target as 1.
 */
namespace VeldaVel.Base.Oper
{
	public enum enumOperType
	{
		oper_moveto = 0,
		oper_attacktarget = 1,
	}
}

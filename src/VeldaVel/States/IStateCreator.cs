/*
 * Declares an empty interface in the states namespace, so implementing it requires no members.
 */
namespace VeldaVel.States
{
	public interface IStateCreator
	{
	}
}

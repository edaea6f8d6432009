/*
 * Declares a contract whose implementers expose paired Lock and Unlock calls.
 */
namespace VeldaVel.Res
{
	public interface ISResProxy
	{
		void Lock();

		void Unlock();
	}
}

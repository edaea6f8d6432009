/*
 * Adds an overridable ChangeState to CoreControl; in this class it does nothing.
 */
namespace VeldaVel.Base.AI
{
    public class IAICoreControl : CoreControl
    {
        public IAICoreControl()
        {
        }

		public virtual void ChangeState( AIState.enumAIState aiIn )
		{
		}
    }
}

/*
 * Gives states their core as an AICoreControl, or null for other core types.
 */
namespace VeldaVel.Base.AI
{
	public class ABaseAIState : AIState
	{
		protected AICoreControl aiCore
		{
			get
			{
				return this.m_aiCore as AICoreControl;
			}
		}
	}
}

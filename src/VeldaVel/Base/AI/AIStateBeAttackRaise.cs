/*
 * Every override is empty, so the character stays in this state until the core changes it.
 */
namespace VeldaVel.Base.AI
{
	public class AIStateBeAttackRaise : ABaseAIState
	{
		public override void Create(IAICoreControl core)
		{
			base.Create(core);
		}

		public override void OnEnter()
		{
		}

		public override void OnLeave()
		{
		}

		public override void Update()
		{
		}
	}
}

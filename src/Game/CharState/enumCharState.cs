namespace Game.CharState
{
	public enum enumCharState
	{
		CharState_CanNotMove,			// 不能得到移动控制权
		CharState_CanNotCharStartInitiativeSkill,			// 不能释放技能
		CharState_BeAttackFreeze,		// 受击停顿
		CharState_BeAttackRaise,		// 受击冲上天
		CharState_Freeze,				// 静止不动，动画暂停
		CharState_Stun,					// 沉默，头上金星，动画暂停

		/// <summary>
		/// CharState_Max counts the states, so it must stay last.
		/// </summary>
		CharState_Max
	};
}

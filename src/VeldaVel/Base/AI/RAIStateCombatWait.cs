/*
 * Combat wait for the round AI. While the owner stands still, it rolls once a second with a 30
 * percent chance to step around the attack target. Leaving the state stops any movement, and being
 * hit sends the AI to trace the target.
 */
using UnityEngine;

namespace VeldaVel.Base.AI
{
    public class RAIStateCombatWait : RBaseAIState
    {
        #region 行为树
        public override void Create( IAICoreControl core )
        {
            base.Create(core);
        }
        #endregion


		#region 单状态基础函数
		public override void OnEnter()
		{
		}
		
		public override void OnLeave()
		{
			aiCore.GetMoveCtrl().Stop();
		}

		public override void OnBeAttacked( GameChar charAttacker )
		{
			aiCore.TraceCurTarget();
		}
		
		public override void Update()
		{
			if( aiCore.GetMoveCtrl().IsMoving() == false )
            {
                // Time spent moving does not count toward the one-second roll.
                _fInterval += Time.deltaTime;
                //计算AI逻辑
                if( _fInterval >= 1.0f )
                {
					if( Random.Range( 0.0f, 1.0f ) < 0.3f )
					{
						MoveAround();
					}

                    _fInterval = 0;
                }
            }
		}
		#endregion

		float _fInterval;
		float _fTimeOut;

		void MoveAround()
		{
			// No sidestep around a target that is gone.
			if( aiCore.GetAttackTarget() == null )
				return;

			float fForwardAngle = Game.GameCharCfg.GetEnemyForwardAngel();

			//目前的方向
			Vector3 vBetween = aiCore.GetOwner().transform.position - aiCore.GetAttackTarget().transform.position;

			//与目标的方向
			float fTargetAngel = Mathf.Atan2( vBetween.z, vBetween.x ) * Mathf.Rad2Deg;

			//确保他们的数量级一致
			for( ; fTargetAngel > 360.0f; fTargetAngel -= 360.0f )
			{ }

			for( ; fTargetAngel < 0.0f; fTargetAngel += 360.0f )
			{ }

			//获得一个随机的旋转方向
			float fSpinAngle = Random.Range( -10.0f, 10.0f );
			// Pushes the spin away from zero, giving 5 to 15 degrees either way.
			if( fSpinAngle > 0 )
				fSpinAngle += 5.0f;
			else
				fSpinAngle -= 5.0f;

			float fAngleResult = fTargetAngel + fSpinAngle;
			float fMinus = fAngleResult - fForwardAngle;
			if( fMinus > 180 )	//这个是正方向在0度的位置特殊处理的
				fMinus -= 360;
			if( fMinus < -180 )
				fMinus += 360;

			if( fMinus > 1 )
			{
				// Any result more than 1 degree from the forward angle is replaced by one that
				// lands at forward plus or minus 1. Example: target angle 90, forward 180, spin
				// +8. The result is 98 and the difference is -82, so the spin becomes 180 - 1 - 90
				// = 89 and the owner ends at 179 degrees.
				fSpinAngle = fForwardAngle + 1 - fTargetAngel;
			}
			else if( fMinus < -1 )
			{
				fSpinAngle = fForwardAngle - 1 - fTargetAngel;
			}
			
			for( ; fSpinAngle > 180; fSpinAngle -= 360 )
			{
			}
			
			for( ; fSpinAngle < -180; fSpinAngle += 360 )
			{
			}

			aiCore.GetMoveCtrl().MoveAroundTarget( aiCore.GetAttackTarget(), 0.0f, fSpinAngle * Mathf.Deg2Rad );
		}
    }
}

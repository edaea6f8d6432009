/*
 * Keeps the owner near a followed Transform with a NavMeshAgent. Create fetches the agent, sets
 * its speed to 1 and disables the MoveController's own movement; each Update mirrors the agent's
 * motion into the MoveController and, beyond 2.4 units, picks a new destination. SetFollowTarget
 * must run before the first Update, as AICoreControl.FollowTarget does.
 */
using System;
using UnityEngine;

namespace VeldaVel.Base.AI
{
	public class AIStateFollow : ABaseAIState
	{
		private Transform m_tranTarget;

		private NavMeshAgent m_agent;

		private MoveController m_ctrlMove;

		public override void Create(IAICoreControl core)
		{
			base.Create(core);
			this.m_agent = this.aiCore.GetOwner().gameObject.GetComponent<NavMeshAgent>();
			Debug.Log(this.m_agent);
			if (this.m_agent != null)
			{
				this.m_agent.speed = 1f;
			}
			this.m_ctrlMove = this.aiCore.GetOwner().GetMoveCtrl();
			this.m_ctrlMove.SetEnable(false);
		}

		public override void OnEnter()
		{
		}

		public override void OnLeave()
		{
		}

		public override void Update()
		{
			this.UpdateFollow();
		}

		public void SetFollowTarget(Transform tran)
		{
			this.m_tranTarget = tran;
		}

		private void MoveToTarget(Vector3 vTar)
		{
			this.m_agent.SetDestination(vTar);
		}

		private void UpdateFollow()
		{
			if (this.m_agent == null)
			{
				return;
			}
			if (this.m_ctrlMove == null)
			{
				return;
			}
			// The agent does the moving; the move controller only receives move or stop according
			// to the agent's speed.
			if (this.m_agent.velocity.magnitude > 0.1f)
			{
				this.m_ctrlMove.MoveTo(default(Vector3));
			}
			else
			{
				this.m_ctrlMove.Stop();
			}
			Vector3 vTarget = this.m_tranTarget.position;
			Vector3 vSelf = this.aiCore.GetOwner().transform.position;
			Vector3 vBetween = vSelf - vTarget;
			if (vBetween.magnitude > 2.4f)
			{
				bool bHit;
				Vector3 targetPos = this.GetTargetPos(out bHit);
				this.MoveToTarget(targetPos);
			}
		}

		private Vector3 GetTargetPos(out bool bHit)
		{
			Ray ray = default(Ray);
			RaycastHit raycastHit = default(RaycastHit);
			Vector3 vTarget = this.m_tranTarget.position;
			Vector3 vSelf = this.aiCore.GetOwner().transform.position;
			Vector3 vDir = vSelf - vTarget;
			vDir.Normalize();
			ray.origin = vTarget;
			ray.direction = vDir;
			// Casts from the target toward the owner for 1.2 units; a hit point is used, otherwise
			// the point 2 units out. Example: target at origin, owner at (3, 0, 0): distance 3
			// exceeds 2.4 and, with no hit, the destination is (2, 0, 0).
			if (Physics.Raycast(ray, out raycastHit, 1.2f))
			{
				bHit = true;
				return raycastHit.point;
			}
			bHit = false;
			return vTarget + vDir * 2f;
		}
	}
}

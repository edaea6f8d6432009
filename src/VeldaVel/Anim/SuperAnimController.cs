/*
 * Plays a character animation through an SACGameChar super-animation when one exists for the
 * model, otherwise through NormalAnimController. implPlayAnim records which path won and whether
 * the animation was a one-shot, and IsOnceAnimPlaying reads those flags so PlayStateAnim never
 * interrupts a running one-shot. Init must run before use; Update ticks both players each frame.
 */
using System.Text;
using UnityEngine;

namespace VeldaVel.Anim
{
	public class SuperAnimController
	{
		private GameChar _char;

		private bool _bOnceAnim;

		private bool _bNormalAnim;

		private SACGameChar _sac = new SACGameChar();

		private NormalAnimController _normal = new NormalAnimController();

		public void Init(GameChar c)
		{
			this._char = c;
			this._sac.Init(VeldaVel.Struct.Singleton<SAnimEventHandler>.It.GetHandler());
			this._sac.SetGameChar(c);
			this._normal.Init(c.GetAnimation());
			this._bNormalAnim = false;
		}

		public void Clear()
		{
			this._char = null;
			this._sac = null;
			this._normal.Clear();
			this._normal = null;
		}

		private string MakeAnimName(string anim)
		{
			// Example: model "hero" and anim "run" give "models/hero/run"; the normal fallback
			// receives the bare anim name.
			StringBuilder sbName = new StringBuilder(200);
			sbName.AppendFormat("models/{0}/{1}", this._char.strModelName, anim);
			return sbName.ToString();
		}

		public void SAnimCall_PlayAnim(string anim, float fTime)
		{
			this._normal.PlayAnim(anim, fTime);
		}

		public void PlayAnim(string anim, float fTime)
		{
			this.implPlayAnim(anim, fTime, true);
		}

		private void implPlayAnim(string anim, float fTime, bool bOnceAnim = true)
		{
			// The second argument is the loop flag, so one-shots play once and state animations
			// loop.
			if (!this._sac.PlayAnim(this.MakeAnimName(anim), !bOnceAnim))
			{
				if (bOnceAnim)
				{
					this._normal.PlayAnim(anim, fTime);
				}
				else
				{
					this._normal.PlayStateAnim(anim);
				}
				this._bNormalAnim = true;
				// Stopping the SAC here keeps an earlier super-animation from continuing alongside
				// the normal one.
				this._sac.StopAnim();
			}
			else
			{
				this._bOnceAnim = bOnceAnim;
				this._bNormalAnim = false;
			}
		}

		public bool IsOnceAnimPlaying()
		{
			if (this._bNormalAnim)
			{
				return this._normal.IsOnceAnimPlaying();
			}
			return this._bOnceAnim && this._sac.IsPlaying();
		}

		public void PlayStateAnim(string anim)
		{
			if (this.IsOnceAnimPlaying())
			{
				return;
			}
			this.implPlayAnim(anim, -1f, false);
		}

		public void Update()
		{
			this._normal.Update();
			this._sac.Update();
		}
	}
}

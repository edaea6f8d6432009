using UnityEngine;

namespace VeldaVel.Anim
{
	/// <summary>
	/// Plays one SAnimConfig on a clock; _nCursorEvent marks the next frame due, so each frame
	/// fires once per pass.
	/// </summary>
	public class SuperAnim
	{
		private float _fSpeed = 1f;

		private float _fTime;

		private bool _bLoop = true;

		private int _nCursorEvent;

		private ISAnimController _controller;

		private SAnimConfig _config;

		private VeldaVel.TEvent.ITEventHandler _handler;

		public void Init(ISAnimController con, VeldaVel.TEvent.ITEventHandler handler)
		{
			this._controller = con;
			this._handler = handler;
		}

		public void Reset()
		{
			this._fTime = 0f;
			this._nCursorEvent = 0;
			// Reset clears looping, so Start must set _bLoop again afterwards.
			this._bLoop = false;
		}

		public void Start(SAnimConfig config, bool bLoop = false)
		{
			// Starting the same config looping while it already loops leaves it running, so state
			// animations called every tick do not restart it. Other calls always restart.
			if (config == this._config)
			{
				if (bLoop && this._bLoop)
				{
					return;
				}
			}
			this.Reset();
			this._config = config;
			this._bLoop = bLoop;
			// Checks right away so that frames at time 0 fire in the Start call, without waiting
			// for the next Update.
			this.CheckTriggle();
		}

		public void Stop()
		{
			this.Reset();
			this._config = null;
		}

		private void CheckTriggle()
		{
			this._config.Triggle(this, this._fTime, ref this._nCursorEvent);
		}

		public void Update()
		{
			if (this._config == null)
			{
				return;
			}
			this._fTime += this._fSpeed * Time.deltaTime;
			this.CheckTriggle();
			if (this._bLoop)
			{
				// Wraps over-long steps. Example: total 2, time 4.5 leaves 0.5 after two passes.
				// The cursor resets so the frames fire again. A zero total time is not wrapped.
				while (this._config.fTotalTime > 0f && this._fTime > this._config.fTotalTime)
				{
					this._fTime -= this._config.fTotalTime;
					this._nCursorEvent = 0;
				}
			}
		}

		public bool IsPlaying()
		{
			if (this._config == null)
			{
				return false;
			}
			if (this._bLoop)
			{
				return true;
			}
			// A one-shot sequence still counts as playing at exactly its total time and stops only
			// after that.
			return this._fTime <= this._config.fTotalTime;
		}

		public VeldaVel.TEvent.ITEventHandler GetHandler()
		{
			return this._handler;
		}

		public ISAnimController GetCon()
		{
			return this._controller;
		}
	}
}

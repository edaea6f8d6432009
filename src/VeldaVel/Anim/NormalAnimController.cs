/*
 * Drives a Unity Animation component with two kinds of playback: a one-shot clip stretched to a
 * given duration, and a looping state clip. A one-shot clip stays the current once-animation until
 * Update counts its lifetime down to zero. It then becomes the last state for 0.3 seconds, and
 * replaying it within that window stops it first. Init must be called with the Animation before
 * playing, and Clear drops every reference.
 */
using UnityEngine;

namespace VeldaVel.Anim
{
    public class NormalAnimController
    {
        Animation _animation;
        
        string _onceName;
        AnimationState _animStateOnce;
        float _fOnceAnimLife = 0f;

        AnimationState _lastState = null;
        float _fFadeoutLife = 0f;

        AnimationState _curState = null;

        public void Init(Animation anim)
        {
            _animation = anim;
            _animStateOnce = null;
            _curState = null;
        }

        public void Clear()
        {
            _animation = null;
            _animStateOnce = null;
            _lastState = null;
            _curState = null;
        }

        public void PlayAnim(string anim, float fTime)
        {
            if (_animation == null)
            {
                return;
            }

            AnimationState animState = _animation[anim];
            if (animState == null)
            {
                return;
            }

            if (fTime > 0 && fTime > 0f)
            {
                // Stretches the clip to last fTime: a 2 second clip with fTime 0.5 plays at speed
                // 4 and lives 0.5 seconds.
                animState.speed = animState.length / fTime;
                _fOnceAnimLife = fTime;
            }
            else
            {
                // A non-positive fTime plays the clip at normal speed for one clip length.
                animState.speed = 1.0f;
                _fOnceAnimLife = animState.length;
            }

            bool bOnceAnimPlaying = ( _animStateOnce == animState);
            if (bOnceAnimPlaying)
            {
                // Stopping first makes the clip restart from its beginning instead of CrossFade
                // continuing it.
                _animation.Stop(anim);
            }

            bool bLastAnimPlaying = (_lastState != null && animState == _lastState);
            if ( bLastAnimPlaying || _animation.IsPlaying(anim))
            {
                _animation.Stop(anim);
            }

            _onceName = anim;
            _animStateOnce = animState;
            _curState = animState;

            // ClampForever holds the last frame after the clip ends.
            animState.wrapMode = WrapMode.ClampForever;
            float fCrossFadeTime = AnimController.DEFAULT_ANIM_FADETIME;
            // Short clips fade in over 30% of their lifetime, so a 0.5 second clip fades over 0.15
            // seconds; clips lasting a second or more use the default fade.
            if (_fOnceAnimLife < 1f)
            {
                fCrossFadeTime = _fOnceAnimLife * 0.3f;
            }

            _animation.CrossFade(anim, fCrossFadeTime);
        }

        public bool IsNowOnceAnim()
        {
            return _animStateOnce != null;
        }

        /// <summary>
        /// Stays true until Update ends the once-animation's lifetime; the Animation's own playing
        /// state is not consulted.
        /// </summary>
        public bool IsOnceAnimPlaying()
        {
            if (_animation == null)
            {
                return false;
            }

            if (!IsNowOnceAnim())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        ///  状态下播放动画
        /// </summary>
        public void PlayStateAnim(string anim)
        {
            if (_animation == null)
            {
                return;
            }

            AnimationState animState = _animation[anim];
            if (animState == null)
            {
                return;
            }

            animState.wrapMode = WrapMode.Loop;

            _animation.CrossFade(anim, AnimController.DEFAULT_ANIM_FADETIME);
            _curState = animState;

            // Clearing the once-animation stops Update from counting down its lifetime.
            _animStateOnce = null;
        }

        /// <summary>
        /// Must be called every frame; both timers count down by Time.deltaTime.
        /// </summary>
        public void Update()
        {
            if (_lastState != null)
            {
                _fFadeoutLife -= Time.deltaTime;
                if (_fFadeoutLife <= 0f)
                {
                    _lastState = null;
                }
            }
            if (IsNowOnceAnim())
            {
                _fOnceAnimLife -= Time.deltaTime;
                if (_fOnceAnimLife <= 0f)
                {
                    _fFadeoutLife = 0.3f;
                    _lastState = _animStateOnce;
                    _animStateOnce = null;
                }
            }
        }
    }
}

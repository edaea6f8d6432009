/*
 * Plays configured animations through one SuperAnim, looking configs up by name in
 * SAnimConfigFactory.
 */
using UnityEngine;

using VeldaVel.TEvent;

namespace VeldaVel.Anim
{
    public class BaseSAnimController : ISAnimController
    {
        protected SuperAnim _curAnim;

        public BaseSAnimController()
        {
            _curAnim = new SuperAnim();
        }

        /// <summary>
        /// Must be called before playing; it passes this controller and the event handler to the
        /// SuperAnim.
        /// </summary>
        public void Init(ITEventHandler handler)
        {
            _curAnim.Init(this, handler);
        }

        public void StopAnim()
        {
            _curAnim.Stop();
        }

        public bool PlayAnim(string animName, bool bLoop = false)
        {
            SAnimConfig anim = Struct.Singleton<SAnimConfigFactory>.It.GetSAnim(animName);
            // A null config, for example because its file is missing, is reported as false.
            if (anim == null)
            {
                return false;
            }
            else
            {
                PlayAnim(anim, bLoop);
                return true;
            }
        }

        public void PlayAnim(SAnimConfig cfg, bool bLoop)
        {
            _curAnim.Start(cfg, bLoop);
        }

        /// <summary>
        /// _curAnim is set in the constructor, so these null checks only matter if a subclass
        /// clears it.
        /// </summary>
        public bool IsPlaying()
        {
            if (_curAnim == null)
                return false;
            return _curAnim.IsPlaying();
        }

        public void Update()
        {
            if (_curAnim != null)
            {
                _curAnim.Update();
            }
        }
    }
}

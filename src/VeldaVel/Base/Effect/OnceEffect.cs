/*
 * Plays a one-shot effect at the position given by an IPosProvider. Once bound, it plays the
 * "once" clip and ends when that clip's length has passed. Without an Animation it ends after
 * m_fLife seconds, and without the clip after the 5-second default. Until then, Update moves it
 * with the provider each frame.
 */
#region

using UnityEngine;

#endregion

namespace VeldaVel.Base.Effect
{
    public class OnceEffect : BaseEffectAnimationable
    {
        private const float DEFAULT_LIFE = 5f;
        private const string strAnimOnce = "once";

        /// <summary>
        /// Set by EffectController from the fLife argument; only read when there is no Animation.
        /// </summary>
        public float m_fLife;
        private float m_fTimeToEnd;
        public IPosProvider pos;
        /// <summary>
        /// Cleared by spoInit each time the object is taken from the pool; when set, IsOver is true
        /// at once.
        /// </summary>
        private bool _bForceOver;

        public override void spoCleanup()
        {
            // base.spoCleanup runs first, then the provider reference is dropped so a pooled
            // object holds no transform.
            base.spoCleanup();
            pos = null;
        }

        public override void spoInit()
        {
            base.spoInit();
            _bForceOver = false;
        }

        /// <summary>
        /// With no provider, the effect starts at the origin with no rotation.
        /// </summary>
        public override Vector3 GetStartPos()
        {
            if (pos == null)
            {
                return Vector3.zero;
            }
            return pos.GetPos();
        }

        public override Quaternion GetStartRot()
        {
            if (pos == null)
            {
                return Quaternion.identity;
            }
            return pos.GetRot();
        }

        public override void OnBinded()
        {
            PlayAnim(strAnimOnce);
        }

        public override bool IsOver()
        {
            if (_bForceOver)
            {
                return true;
            }
            // Before binding there is no end time, so the effect is never reported over.
            return _bBinded ? Time.time >= m_fTimeToEnd : false;
        }

        public override void Update()
        {
            if (!_bBinded)
            {
                return;
            }

            if (pos == null)
            {
                return;
            }
            if (m_effect == null)
            {
                return;
            }

            m_effect.transform.position = pos.GetPos();
            // TransformPosProvider always answers true here, so the rotation is copied every
            // frame.
            if (pos.NeedUpdateRot())
            {
                m_effect.transform.rotation = pos.GetRot();
            }
        }

        /// <summary>
        /// Sets the end time by case. With no Animation, a life of 0 becomes 5 seconds. With no
        /// clip of that name, the life is always 5 seconds and any m_fLife is overwritten.
        /// Otherwise the clip's length is used: a 1.5-second clip started at Time.time 10 ends at
        /// 11.5.
        /// </summary>
        private void PlayAnim(string strAnim)
        {
            if (m_animation == null)
            {
                if (m_fLife == 0)
                {
                    m_fLife = DEFAULT_LIFE;
                }
                m_fTimeToEnd = Time.time + m_fLife;
                return;
            }

            var clip = m_animation.GetClip(strAnim);
            if (clip == null)
            {
                m_fLife = DEFAULT_LIFE;
                m_fTimeToEnd = Time.time + m_fLife;
                return;
            }

            m_fTimeToEnd = Time.time + clip.length;
            m_animation.Play(strAnim);
        }
    }
}

/*
 * Tracks one one-shot sound. While its clip is still loading, IsOver reports only cancellation;
 * after loading, it compares Time.time with the stored end time.
 */
namespace VeldaVel.Sound
{
    using UnityEngine;
    public class SoundOnceObject
    {
        public int idSound;
        public bool bWaitLoad;
        public bool bCanceled;
        public AudioSource source;
        public float fToEnd;
        public float fVolume;
        public MusicFadeout fadeout = null;
        public SoundOnceObject()
        {
            bWaitLoad = true;
            bCanceled = false;
        }
        public bool IsOver()
        {
            if (bWaitLoad) return bCanceled;
            return Time.time >= fToEnd;
        }
    }
}

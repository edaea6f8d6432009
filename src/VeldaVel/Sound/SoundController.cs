/*
 * Plays one-shot sounds for an object. SoundController keeps the transform given to Init and
 * forwards play requests to AudioManager with that transform. SoundOnceNotify is a resource-load
 * callback: it stores a sound id, volume and parent transform, and on completion hands them to
 * AudioManager.taskPlayOnce together with the loaded clip.
 */
using System;
namespace VeldaVel.Sound
{
    using VeldaVel.Res;
    using VeldaVel.Manager;
    using UnityEngine;
    

    public class SoundController
    {
        Transform _tran;
		int _nLoopID = 1;
		public SoundController()
		{
		}
        /// <summary>
        /// A null object leaves no transform, so null is passed to AudioManager as the parent.
        /// </summary>
        public void Init(GameObject obj)
        {
            if (obj != null)
            {
                _tran = obj.transform;
            }
            else
            {
                _tran = null;
            }
        }

        public void PlayOnce(string soundName, float volume)
        {
            AudioManager.It.PlayOnce(soundName, 1,_tran);
        }
    }

    /// <summary>
    /// Holds the play settings until a resource load finishes, then hands them to AudioManager with
    /// the result.
    /// </summary>
    public class SoundOnceNotify: ResNotify
    {
        string _strSound;
        float _fVolume;
        Transform _tranParent;
        int _idSound;
        public SoundOnceNotify(int idSound,string strSound, float fVolume, Transform parent)
        {
            _strSound = strSound;
            _tranParent = parent;
            _fVolume = fVolume;
            _idSound = idSound;
        }
        /// <summary>
        /// Passes the clip even when loading failed or the object is not an AudioClip, so the
        /// manager receives null. Any exception is logged and goes no further.
        /// </summary>
        public override void OnResNotify(UnityEngine.Object objLoaded)
        {
            try
            {
                AudioClip clip = null;
                if (objLoaded != null)
                {
                    clip = objLoaded as AudioClip;
                }
                AudioManager.It.taskPlayOnce(_idSound, clip, _fVolume, _tranParent);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

}

/*
 * Idle task that, unless canceled, loads the named clip with delayed lifetime and passes it to
 * AudioManager's looping playback. A load that is not a clip gives null.
 */
namespace VeldaVel.Sound
{
    using VeldaVel.Manager;
    using VeldaVel.Res;
    using UnityEngine;
    public class SoundPlayLoopTask: IdleTask
    {
        int _nID;
        string _strSound;
        float _fVolume;
		Transform _tranParent;
		bool _bCanceled;
		public override void Execute()
		{
			if (_bCanceled)
			{
				return;
			}
			AudioClip clip = ResourcesMgr.It.LoadLocalPrefab(_strSound, eResLifeType.lifetype_delay) as AudioClip;
			AudioManager.It.taskPlayLoop(_nID,clip, _fVolume,_tranParent);
		}
    }
}

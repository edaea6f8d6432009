/*
 * Plays one-shot and looping sounds on AudioSource objects that it creates under the global sound
 * root, then stops and parks or destroys them when they are done. PlayOnce reserves an id and a
 * SoundOnceObject. If the clip's bundle is already found, it plays at once; otherwise it starts a
 * streaming load and hands it a SoundOnceNotify built from that id, volume and parent.
 * taskPlayOnce plays a loaded clip for an id, and taskPlayLoop plays a loop registered in
 * _dictSoundLoop in the same way. A recurring timer, registered when It first builds the instance,
 * sweeps _listOnce and frees finished sources through OnFreeDelay.
 */
using System;
using System.Collections.Generic;

using VeldaVel.Struct;
using VeldaVel.Log;
using VeldaVel.Sound;
using UnityEngine;
using VeldaVel.Res;

namespace VeldaVel.Manager{
    public class AudioManager {
        /// <summary>
        /// Extra second added after the clip length when fToEnd is set, so a once sound is kept a
        /// little past its end.
        /// </summary>
        private const float constOnceFreeDelay = 1.0f;
        // single instance
        private static AudioManager _instance;

        /// <summary>
        /// While false, as initialised, freed sources are destroyed; when true they are parked in
        /// _listFree for GetAudioSource to reuse.
        /// </summary>
        private bool _bRecycleSoundSource = false;
        private bool _bLog = false;

        /// <summary>
        /// Counters only: NewAudioSource bumps _iSrcAlloced even when AddComponent yields null, and
        /// OnFreeDelay bumps _iSrcFreed.
        /// </summary>
        private int _iSrcAlloced = 0;
        private int _iSrcFreed = 0;

        private string _AudioRoot = "";
        private AudioListener mListener;

        // 资源音量
        private float _fSoundVolume = 1.0f;
        // 音乐音量
        private float _fMusicVolume = 1.0f;

        private AudioSource _2DSource;

        // list of free audio source
        List<AudioSource> _listFree = new List<AudioSource>();

        // list of playing once audio sources
        List<SoundOnceObject> _listOnce = new List<SoundOnceObject>();
        // dictionary of playing loop audio sources
        Dictionary<int, SoundLoop> _dictSoundLoop = new Dictionary<int, SoundLoop>();

        // current music id
        int _nMusicID = -1;

        int _nSoundIDAlloced = 1;


        // Private constructor for singleton
        private AudioManager(){
            // Fires OnTimer after one second and then every second on TimerManager's wall clock,
            // while fToEnd is measured in Time.time; finished once sounds are only noticed at
            // these ticks.
            TimerManager.Instance.addTimer(
                this.OnTimer, 1.0f, 1.0f, new object[] { }
            );                
        }

        int AllocSoundID(){
            // Post-increment, so ids run 1, 2, 3 and so on, and never equal -1, the value PlayOnce
            // returns on failure.
            return _nSoundIDAlloced ++;
        }

        // Resource callback
        public void taskPlayLoop(int nID, AudioClip clip, float fVolume, Transform parent){
            SoundLoop so;

            // loop not exist
            if(!_dictSoundLoop.TryGetValue(nID, out so)){
                return;
            }

            // reset loadtask
            so.task = null;

            if (clip == null){
                return;
            }

            AudioSource src = GetAudioSource ();
            if(src == null){
                return;
            }

            FollowTarget(src, parent);

            so.source = src;
            src.clip = clip;

            // set volume
            if (so.bMusic)
            {
                src.volume = _fMusicVolume * fVolume;
                src.priority = 0;
            }
            else
                src.volume = _fSoundVolume * fVolume;
            src.loop = true;
            src.Play();
        }

        /// <summary>
        /// Registers the object in _listOnce before any clip exists, marked bWaitLoad, so
        /// taskPlayOnce can find the id whether the clip arrives now or later.
        /// </summary>
        SoundOnceObject AllocOnceObject(){
            SoundOnceObject so = new SoundOnceObject();

            so.idSound = AllocSoundID();
            so.bWaitLoad = true;

            _listOnce.Add(so);

            return so;
        }
        /// <summary>
        /// Linear search by id; null means the sweep has already removed the object.
        /// </summary>
        SoundOnceObject FindOnceObject(int id){
            for(int i=0; i<_listOnce.Count; ++i){
                if(_listOnce[i].idSound == id){
                    return _listOnce[i];
                }
            }
            return null;
        }


        // play a sound once
        // arg should be scaled to audio manager, 0~1.0
        public int PlayOnce(string soundName, float fVolume = 1.0f, Transform parent = null){
            // Returns -1 without allocating anything when the sound volume is 0 or the name is
            // empty. Otherwise fVolume is scaled here once, and taskPlayOnce uses it as is: 0.5 at
            // sound volume 0.6 plays at 0.3.
            if (_fSoundVolume == 0)
            {
                return -1;
            }
            // alloc sound source
            if(string.IsNullOrEmpty (soundName)){
                return -1;
            }
            fVolume *= _fSoundVolume;

            return implABPlayOnce(soundName, fVolume, parent);
        }

        /// <summary>
        /// A null parent falls back to the global sound root, which FollowTarget treats as needing
        /// no follower. ResUtil splits soundName into the path and asset name used for the bundle
        /// lookup. The id is returned in both branches, even if the clip later turns out null.
        /// </summary>
        int implABPlayOnce(string soundName, float fVolume = 1.0f, Transform parent = null)
        {
            if (string.IsNullOrEmpty(soundName))
            {
                return -1;
            }
            if (parent == null)
            {
                parent = globalRoot;
            }

            string path = ResUtil.MakePath(soundName);
            string name = ResUtil.GetNameFromPath(soundName);
            var res = VeldaVel.Res.ResourcesMgr.It.FindBundleRes(path, name, typeof(AudioClip)) as BundleRes;
          

            SoundOnceObject so = AllocOnceObject();
            // A found bundle resource is played synchronously. The clip is read only when both the
            // bundle and the named asset exist; otherwise null is passed and taskPlayOnce does
            // nothing.
            if (res != null){
                AudioClip clip = null;
                if (res.GetBundle() != null && res.GetBundle().GetAsset(name) != null)
                {
                    clip = res.GetBundle().GetAsset(name).GetAsset() as AudioClip;
                }
                taskPlayOnce(so.idSound, clip, fVolume, parent);
            }else{
                // The clip is streamed with the delayed lifetime type; the notify carries the id,
                // the original name, the already scaled volume and the parent.
                Singleton<Res.ResCategoryMgr>.It.sound.LoadStreamingRes(
                    path, name,
                    new SoundOnceNotify(so.idSound, soundName, fVolume, parent),
                    typeof(AudioClip),
                    VeldaVel.Res.eResLifeType.lifetype_delay);
            }

            return so.idSound;
        }

        public void taskPlayOnce(int id, AudioClip clip, float fVolume, Transform parent){
            // resource not loaded
            if (clip == null){
                return;
            }

            // once object released
            SoundOnceObject so = FindOnceObject(id);
            if(so == null){
                return;
            }

            AudioSource src = GetAudioSource ();
            if (src == null)
            {
                return;
            }

            FollowTarget(src, parent);

            // play
            src.loop = false;
            src.clip = clip;
            src.volume = fVolume;
            src.Play ();
            if (_bLog)
                UnityEngine.Debug.Log(clip.name + " begin play with" + src.ToString());

            // Udpate Once Object info
            so.bWaitLoad = false;
            so.source = src;
            so.fVolume = fVolume;
            // Example: a 2.5 s clip started at Time.time 10 gets fToEnd 13.5.
            so.fToEnd = Time.time + clip.length + constOnceFreeDelay;            
        }

        bool IsOnceOver(SoundOnceObject so){
            return so.IsOver();
        }
        /// <summary>
        /// Objects that never got a source, because they were still loading or got a null clip,
        /// free nothing here. Otherwise any fadeout component is destroyed and the source goes back
        /// through OnFreeDelay.
        /// </summary>
        void FreeOnceSound(SoundOnceObject so){
            AudioSource src = so.source;
            if(null == src){
                return;
            }

            // log
            LogPlayOver(src);

            if (so.fadeout != null)
            {
                UnityEngine.Object.Destroy(so.fadeout);
            }

            // free audio source
            FreeAudioSource (src);
        }
        void UpdateOnceSound(){
            SoundOnceObject so;
            int i = 0;
            // Removes in place: after RemoveAt the next item shifts into index i, so i advances
            // only when nothing was removed. With [A, B] and A over, B is checked at index 0 next.
            while (i < _listOnce.Count)
            {
                so = _listOnce[i];
                if(IsOnceOver(so)){
                    FreeOnceSound(so);
                    _listOnce.RemoveAt (i);
                    continue;
                }
                i++;
            }
        }

        void LogPlayOver(AudioSource src)
        {
            if(_bLog){
                if (src.clip == null)
                { 
                    UnityEngine.Debug.Log (src.ToString () + " play over");
                }else{
                    UnityEngine.Debug.Log (src.clip.name + " play over with " + src.ToString ());
                }
            }
        }

        public static AudioManager It{
            get{
                if (_instance == null) {
                    _instance = new AudioManager ();
                }
                return _instance;
            }
        }


        Transform globalRoot{
            get{
                return GlobalRoot.globalSoundRoot.transform;
            }
        }

        /// <summary>
        /// Distances 3 and 10 bound the 3D rolloff; the parent is the global root, where unfollowed
        /// sources stay.
        /// </summary>
        void InitAudioSource(AudioSource source){
            source.minDistance = 3;
            source.maxDistance = 10;
            source.transform.parent = globalRoot;
        }

        // Logic of audiomanager
        AudioSource FindFreeSource(){
            // return null if no free audio source
            if (_listFree.Count == 0) {
                return null;
            }

            // Hands out the oldest parked source first.
            AudioSource source = _listFree [0];
            _listFree.RemoveAt (0);

            Log.Log.Asset.Print ("AudioSource {0} reuse!", source.GetInstanceID ());

            return source;
        }

        AudioSource NewAudioSource()
        {
            GameObject go = new GameObject("sound");
            if (go == null) {
                return null;
            }

            AudioSource source = go.AddComponent<AudioSource> ();

            if (source != null) {
                InitAudioSource (source);
                Log.Log.Asset.Print ("AudioSource {0} alloced!", source.GetInstanceID ());
            }
            _iSrcAlloced++;

            return source;
        }
        /// <summary>
        /// Uses a parked source if there is one and creates a new one only when _listFree is empty.
        /// </summary>
        AudioSource GetAudioSource(){
            AudioSource source = FindFreeSource ();
            if (source == null) {
                source = NewAudioSource ();
            }
            return source;
        }
        void FreeAudioSource(AudioSource src){  
            OnFreeDelay(src);
        }
        /// <summary>
        /// Returns the source to a blank state: stopped, without a clip, at local origin under the
        /// global root, and with no follower. A reused source therefore neither replays the old
        /// clip nor tracks the old target. It is then parked or destroyed according to
        /// _bRecycleSoundSource.
        /// </summary>
        private void OnFreeDelay(AudioSource src)
        {
            Log.Log.Asset.Print ("AudioSource {0} Freed!", src.GetInstanceID ());
            src.Stop ();
            src.clip = null;
            src.transform.parent = globalRoot;
            src.transform.localPosition = Vector3.zero;

            RemoveFollow (src);

            _iSrcFreed++;

            if(_bRecycleSoundSource){
                _listFree.Add (src);
            }
            else{
                UnityEngine.Object.Destroy(src.gameObject);
            }
        }
        /// <summary>
        /// Sources already live under the global root, so that parent needs no follower. Every
        /// other call adds a fresh FollowTargetTransform, which is why RemoveFollow must strip it
        /// when the source is freed.
        /// </summary>
        void FollowTarget(AudioSource src, Transform parent){
            if (parent == globalRoot) {
                return;
            }

            FollowTargetTransform follower = src.gameObject.AddComponent<FollowTargetTransform> ();
            if (follower == null) {
                return;
            }

            follower._target = parent;
        }
        void RemoveFollow(AudioSource src){
            FollowTargetTransform follow = src.gameObject.GetComponent<FollowTargetTransform> ();
            if (follow == null) {
                return;
            }

            GameObject.Destroy (follow);
        }

        void OnTimer(object[] args){
            Update ();
        }

        private void Update(){
            UpdateOnceSound ();
        }
    }
}

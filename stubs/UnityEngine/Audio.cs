// Part of the stand-in for the game engine, which is not on this machine and is not rebuilt: it
// stands in for the engine's AudioSource, AudioClip and AudioListener. Nothing is heard; a source
// keeps its settings and knows, by the clock, whether its clip is still playing.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        float _length;

        internal AudioClip(string name, float length)
        {
            this.name = name;
            _length = length;
        }

        /// <summary>
        /// Seconds; set from the bundle that holds the clip.
        /// </summary>
        public float length
        {
            get { return _length; }
            internal set { _length = value; }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public int priority = 128;
        public float minDistance = 1f;
        public float maxDistance = 500f;

        bool _played;
        float _startTime;

        /// <summary>
        /// From Play() until the clip's length has passed (for ever while looping); false after
        /// Stop() or without a clip.
        /// </summary>
        public bool isPlaying
        {
            get
            {
                if (!_played || clip == null)
                    return false;
                return loop || Time.time - _startTime < clip.length;
            }
        }

        public void Play()
        {
            _played = true;
            _startTime = Time.time;
        }

        public void Stop()
        {
            _played = false;
        }

        internal override void CopyFrom(Component original)
        {
            AudioSource s = (AudioSource)original;
            clip = s.clip;
            volume = s.volume;
            loop = s.loop;
            priority = s.priority;
            minDistance = s.minDistance;
            maxDistance = s.maxDistance;
        }
    }

    public class AudioListener : Behaviour
    {
    }
}

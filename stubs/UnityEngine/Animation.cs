// Part of the stand-in for the game engine (the engine is not on this machine; it is not rebuilt):
// the legacy Animation component, its AnimationStates and AnimationClips. Nothing is posed; a
// state only keeps its time. One state plays at a time (no blending).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        ClampForever = 8,
    }

    public enum AnimationCullingType
    {
        AlwaysAnimate = 0,
        BasedOnRenderers = 1,
    }

    public class AnimationClip : Object
    {
        float _length;

        public AnimationClip()
        {
        }

        /// <summary>
        /// Seconds. host: settable.
        /// </summary>
        public float length
        {
            get { return _length; }
            set { _length = value; }
        }
    }

    public class AnimationState
    {
        readonly string _name;
        internal AnimationClip clip;
        internal bool playing;
        float _time;
        float _speed = 1f;
        WrapMode _wrapMode = WrapMode.Default;

        internal AnimationState(string name, AnimationClip clip)
        {
            _name = name;
            this.clip = clip;
        }

        public string name
        {
            get { return _name; }
        }

        public float time
        {
            get { return _time; }
            set { _time = value; }
        }

        public float speed
        {
            get { return _speed; }
            set { _speed = value; }
        }

        /// <summary>
        /// The clip's length.
        /// </summary>
        public float length
        {
            get { return clip != null ? clip.length : 0f; }
        }

        public WrapMode wrapMode
        {
            get { return _wrapMode; }
            set { _wrapMode = value; }
        }

        /// <summary>
        /// True while the state plays; setting it false pauses it where it is.
        /// </summary>
        public bool enabled
        {
            get { return playing; }
            set { playing = value; }
        }

        internal void Stop()
        {
            playing = false;
            _time = 0f;
        }

        internal void Advance(float deltaTime)
        {
            float len = length;
            _time += deltaTime * _speed;
            switch (_wrapMode)
            {
                case WrapMode.Loop:
                    if (len <= 0f)
                        _time = 0f;
                    else if (_time >= len || _time < 0f)
                    {
                        _time = (float)(_time - Math.Floor(_time / (double)len) * len);
                        if (_time >= len || _time < 0f)
                            _time = 0f;
                    }
                    break;
                case WrapMode.ClampForever:
                    if (_time > len)
                        _time = len;
                    else if (_time < 0f)
                        _time = 0f;
                    break;
                // Default is treated like Once here, stopping and rewinding past either end,
                // because the stub's clips keep no wrap mode; the engine takes Default from the
                // clip's own setting.
                default:
                    if (_time > len || _time < 0f)
                        Stop();
                    break;
            }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> _states = new List<AnimationState>();
        AnimationCullingType _cullingType = AnimationCullingType.BasedOnRenderers;

        /// <summary>
        /// host: gives the Animation a clip under that name, with a state for it (replacing the
        /// clip of a state of the same name).
        /// </summary>
        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null)
                throw new ArgumentNullException("clip");
            AnimationState state = Find(newName);
            if (state != null)
            {
                state.clip = clip;
                return;
            }
            _states.Add(new AnimationState(newName, clip));
        }

        AnimationState Find(string name)
        {
            foreach (AnimationState s in _states)
            {
                if (s.name == name)
                    return s;
            }
            return null;
        }

        /// <summary>
        /// The state of that name, or null.
        /// </summary>
        public AnimationState this[string name]
        {
            get { return Find(name); }
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState state = Find(name);
            return state != null ? state.clip : null;
        }

        public AnimationCullingType cullingType
        {
            get { return _cullingType; }
            set { _cullingType = value; }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in _states)
                {
                    if (s.playing)
                        return true;
                }
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = Find(name);
            return state != null && state.playing;
        }

        /// <summary>
        /// Plays that state and stops the others; a state already playing keeps its time. False
        /// when there is no such state.
        /// </summary>
        public bool Play(string animation)
        {
            AnimationState state = Find(animation);
            if (state == null)
                return false;
            // This stops every other state, since the stub has no layers; the engine's default
            // play mode stops only the states on the same layer.
            foreach (AnimationState s in _states)
            {
                if (s != state)
                    s.Stop();
            }
            state.playing = true;
            return true;
        }

        /// <summary>
        /// Both CrossFade overloads ignore the fade here: the state plays at once and every other
        /// state stops, while the engine blends the states over a fade time.
        /// </summary>
        public void CrossFade(string animation)
        {
            Play(animation);
        }

        public void CrossFade(string animation, float fadeLength)
        {
            Play(animation);
        }

        public void Stop(string name)
        {
            AnimationState state = Find(name);
            if (state != null)
                state.Stop();
        }

        public void Stop()
        {
            foreach (AnimationState s in _states)
                s.Stop();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _states.ToArray().GetEnumerator();
        }

        internal override void EngineUpdate()
        {
            float dt = Time.deltaTime;
            // Culling is ignored here, so playing states advance each frame whatever cullingType
            // says; under BasedOnRenderers the engine stops animating models whose renderers are
            // not visible.
            foreach (AnimationState s in _states)
            {
                if (s.playing)
                    s.Advance(dt);
            }
        }

        internal override void CopyFrom(Component original)
        {
            Animation a = (Animation)original;
            _states.Clear();
            foreach (AnimationState s in a._states)
            {
                AnimationState copy = new AnimationState(s.name, s.clip);
                copy.speed = s.speed;
                copy.wrapMode = s.wrapMode;
                _states.Add(copy);
            }
            _cullingType = a._cullingType;
        }
    }
}

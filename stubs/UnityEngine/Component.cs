// Stand-in for the game engine's Component, Behaviour, MonoBehaviour and ScriptableObject (the
// engine is not on this machine). The scene calls a behaviour's Awake, Start, Update and the other
// messages by name, of any visibility, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObject0;

        public GameObject gameObject
        {
            get { return gameObject0; }
        }

        /// <summary>
        /// Throws once the object is destroyed, as the engine does.
        /// </summary>
        public Transform transform
        {
            get
            {
                if (destroyed)
                    throw new NullReferenceException("The object of type " + GetType().Name + " has been destroyed.");
                return gameObject0.transform;
            }
        }

        public override string name
        {
            get { return gameObject0.name; }
            set { gameObject0.name = value; }
        }

        public string tag
        {
            get { return gameObject0.tag; }
            set { gameObject0.tag = value; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject0.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObject0.GetComponent(type);
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return gameObject0.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return gameObject0.GetComponentsInChildren<T>();
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            gameObject0.SendMessage(methodName, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            gameObject0.SendMessage(methodName, value, options);
        }

        internal virtual bool IsLive()
        {
            return !destroyed;
        }

        /// <summary>
        /// The engine's own work on its components each frame (Animation, NavMeshAgent).
        /// </summary>
        internal virtual void EngineUpdate()
        {
        }

        /// <summary>
        /// Instantiate: takes the original's settings into this fresh copy.
        /// </summary>
        internal virtual void CopyFrom(Component original)
        {
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;

        internal override bool IsLive()
        {
            return !destroyed && enabled && gameObject0.activeInHierarchy;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

        internal bool awoken;
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null");
                return;
            }
            Coroutines.Start(this, routine);
        }

        /// <summary>
        /// The method of that name on the type or its bases, of any visibility.
        /// </summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo m;
            if (s_methods.TryGetValue(key, out m))
                return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (candidate.Name == name && candidate.GetParameters().Length <= 1)
                    {
                        m = candidate;
                        break;
                    }
                }
            }
            s_methods[key] = m;
            return m;
        }

        /// <summary>
        /// An exception in a message is logged and the frame goes on, as in the engine.
        /// </summary>
        internal static void Run(MethodInfo m, object target, object[] args)
        {
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal void Invoke(string method, params object[] args)
        {
            MethodInfo m = FindMethod(GetType(), method);
            if (m == null)
                return;
            Run(m, this, m.GetParameters().Length == 0 ? null : args);
        }

        internal void Wake()
        {
            awoken = true;
            Invoke("Awake");
        }

        internal void EnsureStarted()
        {
            if (started)
                return;
            started = true;
            Invoke("Start");
        }
    }

    public class ScriptableObject : Object
    {
    }

    /// <summary>
    /// Running coroutines: each runs to its first yield at once, then one step a frame while its
    /// behaviour is live.
    /// </summary>
    internal static class Coroutines
    {
        static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> s_running = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();

        internal static void Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (Advance(routine))
                s_running.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(owner, routine));
        }

        static bool Advance(IEnumerator routine)
        {
            try
            {
                return routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
        }

        internal static void Step()
        {
            foreach (var pair in s_running.ToArray())
            {
                if (pair.Key.destroyed)
                    s_running.Remove(pair);
                else if (pair.Key.IsLive() && !Advance(pair.Value))
                    s_running.Remove(pair);
            }
        }

        internal static void Clear()
        {
            s_running.Clear();
        }
    }
}

// Stand-in for the game engine's GameObject (the engine is not on this machine): a named, tagged
// node of the scene that holds a Transform and other components.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver,
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf0 = true;
        internal bool keepOnLoad;
        readonly Transform _transform;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        /// <summary>
        /// An asset (a prefab from a bundle or Resources) is made outside the scene: it gets no
        /// updates and Find does not see it.
        /// </summary>
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            _transform = new Transform();
            Attach(_transform);
            if (inScene)
                Scene.Add(this);
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public bool activeSelf
        {
            get { return activeSelf0; }
        }

        internal bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.activeSelf0)
                        return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            // Only the flag changes here, so no OnEnable or OnDisable runs on the object's
            // behaviours, unlike Unity, where SetActive calls them.
            activeSelf0 = value;
        }

        internal void Attach(Component c)
        {
            c.gameObject0 = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T), true);
            Attach(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
                mb.Wake();
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            return GetComponent(typeof(T)) as T;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            var list = new List<T>();
            Collect(_transform, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, List<T> list) where T : Component
        {
            if (!t.gameObject.activeSelf0)
                return;
            foreach (Component c in t.gameObject.components)
            {
                T found = c as T;
                if (found != null)
                    list.Add(found);
            }
            for (int i = 0; i < t.childCount; i++)
                Collect(t.GetChild(i), list);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            Send(methodName, null, false, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Send(methodName, value, true, options);
        }

        void Send(string methodName, object value, bool hasValue, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null)
                    continue;
                MethodInfo m = MonoBehaviour.FindMethod(mb.GetType(), methodName);
                if (m == null)
                    continue;
                received = true;
                object[] args = m.GetParameters().Length == 0 ? null : new object[] { hasValue ? value : null };
                MonoBehaviour.Run(m, mb, args);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// The first active object of the scene with that name, or null.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Scene.objects)
            {
                // Names are compared whole in this stub, so a path with slashes never matches,
                // unlike Unity's Find, which treats slashes as a path through the hierarchy.
                if (go.name == name && go.activeInHierarchy)
                    return go;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject go in Scene.objects)
            {
                // A tag that is not defined gives an empty array in this stub, unlike Unity, which
                // throws for a tag missing from its tag list.
                if (go.tag == tag && go.activeInHierarchy)
                    list.Add(go);
            }
            return list.ToArray();
        }
    }
}

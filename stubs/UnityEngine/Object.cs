// Stand-in for the game engine's Object (the engine is not on this machine): the base of every
// scene object and asset. A destroyed object compares equal to null, as the project's checks expect.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextID = 1;

        readonly int _id = s_nextID++;
        string _name = string.Empty;
        internal bool destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public int GetInstanceID()
        {
            return _id;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public override bool Equals(object o)
        {
            // This is plain reference identity, unlike Unity's Equals, which uses the same
            // null-aware test as ==. So a destroyed object's Equals(null) gives false here but
            // true in Unity.
            return ReferenceEquals(this, o);
        }

        public override int GetHashCode()
        {
            return _id;
        }

        /// <summary>
        /// Carried out at the end of the current frame (or of the next one, when called between
        /// frames).
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj)
                Scene.ToDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (c != null)
                go = c.gameObject;
            if (go != null)
                go.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object Instantiate(Object original)
        {
            GameObject go = CheckOriginal(original);
            return Clone(go, go.transform.localPosition, go.transform.localRotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(CheckOriginal(original), position, rotation);
        }

        static GameObject CheckOriginal(Object original)
        {
            if (!original)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject;
            // Anything that is not a GameObject throws here, unlike Unity, which also clones a
            // lone component or another asset.
            if (go == null)
                throw new ArgumentException("Only a GameObject can be instantiated here.");
            return go;
        }

        /// <summary>
        /// Deep copy of the hierarchy and its components into the scene; references to copied
        /// objects are pointed at the copies, then the copies' behaviours wake.
        /// </summary>
        static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(original, null, map, pairs);
            root.name = original.name + "(Clone)";
            root.transform.localPosition = position;
            root.transform.localRotation = rotation;

            foreach (var pair in pairs)
            {
                if (pair.Key is MonoBehaviour)
                    CopyPublicFields(pair.Key, pair.Value, map);
                else
                    pair.Value.CopyFrom(pair.Key);
            }
            foreach (var pair in pairs)
            {
                MonoBehaviour mb = pair.Value as MonoBehaviour;
                if (mb != null)
                    mb.Wake();
            }
            return root;
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map,
                                    List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject copy = new GameObject(original.name);
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.tag = original.tag;
            copy.layer = original.layer;
            copy.activeSelf0 = original.activeSelf;
            Transform t = copy.transform;
            t.SetParentRaw(parent);
            t.localPosition = original.transform.localPosition;
            t.localRotation = original.transform.localRotation;
            t.localScale = original.transform.localScale;

            foreach (Component c in original.components)
            {
                if (c is Transform)
                    continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                Behaviour b = c as Behaviour;
                if (b != null)
                    ((Behaviour)cc).enabled = b.enabled;
                copy.Attach(cc);
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            for (int i = 0; i < original.transform.childCount; i++)
                CloneTree(original.transform.GetChild(i).gameObject, t, map, pairs);
            return copy;
        }

        static void CopyPublicFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            // This copies only public instance fields, as shared references, so a public array or
            // list is shared by both copies. Unity's serialization also copies private
            // [SerializeField] fields, skips [NonSerialized] ones, and gives the clone its own
            // lists and arrays.
            for (Type type = src.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(src);
                    Object o = v as Object;
                    Object mapped;
                    if (o != null && map.TryGetValue(o, out mapped))
                        v = mapped;
                    f.SetValue(dst, v);
                }
            }
        }
    }
}

// Part of the stand-in for the game engine (the engine is not on this machine): the loaded scene
// and the frame that the engine would play. The host drives it through Application.RunFrame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Scene
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> s_toDestroy = new List<Object>();

        internal static void Add(GameObject go)
        {
            objects.Add(go);
        }

        internal static void ToDestroy(Object obj)
        {
            if (!s_toDestroy.Contains(obj))
                s_toDestroy.Add(obj);
        }

        internal static void Reset()
        {
            foreach (GameObject go in objects)
                go.destroyed = true;
            objects.Clear();
            s_toDestroy.Clear();
            Coroutines.Clear();
            Time.Reset();
            Input.Reset();
        }

        /// <summary>
        /// Enabled behaviours of active objects, taken once per step so that what a callback adds
        /// or destroys does not upset the walk.
        /// </summary>
        static List<T> Live<T>() where T : Component
        {
            var list = new List<T>();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                {
                    T t = c as T;
                    if (t != null && c.IsLive())
                        list.Add(t);
                }
            }
            return list;
        }

        internal static List<T> LiveComponents<T>() where T : Component
        {
            return Live<T>();
        }

        internal static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static void Each(string method, bool startedOnly)
        {
            foreach (MonoBehaviour mb in Live<MonoBehaviour>())
            {
                if (mb.IsLive() && (mb.started || !startedOnly))
                    mb.Invoke(method);
            }
        }

        internal static void RunFrame(float deltaTime)
        {
            Time.Advance(deltaTime);

            // Runs once per frame, even for behaviours not yet started; Unity runs FixedUpdate
            // zero or more times per frame by its fixed timestep, and only after Start.
            Each("FixedUpdate", false);
            foreach (MonoBehaviour mb in Live<MonoBehaviour>())
                mb.EnsureStarted();
            foreach (MonoBehaviour mb in Live<MonoBehaviour>())
            {
                if (!mb.IsLive())
                    continue;
                mb.EnsureStarted();
                mb.Invoke("Update");
            }
            Coroutines.Step();
            foreach (Component c in Live<Component>())
            {
                if (c.IsLive())
                    Call(c.EngineUpdate);
            }
            Each("LateUpdate", true);
            Render();
            Input.EndFrame();
            DestroyPending();
        }

        static void Render()
        {
            // Sends OnWillRenderObject once per frame whenever any camera is live, with no
            // visibility test; Unity sends it for each camera that sees the object.
            if (Live<Camera>().Count == 0)
                return;
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.activeInHierarchy || go.destroyed)
                    continue;
                Renderer r = go.GetComponent<Renderer>();
                if (r == null || !r.enabled)
                    continue;
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb.IsLive())
                        mb.Invoke("OnWillRenderObject");
                }
            }
        }

        internal static void DestroyPending()
        {
            while (s_toDestroy.Count > 0)
            {
                Object obj = s_toDestroy[0];
                s_toDestroy.RemoveAt(0);
                if (obj.destroyed)
                    continue;
                GameObject go = obj as GameObject;
                if (go != null)
                    DestroyTree(go, true);
                else
                    DestroyComponent((Component)obj);
            }
        }

        static void DestroyTree(GameObject go, bool detach)
        {
            Transform t = go.transform;
            for (int i = t.childCount - 1; i >= 0; i--)
                DestroyTree(t.GetChild(i).gameObject, false);
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is Transform))
                    DestroyComponent(c);
            }
            if (detach)
                t.SetParentRaw(null);
            go.destroyed = true;
            t.destroyed = true;
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.awoken)
                mb.Invoke("OnDestroy");
            c.gameObject.components.Remove(c);
            c.destroyed = true;
        }

        /// <summary>
        /// Destroys every root object not kept across loads, then tells the behaviours that
        /// remain.
        /// </summary>
        internal static void LoadLevel(int index)
        {
            // No objects of the new level are created here, unlike Unity's level load.
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.keepOnLoad)
                    ToDestroy(go);
            }
            DestroyPending();
            foreach (MonoBehaviour mb in Live<MonoBehaviour>())
                mb.Invoke("OnLevelWasLoaded", index);
        }
    }
}

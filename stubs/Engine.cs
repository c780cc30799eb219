// Stand-in for the Unity engine's player loop: the host calls (scenes, execution order, one frame, reset),
// message dispatch, coroutines and deferred destruction. Written from shared/ENGINE.md; not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<Object> s_pendingDestroy = new List<Object>();
        static readonly Dictionary<Type, int> s_order = new Dictionary<Type, int>();
        static readonly Dictionary<(Type, string), MethodInfo> s_messages = new Dictionary<(Type, string), MethodInfo>();
        internal static int s_sequence;
        internal static Scene.Data s_loading;
        internal static bool s_endOfFrame;

        internal static bool Loading { get { return s_loading != null; } }

        // host: a scene's builder, as Unity's build settings list scenes.
        public static void RegisterScene(string name, Action build) { SceneManager.s_builders[name] = build; }

        // host: the script execution order; lower runs first, 0 by default.
        public static void SetExecutionOrder(Type type, int order) { s_order[type] = order; }

        // host: runs one frame of the given length.
        public static void Step(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (MonoBehaviour mb in Sorted(s_behaviours))
                if (!mb.m_started && mb.Runs)
                {
                    mb.m_started = true;
                    Send(mb, "Start");
                }
            Broadcast("Update");
            RunCoroutines(false);
            foreach (Camera cam in Find(typeof(Camera)).Cast<Camera>().ToList())
                if (cam.enabled)
                    foreach (MonoBehaviour mb in Sorted(cam.gameObject.m_components.OfType<MonoBehaviour>()))
                        if (mb.m_started && mb.Runs)
                            Send(mb, "OnPostRender");
            Broadcast("OnGUI");
            RunCoroutines(true);
            while (s_pendingDestroy.Count > 0)
            {
                List<Object> batch = s_pendingDestroy.ToList();
                s_pendingDestroy.Clear();
                batch.ForEach(DestroyNow);
            }
            SceneManager.RunPending();
            Input.EndFrame();
        }

        // host: destroys everything and zeroes time and input.
        public static void Reset()
        {
            foreach (GameObject go in s_objects.Where(o => o.transform.parent == null).ToList())
                DestroyNow(go);
            s_objects.Clear();
            s_behaviours.Clear();
            s_coroutines.Clear();
            s_pendingDestroy.Clear();
            SceneManager.Reset();
            Time.time = Time.deltaTime = 0;
            Time.frameCount = 0;
            Input.Reset();
            Application.QuitRequested = false;
            VR.VRSettings.enabled = false;
            OVRPlugin.userPresent = true;
            OVRManager.runInBackground = false;
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Sorted(s_behaviours))
                if (mb.m_started && mb.Runs)
                    Send(mb, message);
        }

        static List<MonoBehaviour> Sorted(IEnumerable<MonoBehaviour> list)
        {
            return list.OrderBy(b => s_order.TryGetValue(b.GetType(), out int o) ? o : 0).ThenBy(b => b.m_sequence).ToList();
        }

        static void RunCoroutines(bool endOfFrame)
        {
            s_endOfFrame = endOfFrame;
            foreach (Coroutine c in s_coroutines.ToList())
            {
                if (c.done)
                    continue;
                if (c.owner.m_dying || c.owner.m_destroyed || !c.owner.gameObject.activeInHierarchy)
                    c.done = true;
                else if (c.Ready(endOfFrame))
                    c.Step();
            }
            s_coroutines.RemoveAll(c => c.done);
            s_endOfFrame = false;
        }

        internal static void Send(MonoBehaviour mb, string message)
        {
            Type type = mb.GetType();
            if (!s_messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                s_messages[(type, message)] = method;
            }
            try
            {
                method?.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException);
            }
        }

        internal static void LogException(Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message + " " + e.StackTrace.Split('\n')[0].Trim()); }

        internal static void Activate(GameObject go, bool on)
        {
            foreach (MonoBehaviour mb in go.m_components.OfType<MonoBehaviour>().ToList())
            {
                if (on && !mb.m_awoken)
                    mb.Wake();
                else
                    mb.SetEnabledState(on && mb.enabled);
            }
            foreach (Transform child in go.transform.m_children.ToList())
                if (child.gameObject.activeSelf)
                    Activate(child.gameObject, on);
        }

        internal static void WakeScene(Scene.Data scene)
        {
            foreach (MonoBehaviour mb in Sorted(s_behaviours.Where(b => b.gameObject.m_scene == scene)))
                if (mb.gameObject.activeInHierarchy)
                    mb.Wake();
        }

        internal static IEnumerable<Component> Find(Type type)
        {
            return s_objects.Where(o => o.activeInHierarchy).SelectMany(o => o.m_components).Where(type.IsInstanceOfType).ToList();
        }

        internal static void Destroy(Object obj)
        {
            if (obj == null || s_pendingDestroy.Contains(obj))
                return;
            if (obj is GameObject go)
                foreach (MonoBehaviour mb in go.Subtree().SelectMany(o => o.m_components.OfType<MonoBehaviour>()))
                    mb.m_dying = true;
            if (obj is MonoBehaviour m)
                m.m_dying = true;
            s_pendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_destroyed)
                return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.m_children.ToList())
                    DestroyNow(child.gameObject);
                foreach (Component c in go.m_components.ToList())
                    DestroyNow(c);
                go.transform.SetParent(null, false);
                s_objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    mb.m_dying = true;
                    mb.SetEnabledState(false);
                    if (mb.m_awoken)
                        Send(mb, "OnDestroy");
                    s_behaviours.Remove(mb);
                }
                if (!(c is Transform))
                    c.gameObject.m_components.Remove(c);
            }
            obj.m_destroyed = true;
        }

        // What Unity's deserialiser does: null serialized arrays, strings and [Serializable] classes are filled.
        internal static void FillSerialized(object target, int depth)
        {
            for (Type t = target.GetType(); t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField)) || f.IsInitOnly || f.IsNotSerialized)
                        continue;
                    Type ft = f.FieldType;
                    object value = f.GetValue(target);
                    bool serializable = ft.IsClass && ft.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft);
                    if (value == null && ft.IsArray)
                        f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (value == null && ft == typeof(string))
                        f.SetValue(target, "");
                    else if (serializable && depth < 7)
                    {
                        value = value ?? Activator.CreateInstance(ft, true);
                        f.SetValue(target, value);
                        FillSerialized(value, depth + 1);
                    }
                }
        }
    }
}

// Stand-in for the Unity engine's object model: objects, game objects, components, behaviours and the
// messages Unity sends them. Written from src/'s calls and shared/ENGINE.md; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public Type Type;
        public RequireComponent(Type type) { Type = type; }
    }

    public class Object
    {
        string m_name = "";
        public virtual string name { get { return m_name; } set { m_name = value; } }
        internal bool m_destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.m_destroyed, bNull = ReferenceEquals(b, null) || b.m_destroyed;
            return aNull || bNull ? aNull == bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }

        public static void Destroy(Object obj) { Engine.Destroy(obj); }
        /// <summary>
        /// Unity warns when given a non-root object; here a child moves its whole root tree into
        /// the DontDestroyOnLoad scene without a message.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            go.transform.root.gameObject.SetScene(SceneManager.s_dontDestroy);
        }
        public static Object FindObjectOfType(Type type) { return Engine.Find(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.Find(typeof(T)).Cast<T>().ToArray(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Scene.Data m_scene;
        /// <summary>
        /// Unity's layer setter rejects values outside 0 to 31 with an error; this plain field
        /// takes any int.
        /// </summary>
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; internal set; }
        public Scene scene { get { return new Scene(m_scene); } }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            m_scene = Engine.s_loading ?? SceneManager.s_active;
            transform = new Transform();
            transform.gameObject = this;
            m_components.Add(transform);
            Engine.s_objects.Add(this);
        }

        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy && !Engine.Loading)
                Engine.Activate(this, value);
        }

        internal void SetScene(Scene.Data scene)
        {
            m_scene = scene;
            foreach (Transform child in transform.m_children)
                child.gameObject.SetScene(scene);
        }

        internal IEnumerable<GameObject> Subtree()
        {
            return new[] { this }.Concat(transform.m_children.SelectMany(c => c.gameObject.Subtree()));
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.Type) == null)
                    AddComponent(rc.Type);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            Engine.FillSerialized(c, 0);
            if (c is Transform t)
            {
                transform.ReplaceWith(t);
                m_components[0] = t;
                transform = t;
                return t;
            }
            m_components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Engine.s_behaviours.Add(mb);
                if (!Engine.Loading && activeInHierarchy)
                    mb.Wake();
            }
            return c;
        }

        public Component GetComponent(Type type) { return m_components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return m_components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            Collect(found);
            return found.ToArray();
        }
        void Collect<T>(List<T> found)
        {
            if (!activeInHierarchy)
                return;
            found.AddRange(m_components.OfType<T>());
            foreach (Transform child in transform.m_children)
                child.gameObject.Collect(found);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                    return;
                m_enabled = value;
                if (this is MonoBehaviour mb && mb.m_awoken && gameObject.activeInHierarchy)
                    mb.SetEnabledState(value);
            }
        }
        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken, m_started, m_enableSent, m_dying;
        internal readonly int m_sequence = Engine.s_sequence++;

        internal bool Runs { get { return m_awoken && !m_dying && !m_destroyed && enabled && gameObject.activeInHierarchy; } }

        internal void Wake()
        {
            if (m_awoken)
                return;
            m_awoken = true;
            Engine.Send(this, "Awake");
            if (enabled && gameObject.activeInHierarchy)
                SetEnabledState(true);
        }

        internal void SetEnabledState(bool on)
        {
            if (m_enableSent == on)
                return;
            m_enableSent = on;
            Engine.Send(this, on ? "OnEnable" : "OnDisable");
        }

        /// <summary>
        /// Unity refuses to start a coroutine on an inactive game object and logs an error; here it
        /// starts anyway, and its first step runs at once, as in Unity.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            Engine.s_coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.s_coroutines)
                if (c.owner == this)
                    c.done = true;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal bool atEndOfFrame, done;
        internal float until;

        internal void Step()
        {
            try
            {
                done = !routine.MoveNext();
            }
            catch (Exception e)
            {
                Engine.LogException(e);
                done = true;
            }
            if (done)
                return;
            wait = routine.Current;
            frame = Time.frameCount;
            atEndOfFrame = Engine.s_endOfFrame;
            if (wait is WaitForSeconds w)
                until = Time.time + w.m_seconds;
        }

        internal bool Ready(bool endOfFrame)
        {
            if (wait is WaitForEndOfFrame)
                return endOfFrame && !(atEndOfFrame && frame == Time.frameCount);
            if (endOfFrame || frame == Time.frameCount)
                return false;
            if (wait is WaitForSeconds)
                return Time.time >= until;
            if (wait is AsyncOperation op)
                return op.isDone;
            // Any other yielded value, a nested Coroutine included, resumes on a later frame here,
            // whereas Unity waits for a yielded Coroutine to finish.
            return true;
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_seconds;
        public WaitForSeconds(float seconds) { m_seconds = seconds; }
    }
}

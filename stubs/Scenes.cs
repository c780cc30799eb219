// Stand-in for Unity's scene management: scenes built by the host's registered builders, loaded singly or
// additively, unloaded, and the active scene. Written from src/'s calls and shared/ENGINE.md.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal class Data
        {
            public string name;
            public bool loaded = true;
        }

        internal Data m_data;
        internal Scene(Data data) { m_data = data; }

        public string name { get { return m_data?.name; } }
        public bool IsValid() { return m_data != null && m_data.loaded; }
        public GameObject[] GetRootGameObjects()
        {
            Data data = m_data;
            return Engine.s_objects.Where(o => o.m_scene == data && o.transform.parent == null).ToArray();
        }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public static bool operator ==(Scene a, Scene b) { return a.m_data == b.m_data; }
        public static bool operator !=(Scene a, Scene b) { return a.m_data != b.m_data; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return m_data == null ? 0 : m_data.GetHashCode(); }
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        static readonly List<Scene.Data> s_loaded = new List<Scene.Data>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> s_pending = new List<(string, LoadSceneMode, AsyncOperation)>();
        internal static Scene.Data s_active, s_dontDestroy = new Scene.Data { name = "DontDestroyOnLoad" };

        public static int sceneCount { get { return s_loaded.Count; } }
        public static Scene GetSceneAt(int index) { return new Scene(s_loaded[index]); }
        public static Scene GetSceneByName(string name) { return new Scene(s_loaded.FirstOrDefault(d => d.name == name)); }
        public static Scene GetActiveScene() { return new Scene(s_active); }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.IsValid())
                return false;
            s_active = scene.m_data;
            return true;
        }

        /// <summary>
        /// Runs the builder and wakes the new scene at once; Unity's LoadScene finishes on the next
        /// frame. An unregistered name throws KeyNotFoundException here, where Unity logs an error.
        /// </summary>
        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
                s_loaded.ToList().ForEach(Unload);
            Scene.Data data = new Scene.Data { name = name };
            s_loaded.Add(data);
            s_active = s_active ?? data;
            Engine.s_loading = data;
            try
            {
                s_builders[name]();
            }
            finally
            {
                Engine.s_loading = null;
            }
            Engine.WakeScene(data);
        }

        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            AsyncOperation op = new AsyncOperation();
            s_pending.Add((name, mode, op));
            return op;
        }

        /// <summary>
        /// Unloads at once and returns an operation already done; Unity's unload completes over
        /// later frames.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            Unload(scene.m_data);
            return new AsyncOperation { isDone = true };
        }

        static void Unload(Scene.Data data)
        {
            data.loaded = false;
            s_loaded.Remove(data);
            if (s_active == data)
                s_active = s_loaded.FirstOrDefault();
            foreach (GameObject root in new Scene(data).GetRootGameObjects())
                Engine.DestroyNow(root);
        }

        // Asynchronous loads complete at the end of the frame that asked for them.
        internal static void RunPending()
        {
            foreach (var p in s_pending.ToList())
            {
                s_pending.Remove(p);
                LoadScene(p.name, p.mode);
                p.op.isDone = true;
            }
        }

        internal static void Reset()
        {
            s_loaded.ToList().ForEach(Unload);
            s_pending.Clear();
            s_active = null;
        }
    }
}

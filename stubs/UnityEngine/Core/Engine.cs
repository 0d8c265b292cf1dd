// Engine stand-in for Unity: the part of the player that the host drives. It keeps the scene's objects, calls the
// scripts' lifecycle methods in Unity's order, advances the frame clock, runs coroutines and Invoke calls,
// destroys objects at the end of the frame and loads scenes through the host's table of start components.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, int> s_levelIndices = new Dictionary<string, int>();
        static readonly List<KeyValuePair<string, bool>> s_pendingLoads = new List<KeyValuePair<string, bool>>();
        static readonly List<AsyncOperation> s_pendingLoadOperations = new List<AsyncOperation>();

        /// <summary>Seconds of game time that one frame advances.</summary>
        public static float FrameStep = 1f / 30f;

        /// <summary>The host's table of scenes: creates the start components of the named scene; false if it knows no such scene.</summary>
        public static Func<string, bool> SceneLoader;

        public static string LoadedLevelName { get; private set; } = "";

        public static int LoadedLevel { get; private set; }

        public static int FrameCount { get; private set; }

        /// <summary>The application has quit (Application.Quit): the host ends its run, and no frame runs after it.</summary>
        public static bool HasQuit { get; private set; }

        /// <summary>Loads a scene at once: destroys what is not kept and asks the host for its start components.</summary>
        public static void LoadScene(string name)
        {
            s_pendingLoads.Add(new KeyValuePair<string, bool>(name, false));
            ProcessLoads();
        }

        /// <summary>Runs one frame: Start, FixedUpdate (none while the time scale is 0), the bodies' motion, Update, Invoke, coroutines, LateUpdate, end of frame, destruction, scene loads.</summary>
        public static void Frame()
        {
            if (HasQuit) return;
            FrameCount++;
            Time.Advance(FrameStep);
            RunStarts();
            if (Time.deltaTime > 0f)
            {
                ForEachBehaviour("FixedUpdate");
                Scheduler.Resume(Scheduler.Phase.FixedUpdate);
            }
            Rigidbody.MoveAll(Time.deltaTime);
            ForEachBehaviour("Update");
            RunInvocations();
            Scheduler.Resume(Scheduler.Phase.Update);
            NavMeshAgent.TickAll(Time.deltaTime);
            ForEachBehaviour("LateUpdate");
            Scheduler.Resume(Scheduler.Phase.EndOfFrame);
            ProcessDestroyQueue();
            ProcessLoads();
            Input.EndFrame();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        /// <summary>Tells every script that the application is paused or resumed, or quits.</summary>
        public static void ApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused); }

        public static void ApplicationQuit()
        {
            Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        /// <summary>Application.Quit: the quit handlers run, then the player ends (the host's run stops).</summary>
        public static void Quit()
        {
            if (HasQuit) return;
            ApplicationQuit();
            HasQuit = true;
        }

        /// <summary>Forgets every object, as a fresh start of the player (for tests).</summary>
        public static void Reset()
        {
            // What the destruction itself makes (an OnDisable asking for a spawning singleton) goes as well.
            for (int pass = 0; pass < 4 && s_gameObjects.Count > 0; pass++)
                foreach (GameObject go in s_gameObjects.ToArray()) if (go && go.transform.parent == null) DestroyNow(go);
            s_gameObjects.Clear();
            s_behaviours.Clear();
            s_destroyQueue.Clear();
            s_pendingLoads.Clear();
            s_pendingLoadOperations.Clear();
            Scheduler.Clear();
            Time.Reset();
            FrameCount = 0;
            HasQuit = false;
            LoadedLevelName = "";
        }

        internal static IEnumerable<GameObject> AllGameObjects() { return s_gameObjects.ToArray(); }

        internal static void Register(GameObject go) { go.m_inScene = true; s_gameObjects.Add(go); }

        // A type of a loaded assembly, or of one that they reference and that is not loaded yet (a library's type that
        // only a prefab names so far); an engine type may be named without its namespace (Camera, BoxCollider).
        internal static Type FindType(string name)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(name, false);
                if (t != null) return t;
            }
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                foreach (AssemblyName reference in a.GetReferencedAssemblies())
                {
                    Type t;
                    try { t = Assembly.Load(reference).GetType(name, false); }
                    catch (System.IO.IOException) { continue; }
                    if (t != null) return t;
                }
            return name.IndexOf('.') < 0 ? FindType("UnityEngine." + name) : null;
        }

        internal static T[] Cast<T>(Component[] components)
        {
            T[] result = new T[components.Length];
            for (int i = 0; i < result.Length; i++) result[i] = (T)(object)components[i];
            return result;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && go.GetComponent(t) == null) AddComponent(go, t);
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            if (go.m_inScene && go.activeInHierarchy) Awaken(c);
            return c;
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.m_gameObject = go;
            go.m_components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && go.m_inScene) s_behaviours.Add(mb);
        }

        internal static void Track(MonoBehaviour mb) { s_behaviours.Add(mb); }

        internal static void Awaken(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                Messages.Lifecycle(mb, "Awake");
            }
            if (mb.enabled && mb && mb.gameObject.activeInHierarchy && !mb.m_enabledCalled)
            {
                mb.m_enabledCalled = true;
                Messages.Lifecycle(mb, "OnEnable");
            }
        }

        internal static void OnEnabledChanged(Behaviour b, bool value)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || !mb.gameObject.m_inScene || !mb.gameObject.activeInHierarchy) return;
            if (value) Awaken(mb);
            else Disable(mb);
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_enabledCalled) return;
            mb.m_enabledCalled = false;
            Messages.Lifecycle(mb, "OnDisable");
        }

        internal static void OnHierarchyActiveChanged(GameObject go, bool nowActive)
        {
            if (!go.m_inScene) return;
            foreach (Component c in go.m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || !mb) continue;
                if (nowActive) Awaken(mb);
                else
                {
                    Disable(mb);
                    mb.StopAllCoroutines();
                }
            }
            foreach (Transform child in go.transform)
                if (child.gameObject.activeSelf) OnHierarchyActiveChanged(child.gameObject, nowActive);
        }

        internal static List<Object> FindObjects(Type type, bool includeInactive)
        {
            List<Object> result = new List<Object>();
            foreach (GameObject go in s_gameObjects.ToArray())
            {
                if (!go || (!includeInactive && !go.activeInHierarchy)) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) result.Add(go);
                foreach (Component c in go.m_components)
                {
                    if (!c || !type.IsInstanceOfType(c)) continue;
                    Behaviour b = c as Behaviour;
                    if (includeInactive || b == null || b.enabled || !(b is MonoBehaviour)) result.Add(c);
                }
            }
            return result;
        }

        internal static GameObject FindGameObject(string path)
        {
            bool fromRoot = path.StartsWith("/");
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject go in s_gameObjects.ToArray())
            {
                if (!go || !go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                Transform t = go.transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parent;
                    match = t != null && t.gameObject.name == parts[i];
                }
                if (match && (!fromRoot || t.parent == null)) return go;
            }
            return null;
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.m_children.ToArray()) DestroyNow(child.gameObject);
                // every script's OnDestroy first, while its object still holds its other components, as in Unity
                Component[] components = go.m_components.ToArray();
                foreach (Component c in components) if (c is MonoBehaviour) EndBehaviour((MonoBehaviour)c);
                foreach (Component c in components) if (!(c is Transform)) RemoveComponent(c);
                if (go.transform.parent != null) go.transform.parent.m_children.Remove(go.transform);
                go.transform.m_destroyed = true;
                go.m_destroyed = true;
                s_gameObjects.Remove(go);
                return;
            }
            Component comp = obj as Component;
            if (comp != null)
            {
                if (comp is Transform) DestroyNow(comp.gameObject);
                else DestroyComponent(comp);
                return;
            }
            obj.m_destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour) EndBehaviour((MonoBehaviour)c);
            RemoveComponent(c);
        }

        static void EndBehaviour(MonoBehaviour mb)
        {
            if (mb.gameObject.activeInHierarchy) Disable(mb);
            mb.StopAllCoroutines();
            mb.CancelInvoke();
            if (mb.m_awoken) Messages.Lifecycle(mb, "OnDestroy");
            s_behaviours.Remove(mb);
        }

        static void RemoveComponent(Component c)
        {
            c.gameObject.m_components.Remove(c);
            c.m_destroyed = true;
        }

        static void ProcessDestroyQueue()
        {
            if (s_destroyQueue.Count == 0) return;
            List<KeyValuePair<Object, float>> due = s_destroyQueue.FindAll(p => p.Value <= Time.time);
            s_destroyQueue.RemoveAll(p => p.Value <= Time.time);
            foreach (KeyValuePair<Object, float> p in due) DestroyNow(p.Key);
        }

        internal static AsyncOperation LoadLevel(string name, bool additive)
        {
            s_pendingLoads.Add(new KeyValuePair<string, bool>(name, additive));
            AsyncOperation op = new AsyncOperation();
            s_pendingLoadOperations.Add(op);
            return op;
        }

        internal static void CompleteAtFrameEnd(AsyncOperation op) { s_pendingLoadOperations.Add(op); }

        static void ProcessLoads()
        {
            while (s_pendingLoads.Count > 0)
            {
                KeyValuePair<string, bool> load = s_pendingLoads[0];
                s_pendingLoads.RemoveAt(0);
                if (!load.Value)
                {
                    foreach (GameObject go in s_gameObjects.ToArray())
                        if (go && go.transform.parent == null && !go.m_keepOnLoad) DestroyNow(go);
                    if (!s_levelIndices.ContainsKey(load.Key)) s_levelIndices[load.Key] = s_levelIndices.Count;
                    LoadedLevelName = load.Key;
                    LoadedLevel = s_levelIndices[load.Key];
                    Time.LevelLoaded();
                }
                if (SceneLoader == null || !SceneLoader(load.Key)) Debug.LogWarning("Scene '" + load.Key + "' is not in the host's scene table");
                if (!load.Value) Broadcast("OnLevelWasLoaded", LoadedLevel);
            }
            foreach (AsyncOperation op in s_pendingLoadOperations) op.Complete();
            s_pendingLoadOperations.Clear();
        }

        static void RunStarts()
        {
            for (int i = 0; i < s_behaviours.Count; i++)
            {
                MonoBehaviour mb = s_behaviours[i];
                if (mb.m_started || !mb || !mb.isActiveAndEnabled) continue;
                mb.m_started = true;
                Messages.Lifecycle(mb, "Start");
            }
        }

        static void ForEachBehaviour(string method)
        {
            MonoBehaviour[] all = s_behaviours.ToArray();
            foreach (MonoBehaviour mb in all)
                if (mb && mb.m_started && mb.isActiveAndEnabled) Messages.Lifecycle(mb, method);
        }

        static void Broadcast(string method, object arg)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (mb && mb.m_awoken) Messages.Send(mb, method, arg);
        }

        static void RunInvocations()
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (!mb || mb.m_invocations.Count == 0 || !mb.gameObject.activeInHierarchy) continue;
                foreach (MonoBehaviour.Invocation inv in mb.m_invocations.ToArray())
                {
                    if (inv.time > Time.time) continue;
                    if (inv.repeatRate < 0f) mb.m_invocations.Remove(inv);
                    else inv.time += Mathf.Max(inv.repeatRate, 0.0001f);
                    Messages.Call(mb, inv.methodName, null);
                }
            }
        }
    }
}

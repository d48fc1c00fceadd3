// Stand-in for the Unity player loop (the engine is not here; this class is not Unity API): the scene, the script
// lifecycle and the frame. Used by the start (src/Program.cs): Step/Run drive frames, RegisterPrefab supplies the
// prefabs that Resources.Load returns, AllGameObjects lists the scene.
//
// Lifecycle, as in Unity: Awake then OnEnable (per script, in component order, parents before children) when a script
// is added to an object that is active in the hierarchy, or when its object becomes active in the hierarchy (not while
// inactive: an object can be made, SetActive(false), given components and field values, then activated); Start once,
// before the first FixedUpdate/Update after that, if enabled; OnDisable when disabled or deactivated (which also stops
// the object's coroutines); OnDisable and OnDestroy when destroyed, at the end of the frame of Destroy (or its delay).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Real time of one frame (Time.realtimeSinceStartup advances by this; Time.deltaTime is it times timeScale).</summary>
        public const float FrameStep = 1f / 30f;

        static readonly List<GameObject> s_Scene = new List<GameObject>();
        static GameObject[] s_SceneSnapshot;
        static readonly List<MonoBehaviour> s_All = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_Update = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_FixedUpdate = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_LateUpdate = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_OnGUI = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, double>> s_PendingDestroy = new List<KeyValuePair<Object, double>>();
        static bool s_RemovedSome;
        static double s_FixedTime;
        static int s_AssetDepth;
        static readonly Dictionary<string, Func<GameObject>> s_PrefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
        static AsyncOperation s_LevelLoad;
        static string s_LevelName;

        internal static bool inFixedUpdate;
        internal static bool AssetMode { get { return s_AssetDepth > 0; } }

        /// <summary>Every GameObject in the scene (active or not; not prefab assets, not destroyed). A snapshot: safe
        /// to iterate while scripts create or destroy objects.</summary>
        public static GameObject[] AllGameObjects { get { return s_SceneSnapshot ??= s_Scene.ToArray(); } }

        /// <summary>Called by Application.LoadLevel(Async) when the level is activated, after the scene's objects (but
        /// those marked DontDestroyOnLoad) are destroyed: the start builds the named level here.</summary>
        public static Action<string> OnLoadLevel;

        /// <summary>
        /// One frame: time advances (FrameStep × Time.timeScale of game time), a pending level load is activated, then
        /// for each fixed step due (Time.fixedDeltaTime of game time; one a frame at timeScale 1, none at 0) Start as
        /// needed, FixedUpdate, Physics.Step, WaitForFixedUpdate coroutines; then Start as needed, Update, the due
        /// Invoke calls, coroutines (yield null, WaitForSeconds, waits on coroutines/operations), LateUpdate,
        /// GUI.BeginFrame and OnGUI, WaitForEndOfFrame coroutines, the destroys due, Input.EndFrame.
        /// </summary>
        public static void Step()
        {
            Time.Advance(FrameStep);
            ActivateLevelLoad();

            s_FixedTime += Time.deltaTime;
            for (int n = 0; Time.fixedDeltaTime > 0f && s_FixedTime >= Time.fixedDeltaTime - 1e-6; n++)
            {
                if (n == 8) { s_FixedTime = 0; break; }   // too far behind: drop the rest, as Unity's maximumDeltaTime does
                s_FixedTime -= Time.fixedDeltaTime;
                RunStarts();
                inFixedUpdate = true;   // Time.deltaTime is fixedDeltaTime for FixedUpdate and the physics step
                try
                {
                    CallEach(s_FixedUpdate, 1);
                    Messages.Call(Physics.Step);
                }
                finally { inFixedUpdate = false; }
                Coroutines.Resume(Coroutines.Phase.AfterFixedUpdate);
            }

            RunStarts();
            CallEach(s_Update, 0);
            Invoker.RunDue();
            Coroutines.Resume(Coroutines.Phase.AfterUpdate);
            CallEach(s_LateUpdate, 2);
            Messages.Call(GUI.BeginFrame);
            CallEach(s_OnGUI, 3);
            Coroutines.Resume(Coroutines.Phase.EndOfFrame);
            ProcessDestroys();
            Input.EndFrame();
        }

        /// <summary>Runs frames for that many seconds of real frame time (seconds / FrameStep frames, rounded), so a
        /// wait goes on while the game is paused with Time.timeScale 0.</summary>
        public static void Run(float seconds)
        {
            int frames = seconds > 0f ? Math.Max(1, (int)Math.Round(seconds / FrameStep)) : 0;
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>Sends OnApplicationQuit to the scripts of active objects (call once when the run ends).</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour mb in s_All.ToArray())
            {
                if (mb.destroyed || !mb.go.activeInHierarchy) continue;
                MethodInfoCall(mb, Messages.For(mb.GetType()).OnApplicationQuit);
            }
        }

        /// <summary>
        /// Resources.Load(resourcePath) of a GameObject (or untyped) calls build once, in "asset mode": every GameObject
        /// made meanwhile is a prefab asset (not in the scene, no lifecycle, not found by Find); the result is cached
        /// and Instantiate clones it into the scene. Paths are matched case-insensitively.
        /// </summary>
        public static void RegisterPrefab(string resourcePath, Func<GameObject> build)
        {
            string key = Resources.Key(resourcePath);
            s_PrefabBuilders[key] = build;
            s_Prefabs.Remove(key);
        }

        internal static GameObject LoadPrefab(string resourcePath)
        {
            string key = Resources.Key(resourcePath);
            if (s_Prefabs.TryGetValue(key, out GameObject prefab)) return prefab;
            if (!s_PrefabBuilders.TryGetValue(key, out Func<GameObject> build)) return null;
            s_AssetDepth++;
            try { prefab = build(); }
            catch (Exception e) { Debug.LogException(e); prefab = null; }
            finally { s_AssetDepth--; }
            s_Prefabs[key] = prefab;
            return prefab;
        }

        internal static List<string> PrefabPathsUnder(string folderKey)
        {
            var keys = new List<string>();
            foreach (string k in s_PrefabBuilders.Keys)
                if (folderKey.Length == 0 || k.StartsWith(folderKey + "/", StringComparison.Ordinal)) keys.Add(k);
            keys.Sort(StringComparer.Ordinal);
            return keys;
        }

        // ---- scene and lifecycle ----

        internal static void AddToScene(GameObject go)
        {
            go.inScene = true;
            s_Scene.Add(go);
            s_SceneSnapshot = null;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent: '" + type + "' is not a component type that can be added.");
                return null;
            }
            if (type == typeof(Transform)) return go.transform;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (req.m_Type0 != null && !req.m_Type0.IsAbstract && (object)go.GetComponent(req.m_Type0) == null)
                    AddComponent(go, req.m_Type0);
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
            c.go = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb && go.inScene)
            {
                Register(mb);
                if (go.activeInHierarchy) Awaken(mb);
            }
            return c;
        }

        /// <summary>Puts a scene script in the per-message lists (once).</summary>
        internal static void Register(MonoBehaviour mb)
        {
            if (mb.registered) return;
            mb.registered = true;
            Messages m = Messages.For(mb.GetType());
            s_All.Add(mb);
            if ((mb.updateCall = Messages.Bind(mb, m.Update)) != null) s_Update.Add(mb);
            if ((mb.fixedUpdateCall = Messages.Bind(mb, m.FixedUpdate)) != null) s_FixedUpdate.Add(mb);
            if ((mb.lateUpdateCall = Messages.Bind(mb, m.LateUpdate)) != null) s_LateUpdate.Add(mb);
            if ((mb.onGUICall = Messages.Bind(mb, m.OnGUI)) != null) s_OnGUI.Add(mb);
        }

        /// <summary>Awake (once) and OnEnable (if enabled) for a script whose object is active in the hierarchy.</summary>
        static void Awaken(MonoBehaviour mb)
        {
            Messages m = Messages.For(mb.GetType());
            if (!mb.awoken)
            {
                mb.awoken = true;
                s_PendingStart.Add(mb);
                MethodInfoCall(mb, m.Awake);
            }
            if (mb.enabledFlag && !mb.live && !mb.destroyed && mb.go.activeInHierarchy)
            {
                mb.live = true;
                MethodInfoCall(mb, m.OnEnable);
            }
        }

        static void MethodInfoCall(MonoBehaviour mb, System.Reflection.MethodInfo m)
        {
            if (m != null) Messages.Invoke(mb, m);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if ((object)mb.go == null || !mb.go.inScene || mb.destroyed) return;
            if (mb.enabledFlag)
            {
                if (mb.awoken && !mb.live && mb.go.activeInHierarchy)
                {
                    mb.live = true;
                    MethodInfoCall(mb, Messages.For(mb.GetType()).OnEnable);
                }
            }
            else if (mb.live)
            {
                mb.live = false;
                MethodInfoCall(mb, Messages.For(mb.GetType()).OnDisable);
            }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.activeSelfFlag == value) return;
            bool was = go.activeInHierarchy;
            go.activeSelfFlag = value;
            HierarchyActiveChanged(go, was);
        }

        /// <summary>After activeSelf or the parent changed: runs activation or deactivation if activeInHierarchy flipped.</summary>
        internal static void HierarchyActiveChanged(GameObject go, bool wasActive)
        {
            if (!go.inScene || go.destroyed) return;
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            if (now) Activate(go);
            else Deactivate(go, true);
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeSelfFlag || go.destroyed) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;   // a script deactivated it meanwhile
                if (c is MonoBehaviour mb && !mb.destroyed) { Register(mb); Awaken(mb); }
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (go.activeInHierarchy) Activate(child.go);
        }

        static void Deactivate(GameObject go, bool root)
        {
            if (!root && !go.activeSelfFlag) return;   // was inactive already
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb)) continue;
                Coroutines.Stop(mb, null);
                if (mb.live)
                {
                    mb.live = false;
                    MethodInfoCall(mb, Messages.For(mb.GetType()).OnDisable);
                }
            }
            foreach (Transform child in go.transform.children.ToArray()) Deactivate(child.go, false);
        }

        /// <summary>Start for the scripts that are awake, enabled and active and have not started (also for those that
        /// such a Start creates).</summary>
        static void RunStarts()
        {
            for (int round = 0; round < 10 && s_PendingStart.Count > 0; round++)
            {
                bool ran = false;
                foreach (MonoBehaviour mb in s_PendingStart.ToArray())
                {
                    if (mb.started || mb.destroyed || !mb.enabledFlag || !mb.go.activeInHierarchy) continue;
                    mb.started = true;
                    ran = true;
                    MethodInfoCall(mb, Messages.For(mb.GetType()).Start);
                }
                s_PendingStart.RemoveAll(mb => mb.started || mb.destroyed);
                if (!ran) break;
            }
        }

        /// <summary>Calls one per-frame message on the started, enabled, active scripts present when the phase began.</summary>
        static void CallEach(List<MonoBehaviour> list, int which)
        {
            foreach (MonoBehaviour mb in list.ToArray())
            {
                if (mb.destroyed || !mb.started || !mb.enabledFlag || !mb.go.activeInHierarchy) continue;
                Action call = which == 0 ? mb.updateCall : which == 1 ? mb.fixedUpdateCall : which == 2 ? mb.lateUpdateCall : mb.onGUICall;
                try { call(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // ---- destruction ----

        internal static void Destroy(Object obj, float t)
        {
            if ((object)obj == null || obj.destroyed) return;
            GameObject owner = obj as GameObject ?? (obj as Component)?.go;
            if ((object)owner != null && owner.isAsset)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            s_PendingDestroy.Add(new KeyValuePair<Object, double>(obj, t > 0f ? Time.timeD + t : double.NegativeInfinity));
        }

        /// <summary>End of frame: destroys what is due (game time), including what OnDestroy handlers destroy.</summary>
        static void ProcessDestroys()
        {
            for (int round = 0; round < 10 && s_PendingDestroy.Count > 0; round++)
            {
                double now = Time.timeD;
                List<KeyValuePair<Object, double>> due = s_PendingDestroy.FindAll(p => p.Value <= now);
                if (due.Count == 0) break;
                s_PendingDestroy.RemoveAll(p => p.Value <= now);
                foreach (KeyValuePair<Object, double> p in due) DestroyNow(p.Key);
            }
            Cleanup();
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                GameObject.CollectGameObjects(go, all);
                if (go.inScene && go.activeInHierarchy) Deactivate(go, true);
                foreach (GameObject g in all)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour mb)
                        {
                            Coroutines.Stop(mb, null);
                            if (mb.awoken && !mb.destroyed) MethodInfoCall(mb, Messages.For(mb.GetType()).OnDestroy);
                        }
                go.transform.parentTransform?.children.Remove(go.transform);
                go.transform.parentTransform = null;
                foreach (GameObject g in all)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components) c.destroyed = true;
                }
                s_RemovedSome = true;
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Coroutines.Stop(mb, null);
                    if (mb.live) { mb.live = false; MethodInfoCall(mb, Messages.For(mb.GetType()).OnDisable); }
                    if (mb.awoken) MethodInfoCall(mb, Messages.For(mb.GetType()).OnDestroy);
                }
                c.go.components.Remove(c);
                c.destroyed = true;
                s_RemovedSome = true;
            }
            else obj.destroyed = true;
        }

        static void Cleanup()
        {
            if (!s_RemovedSome) return;
            s_RemovedSome = false;
            s_Scene.RemoveAll(g => g.destroyed);
            s_SceneSnapshot = null;
            foreach (List<MonoBehaviour> list in new[] { s_All, s_Update, s_FixedUpdate, s_LateUpdate, s_OnGUI, s_PendingStart })
                list.RemoveAll(mb => mb.destroyed);
        }

        // ---- levels ----

        internal static AsyncOperation BeginLoadLevel(string name)
        {
            s_LevelLoad = new AsyncOperation();
            s_LevelName = name;
            return s_LevelLoad;
        }

        /// <summary>At the start of a frame: once allowed, the level replaces the scene (but DontDestroyOnLoad objects).</summary>
        static void ActivateLevelLoad()
        {
            if (s_LevelLoad == null || !s_LevelLoad.allowSceneActivation) return;
            AsyncOperation op = s_LevelLoad;
            string name = s_LevelName;
            s_LevelLoad = null;
            foreach (GameObject go in s_Scene.ToArray())
                if (!go.destroyed && (object)go.transform.parentTransform == null && !go.dontDestroyOnLoad) DestroyNow(go);
            Cleanup();
            if (OnLoadLevel != null) Messages.Call(() => OnLoadLevel(name));
            op.Finish();
        }
    }
}

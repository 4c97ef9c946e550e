// Stand-in for the Unity engine: the player loop. Not part of Unity's API: this is the handle the host
// program (the player) uses to register scenes and resources, feed input and advance frames.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// The fixed length of a frame, in seconds; Time.deltaTime is this times Time.timeScale.
        /// </summary>
        public static float FrameTime = 1f / 60f;

        /// <summary>
        /// Every error and exception logged since the last Reset, as Unity's console would show it.
        /// </summary>
        public static readonly List<string> Errors = new List<string>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static readonly SceneData DontDestroyScene = new SceneData("DontDestroyOnLoad", -1);
        internal static readonly List<SceneData> loadedScenes = new List<SceneData>();
        internal static SceneData activeScene;

        static readonly List<WeakReference<Object>> assets = new List<WeakReference<Object>>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        static readonly List<KeyValuePair<SceneDef, LoadSceneMode>> pendingLoads = new List<KeyValuePair<SceneDef, LoadSceneMode>>();
        static readonly List<SceneDef> scenes = new List<SceneDef>();
        static readonly HashSet<KeyValuePair<Collider, Collider>> contacts = new HashSet<KeyValuePair<Collider, Collider>>();
        static SceneData buildingScene;
        static List<GameObject> builtObjects;
        static int suspended;
        static int prefabDepth;

        internal sealed class SceneDef
        {
            internal int buildIndex;
            internal string name;
            internal Action build;
        }

        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            scenes.Add(new SceneDef { buildIndex = buildIndex, name = name, build = build });
        }

        public static void RegisterResource(string path, Object asset) { resources[path] = asset; }

        /// <summary>
        /// Builds a prefab: every GameObject made inside build stays outside the scenes, gets no
        /// messages and is not found by Find; Instantiate makes live copies of it.
        /// </summary>
        public static GameObject MakePrefab(Func<GameObject> build)
        {
            prefabDepth++;
            try { return build(); }
            finally { prefabDepth--; }
        }

        public static string DataPath
        {
            get { return Application.dataDirectory; }
            set { Application.dataDirectory = value; PlayerPrefs.Unload(); }
        }

        /// <summary>
        /// A new screen size; root canvases take it at once.
        /// </summary>
        public static void SetScreen(int width, int height)
        {
            Screen.Set(width, height);
            foreach (Object o in FindAll(typeof(Canvas))) ((Canvas)o).FitScreen();
        }

        public static void PointerDown(float x, float y) { Input.Press(new Vector3(x, y, 0f)); }
        public static void PointerMove(float x, float y) { Input.Move(new Vector3(x, y, 0f)); }
        public static void PointerUp(float x, float y) { Input.Release(new Vector3(x, y, 0f)); }
        public static void PressKey(KeyCode key) { Input.PressKey(key); }

        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>
        /// Runs frames until the condition holds, for at most maxSeconds of frames; says whether it held.
        /// </summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            int frames = Mathf.RoundToInt(maxSeconds / FrameTime);
            for (int i = 0; i < frames; i++)
            {
                if (condition()) return true;
                Step();
            }
            return condition();
        }

        /// <summary>
        /// One frame, in Unity's order: scene loads asked for in the last frame, Start of new scripts,
        /// the physics step (trigger enter and exit), Update, coroutines, LateUpdate, end-of-frame
        /// coroutines, audio playback, and the destroys asked for.
        /// </summary>
        public static void Step()
        {
            // Unlike Unity's loop, no FixedUpdate, OnTriggerStay or collision message is ever
            // sent, and each frame moves time on by the fixed FrameTime rather than by the real
            // time that has passed.
            ProcessLoads();
            Time.Advance(FrameTime);
            RunStarts();
            PhysicsStep();
            Send("Update", true);
            RunCoroutines(false);
            Send("LateUpdate", true);
            RunCoroutines(true);
            foreach (Object o in FindAll(typeof(AudioSource))) ((AudioSource)o).Advance(Time.unscaledDeltaTime);
            ProcessDestroys(false);
        }

        /// <summary>
        /// The player quits: the saved preferences are written, as Unity does on quit.
        /// </summary>
        public static void Quit() { PlayerPrefs.Save(); }

        /// <summary>
        /// Drops every object, scene, resource and coroutine, as a fresh start of the player;
        /// preferences are read again from their file.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            }
            objects.Clear();
            coroutines.Clear();
            assets.Clear();
            pendingDestroys.Clear();
            pendingLoads.Clear();
            scenes.Clear();
            resources.Clear();
            loadedScenes.Clear();
            contacts.Clear();
            activeScene = null;
            Errors.Clear();
            SceneManager.ClearHandlers();
            Shader.globals.Clear();
            Time.Reset();
            Input.Reset();
            Screen.Set(1280, 720);
            // Every Reset seeds the generator with 1, so random sequences repeat from run to run,
            // where Unity seeds it differently on each start of the player.
            Random.InitState(1);
            PlayerPrefs.Unload();
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            if (prefabDepth > 0)
            {
                go.prefabRoot = true;
                return;
            }
            go.sceneData = buildingScene ?? ActiveScene();
            if (buildingScene != null) builtObjects.Add(go);
        }

        internal static SceneData ActiveScene()
        {
            if (activeScene == null)
            {
                activeScene = new SceneData("Untitled", -1);
                loadedScenes.Add(activeScene);
            }
            return activeScene;
        }

        internal static void TrackAsset(Object asset)
        {
            lock (assets) assets.Add(new WeakReference<Object>(asset));
        }

        internal static bool MessagesSuspended { get { return suspended > 0 || buildingScene != null || prefabDepth > 0; } }

        internal static IDisposable SuspendMessages()
        {
            suspended++;
            return new Resume();
        }

        sealed class Resume : IDisposable
        {
            public void Dispose() { suspended--; }
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            if (typeof(Component).IsAssignableFrom(type) || type.IsInterface || type == typeof(GameObject))
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if (go.destroyed || go.isPrefab || !go.activeInHierarchy) continue;
                    if (type == typeof(GameObject)) { yield return go; continue; }
                    foreach (Component c in go.components.ToArray())
                    {
                        if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
                    }
                }
                yield break;
            }
            WeakReference<Object>[] all;
            lock (assets) all = assets.ToArray();
            foreach (WeakReference<Object> reference in all)
            {
                if (reference.TryGetTarget(out Object o) && !o.destroyed && type.IsInstanceOfType(o)) yield return o;
            }
        }

        internal static List<GameObject> Subtree(GameObject root)
        {
            List<GameObject> list = new List<GameObject> { root };
            for (int i = 0; i < list.Count; i++)
            {
                Transform t = list[i].transform;
                for (int c = 0; c < t.childCount; c++) list.Add(t.GetChild(c).gameObject);
            }
            return list;
        }

        static IEnumerable<MonoBehaviour> Behaviours(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed) yield return mb;
            }
        }

        internal static void AwakeComponent(Component component)
        {
            if (!(component is MonoBehaviour mb) || MessagesSuspended || mb.gameObject.isPrefab || !mb.gameObject.activeInHierarchy) return;
            Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Invoke(mb, "Awake");
            }
            if (mb.enabledValue && !mb.destroyed && mb.gameObject.activeInHierarchy) Invoke(mb, "OnEnable");
        }

        internal static void AwakeNew(List<GameObject> created)
        {
            if (MessagesSuspended) return;
            foreach (GameObject go in created)
            {
                if (go.destroyed || go.isPrefab || !go.activeInHierarchy) continue;
                foreach (MonoBehaviour mb in Behaviours(go))
                {
                    if (!mb.awoken) Wake(mb);
                }
            }
        }

        /// <summary>
        /// Applies a change that can turn objects on or off in the hierarchy (SetActive, SetParent)
        /// and sends OnEnable/OnDisable (and a first Awake) to the scripts whose state changed;
        /// turning an object off stops its scripts' coroutines.
        /// </summary>
        internal static void ChangeActivity(GameObject root, Action change)
        {
            List<GameObject> subtree = Subtree(root);
            bool[] before = new bool[subtree.Count];
            for (int i = 0; i < subtree.Count; i++) before[i] = subtree[i].activeInHierarchy;
            change();
            if (root.isPrefab || MessagesSuspended) return;
            for (int i = 0; i < subtree.Count; i++)
            {
                GameObject go = subtree[i];
                bool after = go.activeInHierarchy;
                if (before[i] == after || go.destroyed) continue;
                foreach (MonoBehaviour mb in Behaviours(go))
                {
                    if (after)
                    {
                        if (go.activeInHierarchy) Wake(mb);
                    }
                    else
                    {
                        if (mb.awoken && mb.enabledValue) Invoke(mb, "OnDisable");
                        StopCoroutines(mb);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (!(behaviour is MonoBehaviour mb) || MessagesSuspended || !mb.awoken || mb.gameObject.isPrefab || !mb.gameObject.activeInHierarchy) return;
            Invoke(mb, mb.enabledValue ? "OnEnable" : "OnDisable");
        }

        static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner == (object)mb) c.Stop();
            }
        }

        internal static void Invoke(MonoBehaviour mb, string message, object argument = null)
        {
            MethodInfo method = Messages.Find(mb.GetType(), message, argument != null);
            if (method == null) return;
            try
            {
                method.Invoke(mb, argument != null ? new[] { argument } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                List<MonoBehaviour> pending = new List<MonoBehaviour>();
                foreach (Object o in FindAll(typeof(MonoBehaviour)))
                {
                    MonoBehaviour mb = (MonoBehaviour)o;
                    if (mb.awoken && !mb.started && mb.enabledValue) pending.Add(mb);
                }
                if (pending.Count == 0) return;
                foreach (MonoBehaviour mb in pending)
                {
                    if (mb.destroyed || mb.started || !mb.enabledValue || !mb.gameObject.activeInHierarchy) continue;
                    mb.started = true;
                    Invoke(mb, "Start");
                }
            }
        }

        static void Send(string message, bool startedOnly)
        {
            foreach (Object o in FindAll(typeof(MonoBehaviour)))
            {
                MonoBehaviour mb = (MonoBehaviour)o;
                if (mb.destroyed || !mb.enabledValue || startedOnly && !mb.started || !mb.gameObject.activeInHierarchy) continue;
                Invoke(mb, message);
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.Stop();
                    continue;
                }
                if (c.AtEndOfFrame == endOfFrame && c.Ready()) c.Step();
            }
            coroutines.RemoveAll(c => c.done);
        }

        /// <summary>
        /// Trigger contacts between the colliders of each rigidbody and the other colliders whose
        /// bounds overlap them, where one of the two is a trigger; OnTriggerEnter and OnTriggerExit
        /// go to the scripts on both objects, as in Unity.
        /// </summary>
        static void PhysicsStep()
        {
            List<Collider> colliders = new List<Collider>();
            foreach (Object o in FindAll(typeof(Collider)))
            {
                Collider c = (Collider)o;
                if (c.enabled && !(c is TerrainCollider)) colliders.Add(c);
            }
            HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
            foreach (Collider own in colliders)
            {
                Rigidbody body = own.attachedRigidbody;
                if (body == null) continue;
                Bounds ownBounds = own.bounds;
                foreach (Collider other in colliders)
                {
                    if (other == own || other.attachedRigidbody == body || !own.isTrigger && !other.isTrigger) continue;
                    // Overlap is judged by the axis-aligned bounds alone, where Unity tests the
                    // colliders' actual shapes, so a sphere's bounds can touch another collider's
                    // bounds in a corner where the sphere itself does not.
                    if (ownBounds.Intersects(other.bounds)) now.Add(new KeyValuePair<Collider, Collider>(own, other));
                }
            }
            List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
            foreach (KeyValuePair<Collider, Collider> pair in now)
            {
                if (!contacts.Contains(pair)) entered.Add(pair);
            }
            List<KeyValuePair<Collider, Collider>> exited = new List<KeyValuePair<Collider, Collider>>();
            foreach (KeyValuePair<Collider, Collider> pair in contacts)
            {
                if (!now.Contains(pair) && colliders.Contains(pair.Key) && colliders.Contains(pair.Value)) exited.Add(pair);
            }
            contacts.Clear();
            contacts.UnionWith(now);
            foreach (KeyValuePair<Collider, Collider> pair in entered) SendTrigger("OnTriggerEnter", pair.Key, pair.Value);
            foreach (KeyValuePair<Collider, Collider> pair in exited) SendTrigger("OnTriggerExit", pair.Key, pair.Value);
        }

        static void SendTrigger(string message, Collider own, Collider other)
        {
            if (own.destroyed || other.destroyed) return;
            foreach (MonoBehaviour mb in Behaviours(own.attachedRigidbody.gameObject)) if (mb.awoken) Invoke(mb, message, other);
            if (own.gameObject != own.attachedRigidbody.gameObject)
            {
                foreach (MonoBehaviour mb in Behaviours(own.gameObject)) if (mb.awoken) Invoke(mb, message, other);
            }
            foreach (MonoBehaviour mb in Behaviours(other.gameObject)) if (mb.awoken) Invoke(mb, message, own);
        }

        internal static void QueueDestroy(Object obj, float time)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, time));
        }

        static void ProcessDestroys(bool all)
        {
            for (int i = 0; i < pendingDestroys.Count; i++)
            {
                KeyValuePair<Object, float> pending = pendingDestroys[i];
                if (!all && pending.Value > Time.time) continue;
                pendingDestroys.RemoveAt(i--);
                if (!pending.Key.destroyed) DestroyNow(pending.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go) DestroyObject(go);
            else if (obj is Transform t) DestroyObject(t.gameObject);
            else if (obj is Component c) DestroyComponent(c);
            else
            {
                obj.destroyed = true;
                obj.OnAssetDestroyed();
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && !c.gameObject.isPrefab)
            {
                if (mb.awoken && mb.enabledValue && mb.gameObject.activeInHierarchy) Invoke(mb, "OnDisable");
                if (mb.awoken) Invoke(mb, "OnDestroy");
                StopCoroutines(mb);
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        static void DestroyObject(GameObject root)
        {
            if (root.destroyed) return;
            List<GameObject> subtree = Subtree(root);
            if (!root.isPrefab)
            {
                foreach (GameObject go in subtree)
                {
                    if (!go.activeInHierarchy) continue;
                    foreach (MonoBehaviour mb in Behaviours(go)) if (mb.awoken && mb.enabledValue) Invoke(mb, "OnDisable");
                }
                foreach (GameObject go in subtree)
                {
                    foreach (MonoBehaviour mb in Behaviours(go)) if (mb.awoken) Invoke(mb, "OnDestroy");
                }
            }
            if (root.transform.parent != null) root.transform.parent.children.Remove(root.transform);
            foreach (GameObject go in subtree)
            {
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour mb) StopCoroutines(mb);
                    c.destroyed = true;
                }
                go.destroyed = true;
                objects.Remove(go);
            }
        }

        internal static void QueueLoad(SceneDef def, LoadSceneMode mode)
        {
            pendingLoads.Add(new KeyValuePair<SceneDef, LoadSceneMode>(def, mode));
        }

        internal static SceneDef FindScene(int buildIndex)
        {
            return scenes.Find(s => s.buildIndex == buildIndex);
        }

        internal static SceneDef FindScene(string name)
        {
            return scenes.Find(s => s.name == name);
        }

        static void ProcessLoads()
        {
            while (pendingLoads.Count > 0)
            {
                KeyValuePair<SceneDef, LoadSceneMode> load = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                Load(load.Key, load.Value);
            }
        }

        /// <summary>
        /// A Single load destroys every object outside DontDestroyOnLoad; the new scene's objects are
        /// built, then get Awake and OnEnable, then sceneLoaded is raised; their Start comes before
        /// their first Update.
        /// </summary>
        static void Load(SceneDef def, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                ProcessDestroys(true);
                foreach (GameObject go in objects.ToArray())
                {
                    if (!go.destroyed && !go.isPrefab && go.transform.parent == null && go.sceneData != DontDestroyScene) DestroyObject(go);
                }
                loadedScenes.Clear();
            }
            SceneData scene = new SceneData(def.name, def.buildIndex);
            loadedScenes.Add(scene);
            if (mode == LoadSceneMode.Single || activeScene == null) activeScene = scene;
            buildingScene = scene;
            builtObjects = new List<GameObject>();
            try
            {
                def.build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                buildingScene = null;
            }
            AwakeNew(builtObjects);
            SceneManager.RaiseSceneLoaded(new Scene(scene), mode);
        }

        internal static void LogError(string text) { Errors.Add(text); }

        static class Messages
        {
            static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

            /// <summary>
            /// The most derived method of the name, public or not, as Unity calls it.
            /// </summary>
            internal static MethodInfo Find(Type type, string name, bool withArgument)
            {
                if (cache.TryGetValue((type, name), out MethodInfo found)) return found;
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length == (withArgument ? 1 : 0)) { found = m; break; }
                    }
                    if (found != null) break;
                }
                cache[(type, name)] = found;
                return found;
            }
        }
    }
}

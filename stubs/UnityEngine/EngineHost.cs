// The stand-in's own entry for the host program: frame loop, scene load, prefabs, input, messages, output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static Action<string> Output = Console.WriteLine;
        public static bool QuitRequested;
        public static int ScreenWidth = 1080, ScreenHeight = 1920;

        static string s_dataFolder;
        static GameObject s_prefabHolder;
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Component> s_awakeOrder = new List<Component>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> s_destroys = new List<(Object, double)>();
        static readonly List<(double due, Action action)> s_scheduled = new List<(double, Action)>();
        static readonly Dictionary<string, Object> s_resources = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> s_methods = new Dictionary<(Type, string, bool), MethodInfo>();
        static double s_fixedAccumulator;
        static List<GameObject> s_sceneObjects;

        public static void Print(string line) { Output(line); }

        // GAME_DATA_DIR, else ./data; created when first asked for.
        public static string DataFolder
        {
            get
            {
                var dir = s_dataFolder ?? Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = "./data";
                Directory.CreateDirectory(dir);
                return dir;
            }
            set { s_dataFolder = value; }
        }

        // Every live scene GameObject (not prefabs), in creation order.
        public static IReadOnlyList<GameObject> AllObjects
        {
            get
            {
                if (s_sceneObjects == null)
                    s_sceneObjects = s_objects.Where(go => s_prefabHolder == null || go.transform.root != s_prefabHolder.transform).ToList();
                return s_sceneObjects;
            }
        }

        // Called when objects are made, destroyed or moved in the hierarchy.
        internal static void HierarchyChanged() { s_sceneObjects = null; }

        public static void MakePrefab(GameObject go)
        {
            if (s_prefabHolder == null)
            {
                s_prefabHolder = new GameObject("Prefabs");
                s_prefabHolder.SetActiveQuietly(false);
            }
            go.transform.SetParent(s_prefabHolder.transform, false);
            go.SetActiveQuietly(true);
        }

        public static void LoadScene(params GameObject[] objectsInActivationOrder)
        {
            foreach (var go in objectsInActivationOrder) go.SetActive(true);
        }

        public static void Advance(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds * 60.0 - 1e-6);
            for (int i = 0; i < frames; i++) Frame(1f / 60f);
        }

        public static void Frame(float dt)
        {
            Input.BeginFrame();
            Time.Advance(dt);
            RunStarts();
            s_fixedAccumulator += Time.deltaTime;
            while (s_fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                s_fixedAccumulator -= Time.fixedDeltaTime;
                Time.s_inFixedStep = true;
                CallAll("FixedUpdate");
                // The physics step is fixed at 0.02 s here, whatever Time.fixedDeltaTime is, while
                // Unity's automatic simulation steps by fixedDeltaTime.
                Physics2D.Simulate(0.02f);
                Time.s_inFixedStep = false;
            }
            RunStarts();
            CallAll("Update");
            RunCoroutines();
            CallAll("LateUpdate");
            RunScheduled();
            RunDestroys();
            Input.EndFrame();
        }

        public static void Touch(Vector2 screenPosition) { Input.QueueTouch(screenPosition); }

        public static void PressKey(KeyCode key) { Input.QueueKey(key); }

        // e.g. ("OnApplicationFocus", false): every component of every active scene object.
        public static void SendToAll(string message, object arg)
        {
            foreach (var go in AllObjects)
                if (go.activeInHierarchy)
                    foreach (var c in go.ComponentList.ToArray())
                        if (!c._destroyed) InvokeMessage(c, message, arg);
        }

        public static void Seed(int seed) { Random.Seed(seed); }

        public static void RegisterResource(string path, Object asset) { s_resources[path] = asset; }

        internal static Object FindResource(string path) { return s_resources.TryGetValue(path, out var o) ? o : null; }

        public static void Schedule(float unscaledDelay, Action action) { s_scheduled.Add((Time.s_unscaledTime + unscaledDelay, action)); }

        // Calls a message by name at any access level (most derived first); false when there is none.
        public static bool InvokeMessage(Object target, string method, object arg = null)
        {
            return Invoke(target, method, arg, out _);
        }

        static bool Invoke(Object target, string method, object arg, out object result)
        {
            result = null;
            var m = FindMethod(target.GetType(), method, arg != null);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
                args = new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try { result = m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return true;
        }

        static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            var key = (type, name, withArg);
            if (s_methods.TryGetValue(key, out var found)) return found;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                var candidates = t.GetMethods(flags).Where(mi => mi.Name == name && mi.GetParameters().Length <= 1).ToList();
                found = candidates.FirstOrDefault(mi => mi.GetParameters().Length == (withArg ? 1 : 0)) ?? candidates.FirstOrDefault();
            }
            return s_methods[key] = found;
        }

        // An exception in a script is logged and the frame goes on, as in Unity.
        internal static void Report(Exception e)
        {
            var where = (e.StackTrace ?? "").Split('\n').FirstOrDefault()?.Trim();
            Debug.LogError(e.GetType().Name + ": " + e.Message + (string.IsNullOrEmpty(where) ? "" : " (" + where + ")"));
        }

        internal static void Register(GameObject go) { s_objects.Add(go); HierarchyChanged(); }

        // ---- activation: Awake once, OnEnable/OnDisable as a component's enabled-and-active state changes ----

        internal static void Wake(Component c)
        {
            var go = c.gameObject;
            if (!c._awoken)
            {
                c._awoken = true;
                s_awakeOrder.Add(c);
                InvokeMessage(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c._onEnableSent && !c._destroyed && go.activeInHierarchy)
            {
                c._onEnableSent = true;
                InvokeMessage(c, "OnEnable");
            }
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (!wasActive && now) WakeTree(go);
            else if (wasActive && !now) SleepTree(go);
        }

        static void WakeTree(GameObject go)
        {
            foreach (var c in go.ComponentList.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (!c._destroyed) Wake(c);
            }
            foreach (var child in go.transform.Children.ToArray())
                if (child.gameObject.activeInHierarchy) WakeTree(child.gameObject);
        }

        static void SleepTree(GameObject go)
        {
            foreach (var c in go.ComponentList.ToArray())
            {
                if (c._onEnableSent)
                {
                    c._onEnableSent = false;
                    InvokeMessage(c, "OnDisable");
                }
                StopCoroutines(c);
            }
            foreach (var child in go.transform.Children.ToArray()) SleepTree(child.gameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b._awoken || b._destroyed || !b.gameObject.activeInHierarchy) return;
            if (b.enabled && !b._onEnableSent) { b._onEnableSent = true; InvokeMessage(b, "OnEnable"); }
            else if (!b.enabled && b._onEnableSent) { b._onEnableSent = false; InvokeMessage(b, "OnDisable"); }
        }

        // ---- frame passes ----

        static bool Runs(Component c)
        {
            return c is Behaviour b && !b._destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        static void RunStarts()
        {
            foreach (var c in s_awakeOrder.ToArray())
            {
                if (c._started || !Runs(c)) continue;
                c._started = true;
                if (Invoke(c, "Start", null, out var result) && result is IEnumerator routine)
                    StartCoroutine((MonoBehaviour)c, routine);
            }
        }

        static void CallAll(string message)
        {
            // Start, FixedUpdate, Update and LateUpdate run in Awake order in this stub, while
            // Unity orders scripts by their execution order settings.
            foreach (var c in s_awakeOrder.ToArray())
                if (c._started && Runs(c)) InvokeMessage(c, message);
        }

        // ---- coroutines: resume after null next frame, after WaitForSeconds in scaled time ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            s_coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            bool more;
            try { more = co.Routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more) { co.Done = true; return; }
            co.Frame = Time.frameCount;
            // Any other yielded value resumes on the next frame here, a yielded Coroutine
            // included. Unity waits for a yielded Coroutine to finish before resuming.
            co.ResumeAt = co.Routine.Current is WaitForSeconds w ? Time.s_time + w.Seconds : double.NegativeInfinity;
        }

        static void RunCoroutines()
        {
            foreach (var co in s_coroutines.ToArray())
            {
                if (co.Done) continue;
                if (co.Owner._destroyed || !co.Owner.gameObject.activeInHierarchy) co.Done = true;
                else if (Time.frameCount > co.Frame && Time.s_time >= co.ResumeAt - 1e-6) Step(co);
            }
            s_coroutines.RemoveAll(co => co.Done);
        }

        internal static void StopCoroutines(Component owner)
        {
            foreach (var co in s_coroutines)
                if (co.Owner == owner) co.Done = true;
        }

        static void RunScheduled()
        {
            while (true)
            {
                var due = s_scheduled.Where(s => s.due <= Time.s_unscaledTime + 1e-6).OrderBy(s => s.due).Take(1).ToList();
                if (due.Count == 0) return;
                s_scheduled.Remove(due[0]);
                try { due[0].action(); }
                catch (Exception e) { Report(e); }
            }
        }

        // ---- destruction ----

        internal static void DestroyLater(Object obj, float delay)
        {
            if (obj != null) s_destroys.Add((obj, Time.s_time + delay));
        }

        static void RunDestroys()
        {
            var due = s_destroys.Where(d => d.due <= Time.s_time + 1e-6).ToList();
            s_destroys.RemoveAll(d => d.due <= Time.s_time + 1e-6);
            foreach (var d in due) DestroyNow(d.obj);
        }

        /// <summary>
        /// Objects that are neither GameObjects nor components, ScriptableObjects among them, are
        /// only marked destroyed further down, with no OnDisable or OnDestroy. Unity sends both to
        /// a ScriptableObject that is destroyed.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) SleepTree(go);
                DestroyTree(go);
                go.transform.parent?.Children.Remove(go.transform);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (obj is Component c)
            {
                if (c._onEnableSent) { c._onEnableSent = false; InvokeMessage(c, "OnDisable"); }
                DestroyComponent(c);
                c.gameObject.ComponentList.Remove(c);
            }
            else obj._destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.ComponentList.ToArray()) DestroyComponent(c);
            foreach (var child in go.transform.Children.ToArray()) DestroyTree(child.gameObject);
            go._destroyed = true;
            s_objects.Remove(go);
            HierarchyChanged();
        }

        static void DestroyComponent(Component c)
        {
            if (c._destroyed) return;
            StopCoroutines(c);
            if (c._awoken) InvokeMessage(c, "OnDestroy");
            c._destroyed = true;
            s_awakeOrder.Remove(c);
        }
    }
}

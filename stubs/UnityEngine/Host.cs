// Stand-in for Unity's player loop and UnityEngine.Time. Host is the one API Unity does not have: the program or
// test plays the engine's part with it (run frames, reset the scene, make prefabs, queue clicks and native messages).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now, real;
        public static float time => (float)now;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// Both clocks advance only by the deltaTime handed to each Host.RunFrame call, not by
        /// wall-clock time as in Unity, so realtimeSinceStartup stands still between frames.
        /// </summary>
        public static float realtimeSinceStartup => (float)real;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public static class Host
    {
        public static readonly List<string> Logs = new List<string>();
        public static event Action OnReset;
        internal static Vector2? PendingClick;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(Object obj, double due)> doomed = new List<(Object, double)>();
        static readonly Queue<(string obj, string method, string arg)> messages = new Queue<(string, string, string)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static GameObject NewPrefab(string name) => new GameObject(name, true, typeof(Transform));
        public static void Click(float x, float y) => PendingClick = new Vector2(x, y);
        public static void SendMessageToObject(string objectName, string method, string arg)
        {
            lock (messages) messages.Enqueue((objectName, method, arg));
        }

        public static void RunFrames(int count, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < count; i++) RunFrame(deltaTime);
        }
        public static void RunSeconds(float seconds, float deltaTime = 1f / 60f)
        {
            double end = Time.real + seconds - 1e-6;
            while (Time.real < end) RunFrame(deltaTime);
        }

        public static void RunFrame(float deltaTime = 1f / 60f)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            // Unlike Unity, the step is not capped by Time.maximumDeltaTime, so a large frame time
            // passes through whole, scaled only by timeScale.
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.now += Time.deltaTime;
            Time.real += deltaTime;

            while (true)
            {
                (string obj, string method, string arg) m;
                lock (messages) { if (messages.Count == 0) break; m = messages.Dequeue(); }
                var target = GameObject.Find(m.obj);
                if (target) target.SendMessage(m.method, m.arg);
                else Debug.LogError("SendMessage: object " + m.obj + " not found!");
            }

            var comps = objects.ToArray().Where(g => g.Live).SelectMany(g => g.comps.ToArray()).Where(c => !(c is Transform)).ToArray();
            foreach (var c in comps) if (!c.started && c.onEnabled && !Doomed(c)) { c.started = true; Call(c, "Start"); }
            // Only Start, Update, LateUpdate and OnGUI are sent in the frame loop; unlike Unity
            // there is no FixedUpdate call and no physics step.
            foreach (var c in comps) if (c.started && c.onEnabled) Call(c, "Update");
            foreach (var co in Enumerable.Reverse(routines.ToArray())) if (Ready(co)) Step(co);  // inner (newer) ones first
            routines.RemoveAll(co => co.done);
            foreach (var c in comps) if (c.started && c.onEnabled) Call(c, "LateUpdate");
            GUI.BeginPass();
            foreach (var c in comps) if (c.started && c.onEnabled) Call(c, "OnGUI");
            PendingClick = null;

            for (int guard = 0; guard < 100; guard++)
            {
                var due = doomed.Where(d => d.due <= Time.now).ToList();
                if (due.Count == 0) break;
                doomed.RemoveAll(d => d.due <= Time.now);
                foreach (var d in due) if (d.obj) DestroyNow(d.obj);
            }
        }

        // Empties the scene at once (OnDisable/OnDestroy run); prefab assets stay.
        public static void Reset()
        {
            for (int pass = 0; pass < 10 && objects.Exists(g => !g.IsAsset); pass++)  // OnDestroy may make new objects
                foreach (var g in objects.ToArray()) if (!g.destroyed && !g.IsAsset && g.transform.parentT == null) DestroyNow(g);
            objects.RemoveAll(g => g.destroyed);
            routines.Clear();
            doomed.Clear();
            lock (messages) messages.Clear();
            PendingClick = null;
            Logs.Clear();
            Time.now = Time.real = 0;
            Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.timeScale = 1f;
            Time.frameCount = 0;
            OnReset?.Invoke();
        }

        internal static void DestroyLater(Object obj, float t) => doomed.Add((obj, Time.now + t));

        // As Unity, a script whose object was destroyed before its first frame (say in Awake) never starts.
        static bool Doomed(Component c)
        {
            for (var t = c.transform; t != null; t = t.parentT)
                if (doomed.Exists(d => d.due <= Time.now && ReferenceEquals(d.obj, t.gameObject))) return true;
            return doomed.Exists(d => d.due <= Time.now && ReferenceEquals(d.obj, c));
        }

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case Transform t:
                    Debug.LogError("Can't destroy Transform component of '" + t.name + "'.");
                    return;
                case Component c:
                    Kill(c);
                    c.go.comps.Remove(c);
                    return;
                case GameObject g:
                    Kill(g);
                    g.transform.parentT?.children.Remove(g.transform);
                    g.transform.parentT = null;
                    return;
                default:
                    obj.destroyed = true;
                    return;
            }
        }
        static void Kill(GameObject g)
        {
            foreach (var c in g.comps.ToArray()) if (!(c is Transform)) Kill(c);
            foreach (var ch in g.transform.children.ToArray()) Kill(ch.gameObject);
            g.destroyed = g.transform.destroyed = true;
            objects.Remove(g);
        }
        static void Kill(Component c)
        {
            if (c.destroyed) return;
            (c as MonoBehaviour)?.StopAllCoroutines();
            if (c.onEnabled) { c.onEnabled = false; Call(c, "OnDisable"); }
            if (c.awoken) Call(c, "OnDestroy");
            c.destroyed = true;
        }

        // Scene objects of a type (GameObject or component) on active objects, as FindObjectOfType sees them.
        internal static IEnumerable<Object> Find(Type type) => typeof(GameObject).IsAssignableFrom(type)
            ? objects.Where(g => g.Live)
            : objects.Where(g => g.Live).SelectMany(g => g.comps).Where(type.IsInstanceOfType);

        // Message methods, found by reflection: private and inherited ones too.
        internal static MethodInfo Method(Type type, string name, int parameters)
        {
            if (parameters == 0 && methods.TryGetValue((type, name), out var cached)) return cached;
            MethodInfo found = null;
            for (var t = type; found == null && t != null && t != typeof(Component); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameters);
            if (parameters == 0) methods[(type, name)] = found;
            return found;
        }
        internal static MethodInfo MessageMethod(Type type, string name, object value)
        {
            var one = Method(type, name, 1);
            if (one != null && (value == null || one.GetParameters()[0].ParameterType.IsInstanceOfType(value))) return one;
            return Method(type, name, 0);
        }
        internal static void Call(Component c, string name)
        {
            var m = Method(c.GetType(), name, 0);
            if (m != null) Invoke(c, m, null);
        }
        // Calls a message as Unity does: an exception is logged, not thrown; an IEnumerator result runs as a coroutine.
        internal static void Invoke(Component c, MethodInfo m, object[] args)
        {
            try
            {
                if (m.Invoke(c, args) is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException.ToString()); }
        }

        static bool Ready(Coroutine co)
        {
            if (co.done || Time.frameCount < co.resumeFrame) return false;
            if (!co.owner || !co.owner.gameObject.Live) { co.done = true; return false; }
            switch (co.wait)
            {
                case WaitForSeconds: return Time.now >= co.wakeTime;
                case Coroutine inner: return inner.done;
                case null: return true;
            }
            var isDone = co.wait.GetType().GetProperty("isDone");
            return isDone == null || isDone.PropertyType != typeof(bool) || (bool)isDone.GetValue(co.wait);
        }
        // Runs a coroutine to its next yield and records what it waits for.
        internal static void Step(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception e) { co.done = true; Debug.LogError(e.ToString()); return; }
            co.wait = co.routine.Current;
            co.resumeFrame = Time.frameCount + 1;
            if (co.wait is WaitForSeconds w) co.wakeTime = Time.now + w.seconds;
            else if (co.wait is IEnumerator nested) co.wait = co.owner.StartCoroutine(nested);
        }
    }
}

// Stand-in for UnityEngine.Object, ScriptableObject, Component, Behaviour, MonoBehaviour and the coroutine types:
// fake-null after Destroy, Instantiate by reflection (see CoreClone.cs), lifecycle messages driven by Host.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        readonly int id = ++lastId;
        string objName = "";
        internal bool destroyed;

        public virtual string name { get => objName; set => objName = value; }
        public int GetInstanceID() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override int GetHashCode() => id;
        public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;

        static bool Dead(Object o) => (object)o == null || o.destroyed;
        public static implicit operator bool(Object o) => !Dead(o);
        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null) return Dead(b);
            if ((object)b == null) return Dead(a);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (!Dead(obj)) Host.DestroyLater(obj, t); }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone.Copy(original, null, null, null);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => Host.Find(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Host.Find(typeof(T)).Cast<T>().ToArray();
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var o = (ScriptableObject)Clone.New(type);
            Clone.Defaults(o, 0);
            return o;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, onEnabled, started;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => (object)go == null ? base.name : go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;

        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);

        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);

        internal virtual bool WantsEnable => true;

        // Brings Awake / OnEnable / OnDisable up to date with the object's state in the scene.
        internal void Refresh()
        {
            if (destroyed || this is Transform) return;
            if (!awoken && go.Live) { awoken = true; Host.Call(this, "Awake"); }
            bool on = !destroyed && go.Live && WantsEnable;
            if (on && !onEnabled) { onEnabled = true; Host.Call(this, "OnEnable"); }
            else if (!on && onEnabled)
            {
                onEnabled = false;
                if (!go.Live) (this as MonoBehaviour)?.StopAllCoroutines();
                Host.Call(this, "OnDisable");
            }
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledSelf = true;
        public bool enabled { get => enabledSelf; set { if (enabledSelf == value) return; enabledSelf = value; Refresh(); } }
        public bool isActiveAndEnabled => enabledSelf && this && go.activeInHierarchy;
        internal override bool WantsEnable => enabledSelf;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // A null routine gives null in this stub, unlike Unity, which throws a
            // NullReferenceException.
            if (routine == null) return null;
            if (!this || !go.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { routine = routine, owner = this };
            Host.routines.Add(co);
            Host.Step(co);
            return co;
        }
        public void StopAllCoroutines() { foreach (var c in Host.routines) if (c.owner == (object)this) c.done = true; }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal object wait;
        internal int resumeFrame;
        internal double wakeTime;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
}

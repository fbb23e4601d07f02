// Stand-in for UnityEngine.GameObject: components, activation, tags, SendMessage, scene look-ups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool asset;    // root of a prefab asset (or of a clone under construction): no messages below it
        bool active = true;

        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored here, unlike Unity, which accepts only layers 0 to 31 and logs an
        /// error for others.
        /// </summary>
        public int layer { get; set; }
        public Transform transform { get; private set; }

        public GameObject(string name) : this(name, false, typeof(Transform)) { }
        public GameObject(string name, params Type[] components)
            : this(name, false, components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform))
        {
            foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(string name, bool asset, Type transformType)
        {
            this.name = name;
            this.asset = asset;
            transform = (Transform)Clone.New(transformType);
            transform.go = this;
            comps.Add(transform);
            Host.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool IsAsset => transform.root.gameObject.asset;
        internal bool Live => !destroyed && active && !IsAsset && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            RefreshTree();
        }
        internal void RefreshTree()
        {
            foreach (var c in comps.ToArray()) c.Refresh();
            foreach (var ch in transform.children.ToArray()) ch.gameObject.RefreshTree();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (!type.IsInstanceOfType(transform)) ReplaceTransform(type);
                return transform;
            }
            var c = (Component)Clone.New(type);
            c.go = this;
            Clone.Defaults(c, 0);
            comps.Add(c);
            c.Refresh();
            return c;
        }
        void ReplaceTransform(Type type)
        {
            var old = transform;
            transform = (Transform)Clone.New(type);
            transform.go = this;
            transform.CopyLocal(old);
            transform.children.AddRange(old.children);
            foreach (var ch in old.children) ch.parentT = transform;
            transform.parentT = old.parentT;
            if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = transform;
            comps[comps.IndexOf(old)] = transform;
            old.destroyed = true;
        }

        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T c) return c;
            return default;
        }
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            void Walk(Transform t)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) return;
                list.AddRange(t.gameObject.comps.OfType<T>());
                foreach (var ch in t.children) Walk(ch);
            }
            Walk(transform);
            return list.ToArray();
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            int received = 0;
            if (this && activeInHierarchy)
                foreach (var c in comps.OfType<MonoBehaviour>().ToArray())
                {
                    var m = Host.MessageMethod(c.GetType(), methodName, value);
                    if (m == null) continue;
                    received++;
                    Host.Invoke(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
                }
            if (received == 0 && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        static IEnumerable<GameObject> Active => Host.objects.ToArray().Where(g => g.Live);
        public static GameObject Find(string name)
        {
            if (!name.Contains('/')) return Active.FirstOrDefault(g => g.name == name);
            var parts = name.TrimStart('/').Split('/', 2);
            foreach (var g in Active.Where(g => g.transform.parent == null && g.name == parts[0]))
                if (g.transform.Find(parts[1]) is Transform t && t.gameObject.activeInHierarchy) return t.gameObject;
            return null;
        }
        /// <summary>
        /// Any tag string is looked up as given, so an undefined tag gives null here (and an empty
        /// array from FindGameObjectsWithTag), whereas Unity throws a UnityException for a tag that
        /// is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Active.FirstOrDefault(g => g.tag == tag);
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Active.Where(g => g.tag == tag).ToArray();
    }
}

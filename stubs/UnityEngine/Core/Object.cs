// Stand-in for the game engine (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        readonly int id = ++lastId;
        string objName = "";
        internal bool destroyed;

        public string name
        {
            get => this is Component c && c.go != null ? c.go.name : objName;
            set { if (this is Component c && c.go != null) c.go.name = value; else objName = value; }
        }
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object o) => o == null ? destroyed : ReferenceEquals(this, o);
        public override int GetHashCode() => id;
        static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);
        /// <summary>
        /// Applies to the root of the target's hierarchy, so a child object carries its whole root
        /// along, and silently does nothing for assets; Unity accepts only root objects here and
        /// warns when given a child.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.go;
            if (g != null && !g.IsAsset) g.transform.root.go.sceneData = SceneManager.ddol;
        }

        public static T Instantiate<T>(T original, Transform parent = null, bool worldPositionStays = false) where T : Object => (T)Cloner.Clone(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object => (T)Cloner.Clone(original, parent, true, Tuple.Create(position, rotation));

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static Object[] FindObjectsOfType(Type type)
        {
            var live = Engine.Live().Where(g => g.activeInHierarchy);
            return type.IsAssignableFrom(typeof(GameObject)) ? live.ToArray() : live.SelectMany(g => g.comps.Where(type.IsInstanceOfType)).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool self = true, assetRoot, doomed;
        internal SceneData sceneData = SceneManager.active;
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            comps.Add(new Transform { go = this });
            Engine.objects.Add(this);
        }
        public static GameObject CreateAsset(string name) => new GameObject(name) { assetRoot = true, sceneData = null };

        public Transform transform => (Transform)comps[0];
        public bool activeSelf => self;
        public bool activeInHierarchy => self && (transform.parentT == null ? !assetRoot : transform.parentT.go.activeInHierarchy);
        internal bool ActiveChain => self && (transform.parentT == null || transform.parentT.go.ActiveChain);
        internal bool IsAsset => transform.root.go.assetRoot;
        public void SetActive(bool value) { if (self != value) { self = value; Engine.SyncTree(this); } }
        public bool CompareTag(string t) => tag == t;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(comps[0] is RectTransform)) ReplaceTransform(new RectTransform());
                return type.IsInstanceOfType(comps[0]) ? comps[0] : null;
            }
            foreach (RequireComponent a in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (a.m_Type0 != null && GetComponent(a.m_Type0) == null) AddComponent(a.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            Engine.Sync(c);
            return c;
        }
        internal void ReplaceTransform(Transform n)
        {
            var o = transform;
            n.go = this; n.lp = o.lp; n.lr = o.lr; n.ls = o.ls; n.parentT = o.parentT; n.children = o.children;
            foreach (var ch in n.children) ch.parentT = n;
            if (n.parentT != null) n.parentT.children[n.parentT.children.IndexOf(o)] = n;
            comps[0] = n;
            o.destroyed = true;
        }

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.ToArray().SelectMany(ch => ch.go.Tree()));
        IEnumerable<GameObject> Up() { for (var t = transform; t != null; t = t.parentT) yield return t.go; }
        static Component[] Of(IEnumerable<GameObject> gs, Type t, bool all) => gs.Where(g => all || g.ActiveChain).SelectMany(g => g.comps.Where(t.IsInstanceOfType)).ToArray();

        public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Of(Tree(), type, includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        public T GetComponentInChildren<T>(bool includeInactive = false) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInParent(Type type, bool includeInactive = false) => Of(Up(), type, includeInactive).FirstOrDefault();
        public T GetComponentInParent<T>(bool includeInactive = false) => (T)(object)GetComponentInParent(typeof(T), includeInactive);

        /// <summary>
        /// Compares the whole name only, so a slash-separated path such as "Parent/Child", which
        /// Unity resolves through the hierarchy, finds nothing here unless some object carries that
        /// exact name.
        /// </summary>
        public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        public void SendMessage(string methodName, object value = null) => Send(new[] { this }, methodName, value);
        public void SendMessageUpwards(string methodName, object value = null) => Send(Up(), methodName, value);
        static void Send(IEnumerable<GameObject> gs, string m, object arg)
        {
            bool any = false;
            foreach (var c in gs.Where(g => g.activeInHierarchy).SelectMany(g => g.comps).ToArray()) any |= Engine.Send(c, m, arg);
            if (!any) Debug.LogError("SendMessage " + m + " has no receiver!");
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, on, started, doomed;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public bool CompareTag(string t) => go.CompareTag(t);
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => go.GetComponentsInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => go.GetComponentInParent<T>(includeInactive);
        public void SendMessageUpwards(string methodName, object value = null) => go.SendMessageUpwards(methodName, value);
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set { if (m_Enabled != value) { m_Enabled = value; Engine.Sync(this); } } }
        public bool isActiveAndEnabled => m_Enabled && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        /// <summary>
        /// Only constructs the object through its parameterless constructor; Unity's CreateInstance
        /// also runs the new instance's Awake and OnEnable.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }
}

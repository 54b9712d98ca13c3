// Stand-in for UnityEngine (engine not available here): GameObject with components, active state, tag and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> s_All = new List<GameObject>();
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_WasActive;          // activeInHierarchy as last applied to the components
        internal bool m_IsAsset;            // a loaded prefab: no messages run on it
        internal bool m_Placeholder;        // made from a placeholder prefab: transform.Find makes missing children
        internal bool m_Blank;              // blank placeholder child: GetComponent<T>() adds a missing T
        internal Scene m_Scene;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool rect)
        {
            this.name = name;
            m_Scene = SceneManager.CreationScene;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            s_All.Add(this);
            m_WasActive = activeInHierarchy;
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return m_Transform; } }
        /// <summary>
        /// Any string is accepted as a tag in this stub. Unity throws when the tag is not defined
        /// in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is accepted as a layer in this stub. Unity rejects a layer outside 0 to 31 with
        /// an error.
        /// </summary>
        public int layer { get; set; }
        internal Scene scene { get { return transform.root.gameObject.m_Scene; } }
        internal void AfterCreate() { EngineLoop.RefreshActivation(this); }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                for (var t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return !IsAsset;
            }
        }
        internal bool IsAsset { get { return m_Transform.root.m_GameObject.m_IsAsset; } }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            EngineLoop.RefreshActivation(this);
        }

        // ---- components
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        internal Component AddComponent(Type type)
        {
            if (m_Destroyed) return null;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(m_Transform)) return m_Transform;
                if (type == typeof(RectTransform)) { m_Transform.ReplaceWith(new RectTransform()); return m_Transform; }
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour mb) EngineLoop.Register(mb);
            if (m_Placeholder && Resources.s_Making > 0) Resources.FillPlaceholderFields(c);
            if (activeInHierarchy && c is MonoBehaviour m) EngineLoop.AwakeAndEnable(m);
            return c;
        }

        internal Component AddBlank(Type type)
        {
            if (!m_Blank || type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type) || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) return null;
            Resources.s_Making++;
            try { return AddComponent(type); }
            finally { Resources.s_Making--; }
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        /// <summary>
        /// Where Unity returns null for a missing component, a blank placeholder child gets a new
        /// one from AddBlank here. On any other object the result is null, as in Unity.
        /// </summary>
        internal Component GetComponent(Type type) { return FindComponent(type) ?? AddBlank(type); }
        internal Component FindComponent(Type type)
        {
            foreach (var c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { return m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        // The object itself is searched whether active or not; its children only when active unless includeInactive.
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponents<T>().Concat(GetComponentsInChildren<T>(includeInactive)).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var res = new List<T>();
            Collect(this, includeInactive, res);
            return res.ToArray();
        }
        static void Collect<T>(GameObject go, bool inactive, List<T> res)
        {
            if (!inactive && !go.activeInHierarchy && !go.IsAsset) return;
            if (!inactive && !go.m_ActiveSelf) return;
            res.AddRange(go.GetComponents<T>());
            foreach (var ch in go.m_Transform.m_Children.ToArray()) Collect(ch.m_GameObject, inactive, res);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy && !t.m_GameObject.IsAsset) continue;
                var c = t.m_GameObject.GetComponents<T>().FirstOrDefault();
                if (c != null) return c;
            }
            return default(T);
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var res = new List<T>();
            for (var t = m_Transform; t != null; t = t.m_Parent)
                if (includeInactive || t.m_GameObject.activeInHierarchy) res.AddRange(t.m_GameObject.GetComponents<T>());
            return res.ToArray();
        }

        // ---- messages
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
        void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            for (var t = m_Transform; t != null; t = t.m_Parent) any |= t.m_GameObject.Deliver(methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (var ch in m_Transform.m_Children.ToArray())
                foreach (var g in ch.m_GameObject.SelfAndDescendants()) yield return g;
        }
        bool Deliver(string methodName, object value)
        {
            if (!activeInHierarchy) return false;
            bool any = false;
            foreach (var c in m_Components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
                var mi = EngineLoop.FindMethod(c.GetType(), methodName, value);
                if (mi == null) continue;
                any = true;
                EngineLoop.Call(c, mi, EngineLoop.ArgsFor(mi, value));
            }
            return any;
        }

        // ---- statics
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var r in s_All.ToArray())
                    if (r.m_Transform.m_Parent == null && r.activeInHierarchy && r.name == parts[0])
                    {
                        var t = r.m_Transform.FindExisting(parts[1]);
                        if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
                    }
                return null;
            }
            return s_All.FirstOrDefault(g => !g.m_Destroyed && g.activeInHierarchy && g.name == name);
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An unknown tag just gives an empty array in this stub. Unity throws for a tag that
            // is not defined.
            return s_All.Where(g => !g.m_Destroyed && g.activeInHierarchy && g.tag == tag).ToArray();
        }
    }
}

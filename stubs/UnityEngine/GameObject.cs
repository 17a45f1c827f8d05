// Stand-in for Unity's UnityEngine.GameObject: components (AddComponent honours [RequireComponent]),
// GetComponent(s)/InChildren/InParent, SetActive with activeSelf/activeInHierarchy, layer, tag, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true, m_Asset;
        internal int m_Scene;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_Asset = Prefabs.s_Building > 0;
            m_Scene = SceneManagement.SceneManager.s_Active.handle;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            EngineLoop.Register(this);
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any integer is stored as the layer here, while Unity accepts only 0 to 31 and logs an
        /// error for other values.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag in this stub, unlike Unity, which throws when the tag is
        /// not defined.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy);
        public SceneManagement.Scene scene => new SceneManagement.Scene(m_Transform.root.m_GameObject.m_Scene);
        public bool CompareTag(string t) => tag == t;

        /// <summary>Calls the method on every MonoBehaviour of this object (with the value when it takes one).</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            // Messages reach behaviours here even when the object is inactive, unlike Unity, which
            // sends no messages to inactive objects.
            foreach (var mb in m_Components.OfType<MonoBehaviour>().Where(Live).ToArray())
            {
                var m = EngineLoop.FindMethod(mb.GetType(), methodName, 1) ?? EngineLoop.FindMethod(mb.GetType(), methodName, 0);
                if (m == null) continue;
                received = true;
                EngineLoop.Invoke(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            EngineLoop.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.m_Type0 != null && !rc.m_Type0.IsAbstract && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            if (type == typeof(Transform)) return m_Transform;
            var c = (Component)Activator.CreateInstance(type, true);
            JsonUtility.FillDefaults(c);
            c.m_GameObject = this;
            m_Components.Add(c);
            EngineLoop.AddComponent(c);
            return c;
        }

        static bool Live(Component c) => !c.m_Destroyed;
        public T GetComponent<T>() { foreach (var c in m_Components) if (c is T t && Live(c)) return t; return default(T); }
        public Component GetComponent(Type type) { foreach (var c in m_Components) if (type.IsInstanceOfType(c) && Live(c)) return c; return null; }
        public T[] GetComponents<T>() => m_Components.Where(Live).OfType<T>().ToArray();

        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in m_Transform.m_Children.ToArray())
                foreach (var g in child.m_GameObject.SelfAndDescendants(includeInactive)) yield return g;
        }
        IEnumerable<GameObject> SelfAndAncestors(bool includeInactive)
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
                if (includeInactive || t.m_GameObject.activeInHierarchy) yield return t.m_GameObject;
        }

        public T GetComponentInChildren<T>(bool includeInactive) { foreach (var g in SelfAndDescendants(includeInactive)) { var c = g.GetComponent<T>(); if (c != null) return c; } return default(T); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => SelfAndDescendants(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => SelfAndDescendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) { foreach (var g in SelfAndAncestors(includeInactive)) { var c = g.GetComponent<T>(); if (c != null) return c; } return default(T); }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                var parts = name.TrimStart('/');
                int i = parts.IndexOf('/');
                var root = EngineLoop.LiveObjects(false).FirstOrDefault(g => g.m_Transform.m_Parent == null && g.name == parts.Substring(0, i));
                return root == null ? null : root.m_Transform.Find(parts.Substring(i + 1))?.m_GameObject;
            }
            return EngineLoop.LiveObjects(false).FirstOrDefault(g => g.name == name);
        }
    }

    /// <summary>
    /// Only RequireReceiver exists in this stub; Unity also defines DontRequireReceiver.
    /// </summary>
    public enum SendMessageOptions { RequireReceiver = 0 }
}

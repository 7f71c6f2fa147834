// Stand-in for the Unity engine's object model: Object (destroyed objects compare == null),
// GameObject with its components, Component, Behaviour and the inspector attributes.
// Instantiate deep-clones an object tree; Destroy takes effect at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [SerializeField] string m_Name = string.Empty;
        internal bool destroyed;
        static int nextId;
        readonly int instanceId = ++nextId;

        /// <summary>A component's name is its object's name.</summary>
        public string name
        {
            get => this is Component c && c.gameObject_ != null ? c.gameObject_.name : m_Name;
            set { if (this is Component c && c.gameObject_ != null) c.gameObject_.name = value; else m_Name = value; }
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = x is null || x.destroyed, yn = y is null || y.destroyed;
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object o) => !(o == null);
        public override bool Equals(object o) => o is Object other ? this == other : (o == null && destroyed);
        public override int GetHashCode() => instanceId;
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var clone = Instantiate(original, null);
            Transform t = clone is GameObject g ? g.transform : (clone as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return clone;
        }

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            PlayerLoop.ScheduleDestroy(obj, t);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
            => PlayerLoop.AllGameObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        [SerializeField] bool m_Active = true;
        [SerializeField] int m_Layer;
        [SerializeField] string m_Tag = "Untagged";
        internal bool isPrefab;

        public GameObject(string name)
        {
            this.name = name;
            var t = new Transform();
            t.Attach(this);
            PlayerLoop.Register(this);
        }
        internal GameObject(string name, bool bare) { this.name = name; }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is kept here; Unity accepts only layers 0 to 31 and reports an error for others.
        /// </summary>
        public int layer { get => m_Layer; set => m_Layer = value; }
        /// <summary>
        /// Any string is stored here; Unity throws when the tag is not defined in the project's tag
        /// list.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = value; }
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => !destroyed && !isPrefab && m_Active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            var before = Snapshot();
            m_Active = value;
            PlayerLoop.OnActivationChanged(this, before);
        }

        internal List<(Behaviour, bool)> Snapshot()
        {
            var list = new List<(Behaviour, bool)>();
            foreach (var b in transform.SelfAndDescendants().SelectMany(t => t.gameObject.components).OfType<Behaviour>())
                list.Add((b, b.isActiveAndEnabled));
            return list;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                if (transform is RectTransform existing) return existing;
                // a UI object: its Transform becomes a RectTransform
                var old = transform;
                var rt = new RectTransform();
                rt.CopyFrom(old);
                components[0] = rt;
                rt.gameObject_ = this;
                return rt;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject_ = this;
            components.Add(c);
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            PlayerLoop.OnComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);

        /// <summary>
        /// The options argument is not read here: Unity reports an error under RequireReceiver when
        /// no component has the method, and sends nothing to an inactive object, while this loop
        /// goes to every MonoBehaviour on the object.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
                PlayerLoop.CallMethod(mb, methodName, value);
        }

    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        internal GameObject gameObject_;
        public GameObject gameObject => gameObject_;
        public Transform transform => gameObject_.transform;
        public T GetComponent<T>() => gameObject_.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject_.GetComponent(type);
        public T[] GetComponents<T>() => gameObject_.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => transform.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value) => gameObject_.SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                bool was = isActiveAndEnabled;
                m_Enabled = value;
                PlayerLoop.OnEnabledChanged(this, was);
            }
        }
        public bool isActiveAndEnabled => m_Enabled && gameObject_ != null && gameObject_.activeInHierarchy && !destroyed;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// The header text is dropped here; Unity keeps it in the attribute's header field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    /// <summary>
    /// The tooltip text is dropped here; Unity keeps it in the attribute's tooltip field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal Type m_Type0;
        public RequireComponent(Type type) { m_Type0 = type; }
    }
}

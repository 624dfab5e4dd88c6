// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, Transform, RectTransform, attributes): hierarchy and lookups.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal int id = ++lastId;
        internal bool destroyed;
        string objName = "";

        public virtual string name { get { return objName; } set { objName = value; } }
        public int GetInstanceID() { return id; }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = !a, bn = !b;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object x ? this == x : o == null && destroyed; }
        public override int GetHashCode() { return id; }
        public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj, float t = 0f) { EngineLoop.DestroyLater(obj, t); }
        /// <summary>
        /// Any object is destroyed here, assets too, and allowDestroyingAssets is ignored; Unity
        /// refuses to destroy an asset unless that flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { EngineLoop.DestroyNow(obj); }
        /// <summary>
        /// Does nothing here, as this stub has a single scene; in Unity it keeps the object alive
        /// when another scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static Object Instantiate(Object original) { return EngineLoop.Clone(original, null, false, default(Vector3), default(Quaternion)); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return EngineLoop.Clone(original, null, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)EngineLoop.Clone(original, null, true, position, rotation); }

        internal Object CloneAsset()
        {
            Object o = (Object)MemberwiseClone();
            o.id = ++lastId;
            return o;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject g in EngineLoop.All(true))
            {
                Component c = g.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool activeSelfFlag = true;

        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object", true) { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool root)
        {
            this.name = name;
            RectTransform t = new RectTransform();
            t.go = this;
            comps.Add(t);
            transform = t;
            if (root) EngineLoop.roots.Add(t);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; (object)t != null; t = t.parentT)
                {
                    if (!t.go.activeSelfFlag || t.go.destroyed) return false;
                }
                return true;
            }
        }
        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value || destroyed) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            if (EngineLoop.Loading) return;
            bool now = activeInHierarchy;
            if (now && !was) EngineLoop.Activate(this);
            else if (was && !now) EngineLoop.Deactivate(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in comps) if (c is T t) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in comps) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { return comps.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            if (includeInactive || activeInHierarchy) Collect(transform, list, includeInactive);
            return list.ToArray();
        }
        static void Collect<T>(Transform t, List<T> list, bool inactive)
        {
            foreach (Component c in t.go.comps) if (c is T x) list.Add(x);
            foreach (Transform ch in t.children) if (inactive || ch.go.activeSelfFlag) Collect(ch, list, inactive);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!r.m_Type0.IsAbstract && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            }
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            Component c = EngineLoop.Attach(this, type);
            // While EngineLoop.Loading is set, Awake and OnEnable wait for LoadScene, whereas
            // Unity sends them from AddComponent itself when the object is active.
            if (!EngineLoop.Loading && activeInHierarchy) c.Wake();
            return c;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that was never defined simply gives null here, unlike Unity, which throws for
            // an undefined tag.
            foreach (GameObject g in EngineLoop.All(true)) if (g.tag == tag) return g;
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go?.transform; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }

        public bool CompareTag(string t) { return go.tag == t; }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }

        // Engine hooks: added to an object, object became active / inactive in hierarchy, about to be destroyed.
        internal virtual void Attached() { }
        internal virtual void Wake() { }
        internal virtual void Sleep() { }
        internal virtual void Destroying() { }
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                EnabledChanged();
            }
        }
        internal bool isActiveAndEnabled { get { return m_Enabled && go != null && go.activeInHierarchy; } }
        internal virtual void EnabledChanged() { }
    }

    public enum Space { World, Self }

    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 lp;
        Quaternion lr = Quaternion.identity;
        Vector3 ls = Vector3.one;

        internal Transform() { }

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        internal Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }
        public Vector3 position
        {
            get { return (object)parentT == null ? lp : parentT.TransformPoint(lp); }
            set { lp = (object)parentT == null ? value : parentT.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return (object)parentT == null ? lr : parentT.rotation * lr; }
            set { lr = (object)parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        internal Vector3 lossyScale { get { return (object)parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = lp + lr * Vector3.Scale(ls, p);
            return (object)parentT == null ? q : parentT.TransformPoint(q);
        }
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            if ((object)parentT != null) p = parentT.InverseTransformPoint(p);
            return Div(Quaternion.Inverse(lr) * (p - lp), ls);
        }
        static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z); }

        public void Translate(Vector3 v, Space relativeTo = Space.Self) { position += relativeTo == Space.Self ? rotation * v : v; }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.go.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentT)) return;
            bool was = go.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            Detach();
            parentT = p;
            Siblings.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                ls = p == null ? ws : Div(ws, p.lossyScale);
            }
            if (EngineLoop.Loading) return;
            bool now = go.activeInHierarchy;
            if (now && !was) EngineLoop.Activate(go);
            else if (was && !now) EngineLoop.Deactivate(go);
        }

        internal List<Transform> Siblings { get { return (object)parentT != null ? parentT.children : EngineLoop.roots; } }
        internal void Detach()
        {
            Siblings.Remove(this);
            parentT = null;
        }

        public int GetSiblingIndex() { return Siblings.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            List<Transform> s = Siblings;
            s.Remove(this);
            s.Insert(Math.Max(0, Math.Min(index, s.Count)), this);
        }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
    }

    // Every object's transform is one of these; anchoredPosition is localPosition's x,y (no rect layout).
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true)]
    public abstract class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}

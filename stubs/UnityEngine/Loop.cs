// Stand-in for Unity's player loop and MonoBehaviour: messages by reflection, coroutines, invokes, Destroy, Instantiate; EngineLoop is the host API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started;

        internal override void Attached() { EngineLoop.behaviours.Add(this); }
        internal override void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                EngineLoop.Send(this, "Awake");
            }
            if (enabled && !onEnabled && !destroyed && go.activeInHierarchy)
            {
                onEnabled = true;
                EngineLoop.Send(this, "OnEnable");
            }
        }
        internal override void Sleep()
        {
            StopAllCoroutines();
            if (onEnabled)
            {
                onEnabled = false;
                EngineLoop.Send(this, "OnDisable");
            }
        }
        internal override void EnabledChanged()
        {
            if (EngineLoop.Loading || !awoken || destroyed || !go.activeInHierarchy || enabled == onEnabled) return;
            onEnabled = enabled;
            EngineLoop.Send(this, enabled ? "OnEnable" : "OnDisable");
        }
        internal override void Destroying()
        {
            if (awoken) EngineLoop.Send(this, "OnDestroy");
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = EngineLoop.Method(GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return EngineLoop.StartCoroutine(this, EngineLoop.Call(this, m, null) as IEnumerator, methodName);
        }
        public void StopCoroutine(string methodName) { EngineLoop.StopCoroutines(this, c => c.methodName == methodName); }
        internal void StopAllCoroutines() { EngineLoop.StopCoroutines(this, c => true); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineLoop.invokes.Add(new EngineLoop.Invocation { owner = this, name = methodName, at = Time.timeD + time, rate = repeatRate, frame = Time.frames });
        }
        public void CancelInvoke(string methodName)
        {
            foreach (EngineLoop.Invocation i in EngineLoop.invokes)
            {
                if (ReferenceEquals(i.owner, this) && (methodName == null || i.name == methodName)) i.done = true;
            }
        }

    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double resumeAt;
        internal int frame;
        internal bool done;
    }

    // The host: the example builds a scene (Loading), wakes it (LoadScene) and steps frames of 1/60 s.
    public static class EngineLoop
    {
        public static bool Loading;
        public static bool QuitRequested;

        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static double fixedAcc;

        internal sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string name;
            internal double at;
            internal float rate;
            internal int frame;
            internal bool done;
        }

        static EngineLoop() { Debug.Utf8(); }

        public static List<GameObject> Roots() { return roots.Where(t => t).Select(t => t.go).ToList(); }

        public static void LoadScene()
        {
            Loading = false;
            foreach (Transform t in roots.ToArray())
            {
                if (t && t.go.activeSelfFlag) Activate(t.go);
            }
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Round(seconds * 60);
            for (int i = 0; i < n && !QuitRequested; i++) Frame();
        }

        public static void Frame()
        {
            Time.frames++;
            Time.unscaledD += 1.0 / 60;
            Time.frameDelta = Time.timeScale / 60f;
            Time.timeD += Time.frameDelta;
            DestroyDue();
            foreach (MonoBehaviour b in behaviours.ToArray()) StartIfNeeded(b);
            fixedAcc += Time.frameDelta;
            while (fixedAcc >= Time.fixedDeltaTime - 1e-7)
            {
                fixedAcc -= Time.fixedDeltaTime;
                Time.fixedD += Time.fixedDeltaTime;
                Time.inFixed = true;
                foreach (MonoBehaviour b in behaviours.ToArray()) if (b.started && Live(b)) Send(b, "FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                Time.inFixed = false;
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (StartIfNeeded(b) && !Live(b)) continue;
                if (Live(b)) Send(b, "Update");
            }
            RunInvokes();
            RunCoroutines();
            foreach (MonoBehaviour b in behaviours.ToArray()) if (b.started && Live(b)) Send(b, "LateUpdate");
            DestroyDue();
            behaviours.RemoveAll(b => b.destroyed);
            Physics2D.bodies.RemoveAll(b => b.destroyed);
            Physics2D.colliders.RemoveAll(c => c.destroyed);
            Camera.all.RemoveAll(c => c.destroyed);
            Input.EndFrame();
        }

        // Destroy happens at the end of the frame; what the host's commands destroyed between frames goes before the next one starts.
        static void DestroyDue()
        {
            foreach (KeyValuePair<Object, double> d in doomed.ToArray())
            {
                if (Time.timeD < d.Value - 1e-6) continue;
                doomed.Remove(d);
                DestroyNow(d.Key);
            }
        }

        static bool Live(MonoBehaviour b) { return b.awoken && !b.destroyed && b.isActiveAndEnabled; }
        static bool StartIfNeeded(MonoBehaviour b)
        {
            if (b.started || !Live(b)) return false;
            b.started = true;
            Send(b, "Start");
            return true;
        }

        public static void SetMousePosition(float x, float y) { Input.mouse = new Vector3(x, y, 0); }
        public static void SetMouseButton(bool pressed)
        {
            if (pressed == Input.held) return;
            Input.held = pressed;
            Input.down = pressed;
        }
        public static void PressKey(KeyCode key) { Input.keys.Add(key); }

        // Messages: the first method of that name found from the most derived class up (private ones too).
        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length <= 1)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            }
            methods[(type, name)] = m;
            return m;
        }

        internal static void Send(MonoBehaviour b, string name, object arg = null)
        {
            MethodInfo m = Method(b.GetType(), name);
            if (m != null && Call(b, m, arg) is IEnumerator e && b && b.go.activeInHierarchy) StartCoroutine(b, e, null);
        }

        internal static object Call(MonoBehaviour b, MethodInfo m, object arg)
        {
            try
            {
                return m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static void Activate(GameObject g)
        {
            foreach (Component c in g.comps.ToArray())
            {
                if (!g.activeInHierarchy) return;
                if (!c.destroyed) c.Wake();
            }
            foreach (Transform ch in g.transform.children.ToArray())
            {
                if (!g.activeInHierarchy) return;
                if (ch.go.activeSelfFlag && ReferenceEquals(ch.parentT, g.transform)) Activate(ch.go);
            }
        }

        internal static void Deactivate(GameObject g)
        {
            foreach (Component c in g.comps.ToArray()) if (!c.destroyed) c.Sleep();
            foreach (Transform ch in g.transform.children.ToArray()) if (ch.go.activeSelfFlag) Deactivate(ch.go);
        }

        internal static Component Attach(GameObject g, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = g;
            g.comps.Add(c);
            c.Attached();
            return c;
        }

        internal static List<GameObject> All(bool activeOnly)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (Transform r in roots) Walk(r, list, activeOnly);
            return list;
        }
        static void Walk(Transform t, List<GameObject> list, bool activeOnly)
        {
            if (activeOnly && !t.go.activeSelfFlag) return;
            list.Add(t.go);
            foreach (Transform c in t.children) Walk(c, list, activeOnly);
        }

        // Coroutines run at once to their first yield, then after Update each frame when their wait is over.
        internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (!b || !b.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = b, routine = routine, methodName = name };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.frame = Time.frames;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.done = true;
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count > 0) continue;
                    c.done = true;
                    foreach (Coroutine p in coroutines.ToArray()) if (!p.done && p.wait == c) Step(p);
                    return;
                }
                object y = top.Current;
                if (y is IEnumerator inner)
                {
                    c.stack.Push(inner);
                    continue;
                }
                c.wait = y;
                if (y is WaitForSeconds w) c.resumeAt = Time.timeD + w.seconds;
                return;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.frame == Time.frames) continue;
                if (!c.owner || !c.owner.go.activeInHierarchy)
                {
                    c.done = true;
                    continue;
                }
                bool ready = c.wait is WaitForSeconds ? Time.timeD >= c.resumeAt - 1e-6 : !(c.wait is Coroutine o) || o.done;
                if (ready) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(MonoBehaviour b, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines) if (ReferenceEquals(c.owner, b) && which(c)) c.done = true;
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.done || i.frame == Time.frames) continue;
                if (!i.owner)
                {
                    i.done = true;
                    continue;
                }
                if (Time.timeD < i.at - 1e-6) continue;
                if (i.rate > 0) i.at += i.rate;
                else i.done = true;
                MethodInfo m = Method(i.owner.GetType(), i.name);
                if (m != null) Call(i.owner, m, null);
                else Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
            }
            invokes.RemoveAll(i => i.done);
        }

        internal static void DestroyLater(Object o, float t)
        {
            if (o) doomed.Add(new KeyValuePair<Object, double>(o, Time.timeD + t));
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject g)
            {
                if (!Loading && g.activeInHierarchy) Deactivate(g);
                if (g.destroyed) return;
                g.transform.Detach();
                Kill(g);
            }
            else if (o is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (o is Component c)
            {
                if (!Loading && c.go.activeInHierarchy) c.Sleep();
                c.Destroying();
                c.go.comps.Remove(c);
                c.destroyed = true;
            }
            else
            {
                o.destroyed = true;
            }
        }

        static void Kill(GameObject g)
        {
            foreach (Transform ch in g.transform.children.ToArray()) Kill(ch.go);
            foreach (Component c in g.comps.ToArray())
            {
                c.Destroying();
                c.destroyed = true;
            }
            g.destroyed = true;
        }

        // Instantiate: the tree is copied, serialized fields copied, references into the tree pointed at the copies.
        internal static Object Clone(Object original, Transform parent, bool place, Vector3 pos, Quaternion rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.go;
            if (src == null)
            {
                // Assets are copied shallowly, so their list, array and class fields stay shared
                // with the original, whereas Unity's Instantiate gives a ScriptableObject its own
                // copies of its serialized data.
                Object copy = original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<Component> pairs = new List<Component>();
            GameObject root = CopyTree(src, map, pairs);
            for (int i = 0; i < pairs.Count; i += 2) CopyFields(pairs[i], pairs[i + 1], map);
            root.name = src.name + "(Clone)";
            Transform t = root.transform;
            t.parentT = parent;
            t.Siblings.Add(t);
            if (place)
            {
                t.position = pos;
                t.rotation = rot;
            }
            else if (parent == null)
            {
                t.position = src.transform.position;
                t.rotation = src.transform.rotation;
            }
            if (!Loading && root.activeInHierarchy) Activate(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CopyTree(GameObject s, Dictionary<object, object> map, List<Component> pairs)
        {
            GameObject g = new GameObject(s.name, false) { tag = s.tag };
            g.activeSelfFlag = s.activeSelfFlag;
            RectTransform st = (RectTransform)s.transform, t = (RectTransform)g.transform;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            t.sizeDelta = st.sizeDelta;
            map[s] = g;
            map[st] = t;
            foreach (Component c in s.comps)
            {
                if (c is Transform) continue;
                Component d = Attach(g, c.GetType());
                map[c] = d;
                pairs.Add(c);
                pairs.Add(d);
            }
            foreach (Transform ch in st.children)
            {
                Transform ct = CopyTree(ch.go, map, pairs).transform;
                ct.parentT = t;
                t.children.Add(ct);
            }
            return g;
        }

        // Engine components keep all their state; user scripts the fields Unity serializes.
        static void CopyFields(object s, object d, Dictionary<object, object> map)
        {
            for (Type t = s.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour)) continue;
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engine || Serialized(f)) f.SetValue(d, Remap(f.GetValue(s), map, engine));
                }
            }
        }

        static bool Serialized(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && SerializableType(f.FieldType);
        }

        static bool SerializableType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && SerializableType(t.GetElementType());
            if (t.IsGenericType)
            {
                Type a = t.GetGenericArguments()[0];
                return t.GetGenericTypeDefinition() == typeof(List<>) && !a.IsArray && !a.IsGenericType && SerializableType(a);
            }
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.Assembly == typeof(Object).Assembly) return t.IsValueType;
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t)
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static object Remap(object v, Dictionary<object, object> map, bool engine)
        {
            // A null field stays null in the copy, even for a [Serializable] user class, which
            // Unity's serializer would fill with a new instance.
            if (v == null) return null;
            if (map.TryGetValue(v, out object m)) return m;
            Type t = v.GetType();
            if (v is Object || v is string || t.IsValueType) return v;
            // Each UnityEvent becomes a new empty event, so every listener is lost, while Unity's
            // copy keeps the persistent (serialized) listeners and drops only those added at
            // runtime.
            if (v is UnityEventBase) return Activator.CreateInstance(t);
            if (v is Array a)
            {
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map, engine), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList l = (IList)Activator.CreateInstance(t);
                foreach (object x in (IList)v) l.Add(Remap(x, map, engine));
                return l;
            }
            if (engine || !SerializableType(t)) return v;
            object copy = Activator.CreateInstance(t, true);
            CopyFields(v, copy, map);
            return copy;
        }
    }
}

// Stand-in for the game engine: objects, game objects, components, transforms, behaviours and
// their lifecycle (Awake, OnEnable, Start, OnDisable, OnDestroy), Instantiate, Destroy and
// coroutines with their yield instructions. EngineHost (Host.cs) drives the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace UnityEngine
{
    /// <summary>
    /// Objects register in Engine.objects when built. An object becomes live or stops being live
    /// through construction, SetActive, SetParent or Instantiate, and each of these goes through
    /// Engine.SetLive. SetLive wakes behaviours (Awake once, then OnEnable, then queued for Start)
    /// or calls OnDisable and stops their coroutines. Destroy only queues the object with its due
    /// time in Engine.destroys, and coroutines wait in Engine.coroutines until RunCoroutines finds
    /// them ready, so neither advances without the host's frame loop.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// Only one required type is held and only the one-type constructor exists, unlike Unity's
        /// RequireComponent, which also takes two or three types (m_Type1, m_Type2).
        /// </summary>
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        // A destroyed object equals null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        public override bool Equals(object other) => base.Equals(other);

        public override int GetHashCode() => base.GetHashCode();

        // Destroys at the end of the frame in which the delay runs out.
        public static void Destroy(Object obj, float t = 0f)
        {
            if (!(obj is null))
            {
                Engine.destroys.Add((obj, Engine.time + t));
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.keep = true;
        }

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        // Clones the whole hierarchy; references inside it point at the clone, then the clone wakes.
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // Only a GameObject or a Component can be cloned here; any other Object fails the
            // Component cast with InvalidCastException, while Unity's Instantiate clones any
            // Object.
            GameObject src = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject root = Engine.CloneTree(src, map, null);
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
            {
                Engine.CopyFields(pair.Key, pair.Value, map);
            }
            root.name = src.name + "(Clone)";
            if (parent != null)
            {
                root.transform.SetParent(parent, false);
            }
            root.template = false;
            if (parent == null && root.IsOn)
            {
                Engine.SetLive(root, true);
            }
            return (T)map[original];
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, template, keep;

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform as its first component, where a new Unity
            // GameObject gets a plain Transform; the transform property relies on it sitting at
            // components[0].
            AddRaw(typeof(RectTransform));
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parentT == null || transform.parentT.go.activeInHierarchy);

        // Live: part of the running world, not a prefab template and not destroyed.
        internal bool IsOn => activeInHierarchy && !destroyed && !transform.root.go.template;

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool was = IsOn;
            active = value;
            if (was != IsOn)
            {
                Engine.SetLive(this, !was);
            }
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal Component GetComponent(Type t) => components.FirstOrDefault(c => t.IsInstanceOfType(c));

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type t)
        {
            if (typeof(Transform).IsAssignableFrom(t))
            {
                return transform;
            }
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.m_Type0) == null)
                {
                    AddComponent(r.m_Type0);
                }
            }
            Component c = AddRaw(t);
            Engine.InitFields(c);
            if (c is MonoBehaviour b && IsOn)
            {
                Engine.Wake(b);
            }
            return c;
        }

        internal Component AddRaw(Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            components.Add(c);
            return c;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;

        public Transform transform => go.transform;

        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        public T GetComponent<T>() => go.GetComponent<T>();

        public T GetComponentInChildren<T>()
        {
            if (!go.activeInHierarchy)
            {
                return default(T);
            }
            T found = go.GetComponent<T>();
            foreach (Transform child in transform)
            {
                if (found != null)
                {
                    break;
                }
                found = child.GetComponentInChildren<T>();
            }
            return found;
        }
    }

    // Positions add up along the parents; rotation and the parents' scale are not modelled.
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.position + localPosition; }
            set { localPosition = parentT == null ? value : value - parentT.position; }
        }

        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value, true); }
        }

        public Transform root => parentT == null ? this : parentT.root;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Matches a direct child's name only; Unity's Find also follows paths such as "a/b" down
        /// into grandchildren.
        /// </summary>
        public Transform Find(string n) => children.FirstOrDefault(c => c.name == n);

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void SetAsLastSibling()
        {
            if (parentT != null)
            {
                parentT.children.Remove(this);
                parentT.children.Add(this);
            }
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool was = go.IsOn;
            Vector3 world = position;
            Attach(p);
            if (worldPositionStays)
            {
                position = world;
            }
            if (was != go.IsOn)
            {
                Engine.SetLive(go, !was);
            }
        }

        internal void Attach(Transform p)
        {
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (this is MonoBehaviour b && b.awoken && go.IsOn)
                {
                    Engine.Call(b, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.Start(this, routine, null);

        public Coroutine StartCoroutine(string methodName)
        {
            // Only a parameterless method is found; a name with no such method leaves m null and
            // throws NullReferenceException on Invoke, where Unity logs that the coroutine
            // couldn't be started.
            MethodInfo m = Engine.Find(GetType(), methodName);
            return Engine.Start(this, (IEnumerator)m.Invoke(this, null), methodName);
        }

        public void StopCoroutine(IEnumerator routine) => Engine.Stop(c => c.owner == this && c.routine == routine);

        public void StopCoroutine(Coroutine routine) => Engine.Stop(c => c == routine);

        public void StopCoroutine(string methodName) => Engine.Stop(c => c.owner == this && c.method == methodName);
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double until;
        internal long frame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // Run as a nested routine: the coroutine waits while keepWaiting is true.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => !predicate();
    }

    // The engine's internals: object registry, lifecycle calls, cloning, coroutines and the clock.
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
        internal static readonly List<AudioClip> played = new List<AudioClip>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static double time, realtime;
        internal static float deltaTime;
        internal static long frame;

        internal static MethodInfo Find(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    m = t.GetMethod(name, all, null, Type.EmptyTypes, null);
                }
                methods[(type, name)] = m;
            }
            return m;
        }

        // Calls a lifecycle message if the behaviour has it; an exception is reported, not thrown.
        internal static void Call(MonoBehaviour b, string name)
        {
            MethodInfo m = Find(b.GetType(), name);
            try
            {
                m?.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        internal static void Report(Exception e) => Console.Error.WriteLine("Exception: " + e);

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
                pendingStart.Add(b);
            }
            if (b.enabled && b.go.IsOn && !b.destroyed)
            {
                Call(b, "OnEnable");
            }
        }

        // The object just became live (on) or stopped being live (off), and with it its active children.
        internal static void SetLive(GameObject go, bool on)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (on && go.IsOn)
                {
                    Wake(b);
                }
                else if (!on && b.awoken && !b.destroyed)
                {
                    if (b.enabled)
                    {
                        Call(b, "OnDisable");
                    }
                    Stop(c => c.owner == b);
                }
            }
            foreach (Transform child in go.transform)
            {
                if (child.go.active && (!on || go.IsOn))
                {
                    SetLive(child.go, on);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform)
                {
                    DestroyNow(child.go);
                }
                foreach (Component c in go.components.ToList())
                {
                    DestroyNow(c);
                }
                go.transform.Attach(null);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b && b.awoken)
                {
                    if (b.enabled && b.go.IsOn)
                    {
                        Call(b, "OnDisable");
                    }
                    Call(b, "OnDestroy");
                    Stop(r => r.owner == b);
                }
                c.destroyed = true;
                if (!(c is Transform))
                {
                    c.go.components.Remove(c);
                }
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static bool Serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)));

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(all).Where(Serialized))
                {
                    yield return f;
                }
            }
        }

        // As the scene loader does: empty serialized events, lists and curves get an instance.
        internal static void InitFields(Component c)
        {
            foreach (FieldInfo f in Fields(c.GetType()))
            {
                Type t = f.FieldType;
                bool make = typeof(UnityEventBase).IsAssignableFrom(t) && !t.IsAbstract || t == typeof(AnimationCurve)
                    || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
                if (make && f.GetValue(c) is null)
                {
                    f.SetValue(c, t == typeof(AnimationCurve) ? new AnimationCurve() : Activator.CreateInstance(t));
                }
            }
        }

        internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, GameObject parent)
        {
            var g = new GameObject(src.name) { active = src.active, template = parent == null };
            g.transform.Attach(parent?.transform);
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (Component c in src.components.Skip(1))
            {
                map[c] = g.AddRaw(c.GetType());
            }
            foreach (Transform child in src.transform)
            {
                CloneTree(child.go, map, g);
            }
            return g;
        }

        internal static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o:
                    return map.TryGetValue(o, out Object r) ? r : o;
                case UnityEventBase e:
                    return e.CloneFor(map);
                case Array a:
                    var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++)
                    {
                        copy.SetValue(CopyValue(a.GetValue(i), map), i);
                    }
                    return copy;
                case IList list when v.GetType().IsGenericType:
                    var l = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object item in list)
                    {
                        l.Add(CopyValue(item, map));
                    }
                    return l;
                default:
                    return v;
            }
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (!owner.go.IsOn)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, method = method };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(which).ToList())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        // Runs the coroutine up to its next wait (nested routines run in place).
        internal static void Step(Coroutine c)
        {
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
                    Report(e);
                    more = false;
                    c.stack.Clear();
                }
                if (c.done)
                {
                    return;
                }
                if (!more)
                {
                    c.stack.TryPop(out _);
                    if (c.stack.Count == 0)
                    {
                        c.done = true;
                        coroutines.Remove(c);
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.wait = y;
                c.frame = frame;
                c.until = y is WaitForSeconds s ? time + s.seconds - 1e-6
                    : y is WaitForSecondsRealtime r ? realtime + r.seconds - 1e-6 : 0;
                return;
            }
        }

        static bool Ready(Coroutine c)
        {
            if (c.frame >= frame || c.wait is WaitForEndOfFrame)
            {
                return false;
            }
            switch (c.wait)
            {
                case WaitForSeconds _:
                    return time >= c.until;
                case WaitForSecondsRealtime _:
                    return realtime >= c.until;
                case Coroutine other:
                    return other.done;
                case UnityWebRequestAsyncOperation op:
                    return op.isDone;
                default:
                    return true;
            }
        }

        internal static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                bool ready = endOfFrame ? c.wait is WaitForEndOfFrame : Ready(c);
                if (ready && !c.done && c.owner.go.IsOn)
                {
                    Step(c);
                }
            }
        }

        internal static IEnumerable<T> Live<T>() =>
            objects.Where(g => g.IsOn).SelectMany(g => g.components.OfType<T>()).ToList();
    }
}

// Stand-in for the Unity engine (UnityEngine): the runtime loop the host drives (Host), lifecycle messages, coroutines, Invoke, Time and Input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    // The host's part: one call runs one frame.
    public static class Host
    {
        public static void Frame(float seconds)
        {
            Engine.Frame(seconds);
        }

        public static void Run(float seconds, float step = 0.02f)
        {
            for (double t = 0; t < seconds - 1e-6; t += step)
            {
                Engine.Frame(step);
            }
        }
    }

    public static class Time
    {
        internal static double now;

        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }

        public static float time
        {
            get { return (float)now; }
        }
    }

    public static class Input
    {
        static bool[] next = new bool[3], held = new bool[3], down = new bool[3], up = new bool[3];

        // The host's call: the press state for the next frame.
        public static void SetMouseButton(int button, bool isHeld)
        {
            next[button] = isHeld;
        }

        public static bool GetMouseButton(int button)
        {
            return held[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return down[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return up[button];
        }

        internal static void BeginFrame()
        {
            for (int i = 0; i < held.Length; i++)
            {
                down[i] = next[i] && !held[i];
                up[i] = !next[i] && held[i];
                held[i] = next[i];
            }
        }

        internal static void EndFrame()
        {
            Array.Clear(down);
            Array.Clear(up);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal double wakeAt;
        internal Coroutine waitFor;
        internal int yieldFrame;
    }

    internal static class Engine
    {
        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float repeat;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        internal static int building;
        internal static bool inFrame;
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // Calls a message method by name, whatever its access; an exception is logged, as the engine does.
        internal static bool Send(Component c, string name, object arg = null)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null)
            {
                return false;
            }
            try
            {
                object result = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (result is IEnumerator routine && c is MonoBehaviour mb)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            return true;
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length <= 1)
                        {
                            found = m;
                            break;
                        }
                    }
                }
                methods[(type, name)] = found;
            }
            return found;
        }

        // Brings one behaviour's Awake/OnEnable/OnDisable up to date with its object's state.
        internal static void Sync(MonoBehaviour c)
        {
            if (c.destroyed)
            {
                return;
            }
            GameObject go = c.gameObject;
            if (!go.activeInHierarchy)
            {
                StopCoroutines(c);
                if (c.live)
                {
                    c.live = false;
                    Send(c, "OnDisable");
                }
                return;
            }
            if (!c.awoken)
            {
                if (building > 0)
                {
                    return;
                }
                c.awoken = true;
                Send(c, "Awake");
                if (c.destroyed || !go.activeInHierarchy)
                {
                    return;
                }
            }
            if (c.enabled && !c.live)
            {
                c.live = true;
                Send(c, "OnEnable");
            }
            else if (!c.enabled && c.live)
            {
                c.live = false;
                Send(c, "OnDisable");
            }
        }

        internal static void SyncObject(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour m && ReferenceEquals(m.go, go))
                {
                    Sync(m);
                }
            }
        }

        internal static void SyncTree(GameObject go)
        {
            SyncObject(go);
            foreach (Transform child in go.transform.children.ToArray())
            {
                SyncTree(child.gameObject);
            }
        }

        // After a scene build: every active object in creation order, a parent before its children.
        internal static void WakeAll()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    var chain = new List<GameObject>();
                    for (Transform t = go.transform; t != null; t = t.parent)
                    {
                        chain.Insert(0, t.gameObject);
                    }
                    chain.ForEach(SyncObject);
                }
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                CollectTree(go, all);
                go.transform.Attach(null);
                all.ForEach(g => g.destroyed = true);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        DestroyComponent(c);
                    }
                }
            }
            else if (obj is Component comp)
            {
                if (!(comp is Transform))
                {
                    DestroyComponent(comp);
                    comp.go.components.Remove(comp);
                }
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void CollectTree(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform.children)
            {
                CollectTree(child.gameObject, all);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour m)
            {
                StopCoroutines(m);
                if (m.live)
                {
                    m.live = false;
                    Send(m, "OnDisable");
                }
                if (m.awoken)
                {
                    Send(m, "OnDestroy");
                }
            }
            c.destroyed = true;
        }

        // Copies a GameObject with its children and components; references into the copied hierarchy are remapped.
        internal static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject root;
            building++;
            try
            {
                root = CloneTree(original, parent, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component c && !(c is Transform))
                    {
                        CopyFields(c, pair.Value, map);
                    }
                }
            }
            finally
            {
                building--;
            }
            root.name = original.name + "(Clone)";
            SyncTree(root);
            return root;
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            Transform from = original.transform;
            var copy = new GameObject(original.name, from is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.layer = original.layer;
            copy.tag = original.tag;
            if (!original.activeSelf)
            {
                copy.SetActive(false);
            }
            Transform to = copy.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            to.Attach(parent);
            map[original] = copy;
            map[from] = to;
            foreach (Component c in original.components)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.Attach(nc);
                    map[c] = nc;
                }
            }
            foreach (Transform child in from.children)
            {
                CloneTree(child.gameObject, to, map);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour))
                {
                    continue;
                }
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            }
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                if (!array.GetType().GetElementType().IsValueType)
                {
                    for (int i = 0; i < copy.Length; i++)
                    {
                        copy.SetValue(Remap(copy.GetValue(i), map), i);
                    }
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            routines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in routines)
            {
                if (ReferenceEquals(co.owner, owner))
                {
                    co.done = true;
                }
            }
        }

        // Runs a coroutine up to its next yield and notes what it waits for.
        static void Step(Coroutine co)
        {
            co.waitFor = null;
            co.wakeAt = 0;
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    return;
                }
                if (co.done)
                {
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    co.done = co.stack.Count == 0;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.yieldFrame = Time.frameCount;
                if (current is WaitForSeconds wait)
                {
                    co.wakeAt = Time.now + wait.seconds;
                }
                co.waitFor = current as Coroutine;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            if (co.yieldFrame >= Time.frameCount)
            {
                return false;
            }
            return co.waitFor != null ? co.waitFor.done : Time.now >= co.wakeAt - 1e-5;
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in objects)
            {
                if (!go.destroyed)
                {
                    foreach (Component c in go.components)
                    {
                        if (c is MonoBehaviour m)
                        {
                            list.Add(m);
                        }
                    }
                }
            }
            return list;
        }

        static void Phase(string message)
        {
            foreach (MonoBehaviour m in Behaviours())
            {
                if (m.live && m.started)
                {
                    Send(m, message);
                }
            }
        }

        internal static void SendToAll(string message, object arg)
        {
            foreach (MonoBehaviour m in Behaviours())
            {
                if (m.awoken && !m.destroyed && m.gameObject.activeInHierarchy)
                {
                    Send(m, message, arg);
                }
            }
        }

        internal static void Frame(float seconds)
        {
            if (inFrame)
            {
                throw new InvalidOperationException("Host.Frame was called inside a frame.");
            }
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.now += Time.deltaTime;
            Time.frameCount++;
            Input.BeginFrame();
            inFrame = true;
            try
            {
                foreach (MonoBehaviour m in Behaviours())
                {
                    if (m.live && !m.started)
                    {
                        m.started = true;
                        Send(m, "Start");
                    }
                }
                Phase("FixedUpdate");
                StepBodies(Time.deltaTime);
                Phase("Update");
                RunInvokes();
                RunCoroutines();
                Phase("LateUpdate");
            }
            finally
            {
                inFrame = false;
            }
            SceneManager.RunPending();
            Input.EndFrame();
            objects.RemoveAll(g => g.destroyed);
        }

        static void StepBodies(float dt)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    go.GetComponent<Rigidbody2D>()?.Step(dt);
                }
            }
        }

        static void RunInvokes()
        {
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.owner.destroyed)
                {
                    invokes.Remove(inv);
                }
                else if (Time.now >= inv.due - 1e-5)
                {
                    if (inv.repeat > 0)
                    {
                        inv.due += inv.repeat;
                    }
                    else
                    {
                        invokes.Remove(inv);
                    }
                    if (!Send(inv.owner, inv.method))
                    {
                        Debug.Log("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
                    }
                }
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in routines.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                }
                else if (Ready(co))
                {
                    Step(co);
                }
            }
            routines.RemoveAll(co => co.done);
        }
    }
}

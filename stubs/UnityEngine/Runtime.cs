// Stand-in for the Unity engine (UnityEngine): the frame loop the host drives (Host), lifecycle messages, coroutines, Invoke, Instantiate, Time and Input.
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
		public static void Frame(float seconds) => Engine.Frame(seconds);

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

		public static float time => (float)now;
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
	}

	public static class Input
	{
		static bool[] next = new bool[3], held = new bool[3], down = new bool[3], up = new bool[3];

		// The host's call: the press state for the next frame.
		public static void SetMouseButton(int button, bool isHeld) => next[button] = isHeld;
		public static bool GetMouseButton(int button) => held[button];
		public static bool GetMouseButtonDown(int button) => down[button];
		public static bool GetMouseButtonUp(int button) => up[button];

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

	// One instance may be yielded by many coroutines: the deadline is kept by each coroutine.
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	// The coroutine resumes at the end of the frame, once it is drawn.
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal double wakeAt;
		internal Coroutine waitFor;
		internal int yieldFrame;
		internal bool endOfFrame;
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
		static Dictionary<(Type, string), (MethodInfo, bool)> methods = new Dictionary<(Type, string), (MethodInfo, bool)>();

		// Calls a message method by name, whatever its access; an exception is logged, as the engine does.
		internal static bool Send(Component c, string name, object arg = null)
		{
			if (!methods.TryGetValue((c.GetType(), name), out (MethodInfo method, bool takesArg) m))
			{
				for (Type t = c.GetType(); t != null && m.method == null; t = t.BaseType)
				{
					m.method = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
						x => x.Name == name && x.GetParameters().Length <= 1);
				}
				m.takesArg = m.method?.GetParameters().Length == 1;
				methods[(c.GetType(), name)] = m;
			}
			if (m.method == null || c.destroyed)
			{
				return m.method != null;
			}
			try
			{
				if (m.method.Invoke(c, m.takesArg ? new[] { arg } : null) is IEnumerator routine)
				{
					((MonoBehaviour)c).StartCoroutine(routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		// Brings one behaviour's Awake/OnEnable/OnDisable up to date with its object's state.
		internal static void Sync(MonoBehaviour c)
		{
			GameObject go = c.gameObject;
			if (c.destroyed)
			{
				return;
			}
			if (!go.activeInHierarchy)
			{
				StopCoroutines(c);
				SetLive(c, false);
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
			SetLive(c, c.enabled);
		}

		static void SetLive(MonoBehaviour c, bool live)
		{
			if (c.live != live)
			{
				c.live = live;
				Send(c, live ? "OnEnable" : "OnDisable");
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
				var chain = new List<GameObject>();
				for (Transform t = go.transform; t != null; t = t.parent)
				{
					chain.Insert(0, t.gameObject);
				}
				chain.ForEach(g => { if (g.activeInHierarchy) SyncObject(g); });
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
				all.ForEach(g => new List<Component>(g.components).ForEach(DestroyComponent));
			}
			else if (obj is Component c)
			{
				// Destroying a Transform is silently ignored here, while Unity logs an error that
				// a Transform component can't be destroyed.
				if (!(c is Transform))
				{
					DestroyComponent(c);
					c.go.components.Remove(c);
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
			go.transform.children.ForEach(child => CollectTree(child.gameObject, all));
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour m)
			{
				StopCoroutines(m);
				SetLive(m, false);
				if (m.awoken)
				{
					Send(m, "OnDestroy");
				}
			}
			c.destroyed = true;
		}

		internal static Dictionary<Object, Object> NewMap() => new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);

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
			copy.SetActive(original.activeSelf);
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
			from.children.ForEach(child => CloneTree(child.gameObject, to, map));
			return copy;
		}

		// Every instance field of the component's classes and the engine's component classes, except the runtime's own.
		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			// Private fields are copied whether or not they are serialized, List<> and array
			// fields get new containers, and other non-engine reference fields stay shared with
			// the original; Unity's Instantiate copies only serialized fields and leaves the rest
			// at their initial values.
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				if (t != typeof(MonoBehaviour))
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						f.SetValue(to, Remap(f.GetValue(from), map));
					}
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
				for (int i = 0; i < copy.Length && !array.GetType().GetElementType().IsValueType; i++)
				{
					copy.SetValue(Remap(copy.GetValue(i), map), i);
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
			routines.ForEach(co => co.done |= ReferenceEquals(co.owner, owner));
		}

		// Runs a coroutine up to its next yield and notes what it waits for; a finished one resumes those waiting for it.
		static void Step(Coroutine co)
		{
			co.waitFor = null;
			co.wakeAt = 0;
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool more = false;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					co.done = true;
				}
				if (co.done)
				{
					break;
				}
				if (!more)
				{
					co.stack.Pop();
					co.done = co.stack.Count == 0;
					continue;
				}
				if (top.Current is IEnumerator nested)
				{
					co.stack.Push(nested);
					continue;
				}
				co.yieldFrame = Time.frameCount;
				co.waitFor = top.Current as Coroutine;
				co.endOfFrame = top.Current is WaitForEndOfFrame;
				if (top.Current is WaitForSeconds wait)
				{
					co.wakeAt = Time.now + wait.seconds;
				}
				return;
			}
			foreach (Coroutine waiting in routines.ToArray())
			{
				if (waiting.waitFor == co && !waiting.done && waiting.yieldFrame < Time.frameCount)
				{
					Step(waiting);
				}
			}
		}

		static bool Ready(Coroutine co)
		{
			return !co.endOfFrame && co.yieldFrame < Time.frameCount && (co.waitFor != null ? co.waitFor.done : Time.now >= co.wakeAt - 1e-5);
		}

		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in objects)
			{
				foreach (Component c in go.destroyed ? new List<Component>() : go.components)
				{
					if (c is MonoBehaviour m)
					{
						list.Add(m);
					}
				}
			}
			return list;
		}

		static void Phase(string message)
		{
			Behaviours().ForEach(m => { if (m.live && m.started) Send(m, message); });
		}

		internal static void SendToAll(string message, object arg)
		{
			Behaviours().ForEach(m => { if (m.awoken && m.gameObject.activeInHierarchy) Send(m, message, arg); });
		}

		internal static void Frame(float seconds)
		{
			if (inFrame)
			{
				throw new InvalidOperationException("Host.Frame was called inside a frame.");
			}
			Time.unscaledDeltaTime = seconds;
			// Any step length is passed through, scaled only by timeScale; Unity caps deltaTime at
			// Time.maximumDeltaTime.
			Time.deltaTime = seconds * Time.timeScale;
			Time.now += Time.deltaTime;
			Time.frameCount++;
			Input.BeginFrame();
			inFrame = true;
			try
			{
				Behaviours().ForEach(m =>
				{
					if (m.live && !m.started)
					{
						m.started = true;
						Send(m, "Start");
					}
				});
				// FixedUpdate, and the Rigidbody2D step after it, run exactly once per frame with
				// the frame's scaled delta, unlike Unity, which runs them on a fixed timestep zero
				// or more times per frame.
				Phase("FixedUpdate");
				new List<GameObject>(objects).ForEach(go => { if (go.activeInHierarchy) go.GetComponent<Rigidbody2D>()?.Step(Time.deltaTime); });
				Phase("Update");
				RunInvokes();
				foreach (Coroutine co in routines.ToArray())
				{
					co.done |= co.owner.destroyed || !co.owner.gameObject.activeInHierarchy;
					if (!co.done && Ready(co))
					{
						Step(co);
					}
				}
				routines.RemoveAll(co => co.done);
				Phase("LateUpdate");
				foreach (Coroutine co in routines.ToArray())
				{
					if (co.endOfFrame && !co.done)
					{
						Step(co);
					}
				}
				routines.RemoveAll(co => co.done);
			}
			finally
			{
				inFrame = false;
			}
			SceneManager.RunPending();
			Input.EndFrame();
			objects.RemoveAll(g => g.destroyed);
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
					inv.due += inv.repeat;
					if (inv.repeat <= 0)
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
	}
}

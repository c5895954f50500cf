// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour, Transform and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get => objectName; set => objectName = value; }

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

		// A destroyed object equals null, as in the engine.
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();
		/// <summary>
		/// Returns only the name, while Unity's Object.ToString adds the type in parentheses after
		/// the name, for example "Cube (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() => name;

		public static void Destroy(Object obj)
		{
			if (!ReferenceEquals(obj, null))
			{
				Engine.Destroy(obj);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
			{
				// Always marks the root of the hierarchy, so passing a child keeps its whole tree.
				// Unity accepts only root objects, or components on them, and logs a warning for
				// any other object.
				go.transform.root.gameObject.keep = true;
			}
		}

		public static GameObject Instantiate(GameObject original, Transform parent) => Engine.Clone(original, parent, Engine.NewMap());

		public static T Instantiate<T>(T original) where T : Object
		{
			var map = Engine.NewMap();
			if (original is GameObject go)
			{
				return (T)(Object)Engine.Clone(go, null, map);
			}
			if (original is Component c)
			{
				Engine.Clone(c.gameObject, null, map);
				return (T)map[c];
			}
			return (T)original.MemberwiseClone();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in Engine.objects)
			{
				T found = go.activeInHierarchy ? go.GetComponent<T>() : null;
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool keep;
		bool active = true;
		public int layer;
		/// <summary>
		/// Any string is accepted here, while Unity throws when the tag is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag = "Untagged";

		public Transform transform { get; private set; }
		public bool activeSelf => active;
		public bool activeInHierarchy => !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name = "New Game Object", params Type[] components)
		{
			this.name = name;
			transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
			Attach(transform);
			Engine.objects.Add(this);
			foreach (Type t in components)
			{
				if (!typeof(Transform).IsAssignableFrom(t))
				{
					Attach((Component)Activator.CreateInstance(t, true));
				}
			}
			Engine.SyncObject(this);
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public void SetActive(bool value)
		{
			if (!destroyed && active != value)
			{
				active = value;
				Engine.SyncTree(this);
			}
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			var c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			Engine.SyncObject(this);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (!c.destroyed && c is T t)
				{
					return t;
				}
			}
			return default(T);
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
		{
			if (includeInactive || go.activeInHierarchy)
			{
				foreach (Component c in go.components)
				{
					if (!c.destroyed && c is T t)
					{
						found.Add(t);
					}
				}
				go.transform.children.ForEach(child => Collect(child.gameObject, includeInactive, found));
			}
		}

		// Calls the method (any access) on every component that has it; the host sends triggers this way.
		public void SendMessage(string methodName, object value = null)
		{
			if (activeInHierarchy)
			{
				foreach (Component c in components.ToArray())
				{
					Engine.Send(c, methodName, value);
				}
			}
		}

		/// <summary>
		/// Compares the whole name, so a "/" in it is matched as an ordinary character. Unity's
		/// GameObject.Find treats "/" as a hierarchy path separator.
		/// </summary>
		public static GameObject Find(string name) => Engine.objects.Find(go => go.activeInHierarchy && go.name == name);
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public override string name { get => go.name; set => go.name = value; }

		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
	}

	public class Behaviour : Component
	{
		bool enabledSelf = true;

		public bool isActiveAndEnabled => enabledSelf && go != null && go.activeInHierarchy;

		public bool enabled
		{
			get => enabledSelf;
			set
			{
				if (enabledSelf != value)
				{
					enabledSelf = value;
					if (this is MonoBehaviour m && go != null)
					{
						Engine.Sync(m);
					}
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, live, started;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public void StopAllCoroutines() => Engine.StopCoroutines(this);

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
			{
				routine.done = true;
			}
		}

		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);
		public void CancelInvoke() => Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this));

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.now + time, repeat = repeatRate });
		}
	}

	public enum Space { World, Self }

	public class Transform : Component
	{
		Transform parentField;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => parentField; set => SetParent(value, true); }
		public Transform root => parentField == null ? this : parentField.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public void SetAsFirstSibling() => SetSiblingIndex(0);

		public void SetSiblingIndex(int index)
		{
			// For a transform with no parent this does nothing, while Unity reorders root objects
			// within the scene.
			if (parentField != null)
			{
				List<Transform> list = parentField.children;
				list.Remove(this);
				list.Insert(Math.Clamp(index, 0, list.Count), this);
			}
		}

		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			Attach(newParent);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				localScale = newParent == null ? scale : Divide(scale, newParent.lossyScale);
			}
			Engine.SyncTree(gameObject);
		}

		// Re-parents without moving the local values or waking anything.
		internal void Attach(Transform newParent)
		{
			parentField?.children.Remove(this);
			parentField = newParent;
			newParent?.children.Add(this);
		}

		static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

		public Vector3 position
		{
			get => parentField == null ? localPosition : parentField.position + parentField.rotation * Vector3.Scale(parentField.lossyScale, localPosition);
			set => localPosition = parentField == null ? value : Divide(Quaternion.Inverse(parentField.rotation) * (value - parentField.position), parentField.lossyScale);
		}

		public Quaternion rotation
		{
			get => parentField == null ? localRotation : parentField.rotation * localRotation;
			set => localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => parentField == null ? localScale : Vector3.Scale(parentField.lossyScale, localScale);
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.Self ? rotation * translation : translation;
		}

		// Finds a direct child by name; "a/b" goes down a path.
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t?.children.Find(c => c.name == part);
			}
			return t;
		}
	}

	public class RectTransform : Transform
	{
		/// <summary>
		/// Reads and writes localPosition's x and y directly, with no anchors or pivot. In Unity,
		/// anchoredPosition is the pivot's offset from the anchor reference point.
		/// </summary>
		public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
	}

	public sealed class SerializeField : Attribute
	{
	}

	public sealed class ExecuteInEditMode : Attribute
	{
	}
}

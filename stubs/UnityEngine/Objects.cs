// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform,
// MonoBehaviour): a plain hierarchy with Unity's null rules, Find, GetComponent, SendMessage and
// Instantiate. Not the engine itself: nothing is rendered.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string _name = "";
		public virtual string name { get => _name; set => _name = value; }

		public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
		public static bool operator ==(Object a, Object b) => !a ? !b : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object ob ? this == ob : o is null && !this;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().Name + ")";

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			Transform t = copy is GameObject g ? g.transform : ((Component)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		// Copies the whole hierarchy with its components; references inside it point at the copies.
		public static Object Instantiate(Object original)
		{
			// A Material, Mesh or other asset comes back as the same object here, while Unity's
			// Instantiate makes a new copy.
			if (!(original is GameObject || original is Component)) return original;
			GameObject root = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = root.CloneTree(null, map);
			copy.name = root.name + "(Clone)";
			foreach (var pair in map.Where(p => p.Key is Component).ToList())
				CopyFields(pair.Key, pair.Value, map);
			if (copy.live && !Host.loading) copy.Wake();
			return map[original];
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					object v = f.GetValue(from);
					if (v is Array a)
					{
						var c = (Array)a.Clone();
						for (int i = 0; i < c.Length; i++)
							if (c.GetValue(i) is Object o && map.TryGetValue(o, out var m)) c.SetValue(m, i);
						v = c;
					}
					else if (v is Object o && map.TryGetValue(o, out var m)) v = m;
					f.SetValue(to, v);
				}
		}

		public static void Destroy(Object obj) { if (obj) Host.doomed.Add(obj); }

		public static void DestroyImmediate(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject g) g.End();
			else { var c = (Component)obj; c.gameObject.components.Remove(c); c.destroyed = true; }
		}

		public static void DontDestroyOnLoad(Object obj) => (obj as GameObject ?? ((Component)obj).gameObject).transform.root.gameObject.kept = true;
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool live = !Host.makingAsset, kept;
		public Transform transform;
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name = "", params Type[] types)
		{
			this.name = name;
			transform = (Transform)Activator.CreateInstance(types.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform));
			transform.gameObject = this;
			components.Add(transform);
			if (live) Host.all.Add(this);
			foreach (Type t in types.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(t);
		}

		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Light light => GetComponent<Light>();
		public AudioSource audio => GetComponent<AudioSource>();

		/// <summary>
		/// Matches the exact name only, while Unity's Find also accepts a path with '/'.
		/// </summary>
		public static GameObject Find(string name) => Host.all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
				if (f.GetValue(c) == null && f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (f.GetValue(c) == null && f.FieldType == typeof(string)) f.SetValue(c, "");
			components.Add(c);
			// Awake waits while Host.loading is set, whereas Unity runs it inside AddComponent on
			// an active object.
			if (live && !Host.loading && activeInHierarchy) c.Wake();
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public T[] GetComponentsInChildren<T>() where T : Component =>
			components.OfType<T>().Concat(transform.children.Where(c => c.gameObject.activeSelf).SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			activeSelf = value;
			// Only Awake is sent, never OnEnable or OnDisable, which Unity sends on each change.
			if (!was && activeInHierarchy && live && !Host.loading) Wake();
		}

		public void SendMessage(string methodName)
		{
			// A method that no component has is silently skipped, while Unity's default logs an
			// error.
			foreach (var mb in components.OfType<MonoBehaviour>().ToList()) mb.Call(methodName);
		}

		// Awake for every component of this active subtree that has not had it yet.
		internal void Wake()
		{
			if (!activeInHierarchy) return;
			foreach (var c in components.ToList()) c.Wake();
			foreach (var child in transform.children.ToList()) child.gameObject.Wake();
		}

		internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(name, transform.GetType()) { tag = tag, layer = layer, activeSelf = activeSelf };
			map[this] = g;
			map[transform] = g.transform;
			g.transform.localPosition = transform.localPosition;
			g.transform.localRotation = transform.localRotation;
			g.transform.localScale = transform.localScale;
			g.transform.SetParent(parent);
			foreach (var c in components.Skip(1))
			{
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.gameObject = g;
				g.components.Add(cc);
				map[c] = cc;
			}
			foreach (var child in transform.children) child.gameObject.CloneTree(g.transform, map);
			return g;
		}

		internal void End()
		{
			foreach (var child in transform.children.ToList()) child.gameObject.End();
			transform.SetParent(null);
			destroyed = true;
			foreach (var c in components) c.destroyed = true;
			Host.all.Remove(this);
		}
	}

	public class Component : Object
	{
		internal bool awake;
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Renderer renderer => GetComponent<Renderer>();
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>() where T : Component => gameObject.GetComponentsInChildren<T>();

		internal void Wake()
		{
			if (awake) return;
			awake = true;
			(this as MonoBehaviour)?.Call("Awake");
		}
	}

	public enum Space { World, Self }

	public class Transform : Component
	{
		[SerializeField] Vector3 localPositionField;
		[SerializeField] Quaternion localRotationField = Quaternion.identity;
		[SerializeField] Vector3 localScaleField = Vector3.one;
		Transform parentField;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get => localPositionField; set => localPositionField = value; }
		public Quaternion localRotation { get => localRotationField; set => localRotationField = value; }
		public Vector3 localScale { get => localScaleField; set => localScaleField = value; }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		Vector3 lossyScale => parentField == null ? localScale : Vector3.Scale(parentField.lossyScale, localScale);
		public Transform root => parentField == null ? this : parentField.root;

		public Transform parent
		{
			get => parentField;
			set { Vector3 p = position; Quaternion r = rotation; SetParent(value); position = p; rotation = r; }
		}

		internal void SetParent(Transform p)
		{
			parentField?.children.Remove(this);
			parentField = p;
			p?.children.Add(this);
		}

		public Vector3 position
		{
			get => parentField == null ? localPosition : parentField.position + parentField.rotation * Vector3.Scale(parentField.lossyScale, localPosition);
			set
			{
				if (parentField == null) { localPosition = value; return; }
				Vector3 l = Quaternion.Inverse(parentField.rotation) * (value - parentField.position), s = parentField.lossyScale;
				localPosition = new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
			}
		}

		public Quaternion rotation
		{
			get => parentField == null ? localRotation : parentField.rotation * localRotation;
			set => localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 forward => rotation * Vector3.forward;

		public void Translate(Vector3 translation, Space relativeTo) => position += relativeTo == Space.World ? translation : rotation * translation;

		// The old API: turns about an axis through its own position, by radians.
		public void RotateAround(Vector3 axis, float angle) => RotateAround(position, axis, angle * Mathf.Rad2Deg);

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp = default)
		{
			if ((worldPosition - position).sqrMagnitude > 0)
				rotation = Quaternion.LookRotation(worldPosition - position, worldUp.sqrMagnitude == 0 ? Vector3.up : worldUp);
		}

		public Transform FindChild(string name) => children.FirstOrDefault(c => c.name == name);
	}

	public class RectTransform : Transform
	{
		public enum Axis { Horizontal, Vertical }
		public Vector2 sizeDelta;
		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size;
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field here: changing it sends no OnEnable or OnDisable, unlike Unity.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		// Calls the most derived method of that name, as the engine does, private ones included.
		internal void Call(string method, params object[] args)
		{
			var key = (GetType(), method);
			if (!methods.TryGetValue(key, out var m))
			{
				for (Type t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
				methods[key] = m;
			}
			m?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
}

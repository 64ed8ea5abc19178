// Stand-in for the Unity 3 engine's object model: Object, GameObject, Component, MonoBehaviour and
// the Transform tree. Transforms keep positions as offsets from the parent and rotations as Euler
// angles, without scale.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }

		public static void Destroy(Object o)
		{
			// Only a GameObject is removed, and it is removed at once; Unity also destroys
			// components and assets, and it delays destruction until the end of the current frame.
			if (o is GameObject) Engine.Remove((GameObject)o);
		}

		public static Object Instantiate(Object original)
		{
			return Engine.Clone((GameObject)original);
		}

		public static Object[] FindSceneObjectsOfType(Type type)
		{
			return Engine.Scene().SelectMany(g => type == typeof(GameObject) ? new Object[] { g } : g.GetComponents(type)).ToArray();
		}

		public static void DontDestroyOnLoad(Object o)
		{
			var g = o as GameObject ?? ((Component)o).gameObject;
			g.transform.root.gameObject._kept = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _active = true, _asset, _kept, _destroyed;
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			_components.Add(transform);
			Engine.Objects.Add(this);
		}

		public Transform transform { get; private set; }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public bool active
		{
			get { return _active; }
			set
			{
				if (_active == value) return;
				_active = value;
				Engine.Activated(this);
			}
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (var child in transform._children.ToList()) child.gameObject.SetActiveRecursively(state);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T();
			Attach(c);
			return c;
		}

		internal void Attach(Component c)
		{
			c.gameObject = this;
			_components.Add(c);
			if (Engine.Live(this) && c is MonoBehaviour) Engine.Enable((MonoBehaviour)c);
		}

		public T GetComponent<T>() where T : class { return _components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() where T : class { return _components.OfType<T>().ToArray(); }
		public Component[] GetComponents(Type type) { return _components.Where(type.IsInstanceOfType).ToArray(); }

		public void SendMessage(string methodName, object value)
		{
			foreach (var c in _components.OfType<MonoBehaviour>().ToList()) Engine.Call(c, methodName, value);
		}

		public static GameObject Find(string name)
		{
			return Engine.Scene().FirstOrDefault(g => g._active && g.name == name);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Collider collider { get { return gameObject.collider; } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : class { return gameObject.GetComponents<T>(); }
	}

	public class MonoBehaviour : Component
	{
		internal bool _awoken, _started;
	}

	public sealed class Transform : Component
	{
		private Transform _parent;
		private Vector3 _eulerAngles;
		internal readonly List<Transform> _children = new List<Transform>();
		public Vector3 localPosition;

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}

		public Vector3 eulerAngles
		{
			get { return _eulerAngles; }
			set { _eulerAngles = new Vector3(Mathf.Repeat(value.x, 360), Mathf.Repeat(value.y, 360), Mathf.Repeat(value.z, 360)); }
		}

		public Quaternion rotation { get { return new Quaternion { eulerAngles = eulerAngles }; } }

		public Transform root { get { return _parent == null ? this : _parent.root; } }

		/// <summary>
		/// Keeps the world position, as Unity does.
		/// </summary>
		public Transform parent
		{
			get { return _parent; }
			set
			{
				var world = position;
				if (_parent != null) _parent._children.Remove(this);
				_parent = value;
				if (_parent != null) _parent._children.Add(this);
				position = world;
			}
		}

		public Transform FindChild(string name)
		{
			return _children.FirstOrDefault(c => c.name == name);
		}

		public void Rotate(Vector3 eulers)
		{
			eulerAngles += eulers;
		}

		/// <summary>
		/// Unity 3's form: turns about an axis through the object's own position, by an angle in radians.
		/// </summary>
		public void RotateAround(Vector3 axis, float angle)
		{
			eulerAngles += axis.normalized * (angle * Mathf.Rad2Deg);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			var d = worldPosition - position;
			// worldUp is ignored and the roll is always 0, whereas Unity turns the object's up
			// vector toward worldUp.
			eulerAngles = new Vector3(-Mathf.Asin(d.y / d.magnitude) * Mathf.Rad2Deg, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0);
		}
	}
}

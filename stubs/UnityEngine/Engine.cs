// Stand-in for the Unity 3 host: it loads scenes through the player's builder, calls the scripts'
// lifecycle methods by name and runs the frames. Physics is not simulated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> _methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		private static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> _coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
		private static bool _building;
		private static float _fixedTime;
		internal static string PendingLoad;

		/// <summary>
		/// Builds the objects of the named scene; the player sets it.
		/// </summary>
		public static Action<string> BuildScene;

		/// <summary>
		/// Starts the host afresh: no objects, clock at zero, and the first scene loaded.
		/// </summary>
		public static void Boot(string scene)
		{
			Objects.Clear();
			_coroutines.Clear();
			PendingLoad = null;
			_fixedTime = 0;
			Time.time = Time.realtimeSinceStartup = Time.deltaTime = 0;
			Time.timeScale = 1;
			Input.Reset();
			AudioListener.volume = 1;
			Physics.gravity = new Vector3(0, -9.81f, 0);
			Load(scene);
		}

		/// <summary>
		/// A prefab: an asset that is never in the scene, only copied into it.
		/// </summary>
		public static GameObject Asset(GameObject root)
		{
			root._asset = true;
			return root;
		}

		internal static IEnumerable<GameObject> Scene()
		{
			return Objects.Where(g => !g.transform.root.gameObject._asset).ToList();
		}

		/// <summary>
		/// In a loaded scene: not being built, not destroyed and not part of a prefab.
		/// </summary>
		private static bool Loaded(GameObject g)
		{
			return !_building && !g._destroyed && !g.transform.root.gameObject._asset;
		}

		internal static bool Live(GameObject g)
		{
			return g._active && Loaded(g);
		}

		internal static void Remove(GameObject g)
		{
			foreach (var child in g.transform._children.ToList()) Remove(child.gameObject);
			g.transform.parent = null;
			g._destroyed = true;
			Objects.Remove(g);
		}

		private static void Load(string scene)
		{
			foreach (var g in Scene().Where(g => g.transform.parent == null && !g._kept)) Remove(g);
			Application.loadedLevelName = scene;
			var first = Objects.Count;
			_building = true;
			BuildScene(scene);
			_building = false;
			foreach (var g in Objects.Skip(first).ToList()) Activated(g);
		}

		internal static GameObject Clone(GameObject original)
		{
			var building = _building;
			_building = true;
			var copy = Copy(original, null);
			_building = building;
			copy.name = original.name + "(Clone)";
			foreach (var t in Tree(copy.transform)) Activated(t.gameObject);
			return copy;
		}

		private static GameObject Copy(GameObject original, Transform parent)
		{
			var g = new GameObject(original.name) { tag = original.tag, _active = original._active };
			g.transform.parent = parent;
			g.transform.localPosition = original.transform.localPosition;
			g.transform.eulerAngles = original.transform.eulerAngles;
			foreach (var c in original._components.Where(c => !(c is Transform)))
			{
				var k = (Component)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, null);
				if (k is MonoBehaviour) ((MonoBehaviour)k)._awoken = ((MonoBehaviour)k)._started = false;
				g.Attach(k);
			}
			foreach (var child in original.transform._children) Copy(child.gameObject, g.transform);
			return g;
		}

		private static IEnumerable<Transform> Tree(Transform t)
		{
			return new[] { t }.Concat(t._children.SelectMany(Tree));
		}

		/// <summary>
		/// Runs Awake the first time an object is live, then OnEnable; OnDisable when it goes inactive.
		/// </summary>
		internal static void Activated(GameObject g)
		{
			if (!Loaded(g)) return;
			foreach (var b in g._components.OfType<MonoBehaviour>().ToList())
			{
				if (g._active) Enable(b);
				else if (b._awoken) Call(b, "OnDisable");
			}
		}

		internal static void Enable(MonoBehaviour b)
		{
			if (!b._awoken)
			{
				b._awoken = true;
				Call(b, "Awake");
			}
			Call(b, "OnEnable");
		}

		/// <summary>
		/// Calls a method by name, private ones included. A script's exception is printed, as Unity
		/// logs it, and the frame goes on.
		/// </summary>
		public static object Call(Component target, string method, params object[] args)
		{
			Dictionary<string, MethodInfo> byName;
			if (!_methods.TryGetValue(target.GetType(), out byName)) _methods[target.GetType()] = byName = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (!byName.TryGetValue(method, out m))
			{
				for (var t = target.GetType(); t != null && m == null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == method);
				byName[method] = m;
			}
			if (m == null) return null;
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Debug.Log(e.InnerException);
				return null;
			}
		}

		private static bool Running(MonoBehaviour b)
		{
			return b.gameObject._active && !b.gameObject._destroyed;
		}

		private static List<MonoBehaviour> Behaviours()
		{
			return Scene().Where(g => g._active).SelectMany(g => g._components.OfType<MonoBehaviour>()).ToList();
		}

		private static void Phase(string method)
		{
			foreach (var b in Behaviours()) if (b._started && Running(b)) Call(b, method);
		}

		/// <summary>
		/// One frame: real time moves one fixed step, scaled time by that step times timeScale.
		/// </summary>
		public static void Frame()
		{
			Time.realtimeSinceStartup += Time.fixedDeltaTime;
			Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
			Time.time += Time.deltaTime;

			foreach (var b in Behaviours().Where(b => !b._started))
			{
				b._started = true;
				var routine = Call(b, "Start") as IEnumerator;
				if (routine != null && Step(routine)) _coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(b, routine));
			}

			var frameDelta = Time.deltaTime;
			for (_fixedTime += frameDelta; _fixedTime >= Time.fixedDeltaTime * 0.999f; _fixedTime -= Time.fixedDeltaTime)
			{
				Time.deltaTime = Time.fixedDeltaTime;
				Phase("FixedUpdate");
			}
			Time.deltaTime = frameDelta;

			Phase("Update");
			foreach (var c in _coroutines.ToList())
			{
				var www = c.Value.Current as WWW;
				if (www != null && !www.isDone) continue;
				if (c.Key.gameObject._destroyed || !Step(c.Value)) _coroutines.Remove(c);
			}
			Phase("OnGUI");
			GUI.Pressed = null;
			Input.EndFrame();

			if (PendingLoad != null)
			{
				var scene = PendingLoad;
				PendingLoad = null;
				Load(scene);
			}
		}

		/// <summary>
		/// Runs a coroutine to its next yield; one that throws is printed and ends.
		/// </summary>
		private static bool Step(IEnumerator routine)
		{
			try
			{
				return routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.Log(e);
				return false;
			}
		}
	}
}

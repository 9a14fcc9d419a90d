// Stand-in for the Unity engine's player loop: the host's part of running scripts. Engine.Step runs one
// frame (Start, FixedUpdate, Update, coroutines, animation, OnGUI, then the frame's Destroy calls) with a
// fixed time step. Every object belongs to a client (Engine.client when it was made), so that one process
// can play several networked clients; finding objects looks at the current client's alone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float step = 0.02f;

		/// <summary>The client whose scripts run now; objects made now belong to it.</summary>
		public static int client;
		/// <summary>Every Debug line written since Reset.</summary>
		public static readonly List<string> logs = new List<string>();
		/// <summary>What OnGUI drew in the last frame, in screen rectangles.</summary>
		public static readonly List<(Rect rect, Texture texture)> draws = new List<(Rect, Texture)>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly HashSet<Component> started = new HashSet<Component>(), awoken = new HashSet<Component>();
		static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();
		internal static int frame;

		/// <summary>Empties the scene and starts time again, with the random generator seeded.</summary>
		public static void Reset(int seed = 0)
		{
			objects.Clear();
			destroyQueue.Clear();
			coroutines.Clear();
			started.Clear();
			awoken.Clear();
			logs.Clear();
			draws.Clear();
			client = 0;
			frame = 0;
			Time.time = 0;
			Random.generator = new System.Random(seed);
			Input.Reset();
			PlayerPrefs.DeleteAll();
			Physics.Reset();
			GUI.color = Color.white;
			Application.loadedLevelName = "";
			Resources.prefabs.Clear();
		}

		public static void Step(int frames)
		{
			for (int i = 0; i < frames; i++)
				Step();
		}

		public static void Step()
		{
			frame++;
			Time.time += step;
			Time.deltaTime = step;
			foreach (var c in Scripts())
				if (started.Add(c))
					Call(c, "Start");
			foreach (var c in Scripts())
				Call(c, "FixedUpdate");
			foreach (var c in Scripts())
				Call(c, "Update");
			foreach (var co in coroutines.ToList())
				if (!co.done && Ready(co))
					Advance(co);
			coroutines.RemoveAll(co => co.done);
			foreach (var go in objects.Where(g => !g.destroyed && g.activeInHierarchy).ToList())
				foreach (var a in go.components.OfType<Animation>().Where(a => a.enabled))
					a.Advance(step);
			draws.Clear();
			GUI.offset = Vector3.zero;
			foreach (var c in Scripts())
				Call(c, "OnGUI");
			Input.Reset();
			DestroyDue();
		}

		static List<MonoBehaviour> Scripts()
		{
			return objects.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components)
				.OfType<MonoBehaviour>().Where(c => c.enabled && !c.destroyed).ToList();
		}

		/// <summary>An object kept out of the scene, as a prefab asset is; Instantiate puts copies in.</summary>
		public static GameObject Asset(string name)
		{
			var go = new GameObject(name);
			objects.Remove(go);
			return go;
		}

		internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.destroyed && g.client == client).ToList();

		/// <summary>Once, when the script's object is first active in the scene.</summary>
		internal static void Awake(Component c)
		{
			if (c is MonoBehaviour && c.gameObject.activeInHierarchy && objects.Contains(c.gameObject) && awoken.Add(c))
				Call(c, "Awake");
		}

		static void Call(Component c, string name)
		{
			MethodInfo m = Find(c.GetType(), name, null);
			if (m != null && !c.destroyed)
				Invoke(c, m, null);
		}

		static void Invoke(Component c, MethodInfo m, object[] args)
		{
			int was = client;
			client = c.gameObject.client;
			try
			{
				if (m.Invoke(c, args) is IEnumerator routine && c is MonoBehaviour mb)
					StartCoroutine(mb, routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			finally
			{
				client = was;
			}
		}

		/// <summary>Calls every script's method of that name on the active object; false when none has one.</summary>
		internal static bool Send(GameObject go, string name, object value)
		{
			bool received = false;
			if (!go.activeInHierarchy)
				return false;
			foreach (var c in go.components.OfType<MonoBehaviour>().Where(c => !c.destroyed).ToList())
			{
				MethodInfo m = Find(c.GetType(), name, value?.GetType() ?? typeof(void));
				if (m == null)
					continue;
				received = true;
				var ps = m.GetParameters();
				object[] args = ps.Length == 0 ? null : new[] { Convert(value, ps[0].ParameterType) };
				Invoke(c, m, args);
			}
			return received;
		}

		static object Convert(object value, Type type)
		{
			if (value == null)
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type.IsInstanceOfType(value))
				return value;
			return System.Convert.ChangeType(value, type);
		}

		/// <summary>
		/// The method of that name with no parameter (argType null, or void for a message without a value,
		/// which also reaches a method with one parameter), or the one that takes the argument, else one
		/// with no parameter; private ones and those of base classes count.
		/// </summary>
		static MethodInfo Find(Type type, string name, Type argType)
		{
			if (methods.TryGetValue((type, name, argType), out var found))
				return found;
			var all = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				all.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !all.Any(a => a.GetBaseDefinition() == m.GetBaseDefinition())));
			bool noValue = argType == typeof(void);
			bool numeric = argType != null && argType.IsPrimitive;
			MethodInfo none = all.FirstOrDefault(m => m.GetParameters().Length == 0);
			MethodInfo one(Func<Type, bool> takes) => all.FirstOrDefault(m => m.GetParameters().Length == 1 && takes(m.GetParameters()[0].ParameterType));
			if (argType == null)
				found = none;
			else if (noValue)
				found = none ?? one(p => true);
			else
				found = one(p => p.IsAssignableFrom(argType)) ?? one(p => numeric && p.IsPrimitive) ?? none;
			methods[(type, name, argType)] = found;
			return found;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static bool Ready(Coroutine co)
		{
			if (!co.owner || !co.owner.gameObject.activeInHierarchy)
			{
				co.done = true;
				return false;
			}
			switch (co.waiting)
			{
				case int nextFrame: return frame >= nextFrame;
				case float time: return Time.time >= time - 1e-4f;
				case Coroutine other: return other.done;
				case AsyncOperation op: return op.isDone;
				default: return true;
			}
		}

		static void Advance(Coroutine co)
		{
			int was = client;
			client = co.owner.gameObject.client;
			try
			{
				while (co.stack.Count > 0)
				{
					IEnumerator top = co.stack.Peek();
					if (!top.MoveNext())
					{
						co.stack.Pop();
						continue;
					}
					switch (top.Current)
					{
						case IEnumerator nested:
							co.stack.Push(nested);
							continue;
						case WaitForSeconds wait:
							co.waiting = Time.time + wait.seconds;
							return;
						case Coroutine other:
							co.waiting = other;
							return;
						case AsyncOperation op:
							co.waiting = op;
							return;
						default:
							co.waiting = frame + 1;
							return;
					}
				}
				co.done = true;
			}
			catch (Exception e)
			{
				co.done = true;
				Debug.LogException(e);
			}
			finally
			{
				client = was;
			}
		}

		static void DestroyDue()
		{
			foreach (var (obj, time) in destroyQueue.ToList())
			{
				if (time > Time.time + 1e-4f)
					continue;
				destroyQueue.Remove((obj, time));
				if (obj is GameObject go)
				{
					go.transform.parentTransform?.children.Remove(go.transform);
					foreach (var g in go.Hierarchy().ToList())
					{
						g.destroyed = true;
						g.components.ForEach(c => c.destroyed = true);
						objects.Remove(g);
					}
				}
				else if (obj is Component c && !(c is Transform))
				{
					c.destroyed = true;
					c.gameObject.components.Remove(c);
				}
				else
					obj.destroyed = true;
			}
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; } = Engine.step;
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.logs.Add(message?.ToString() ?? "Null");
		internal static void LogError(object message)
		{
			Engine.logs.Add("Error: " + message);
			Console.Error.WriteLine("Error: " + message);
		}
		internal static void LogException(Exception e) => LogError(e);
		public static void DrawLine(Vector3 start, Vector3 end) { }
	}
}

// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour): a destroyed object equals null, Destroy takes effect at the end of the frame, Instantiate
// clones a hierarchy and re-points references into it, and messages are called by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get => objectName; set => objectName = value; }

		static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;

		public static implicit operator bool(Object o) => !Dead(o);
		public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		/// <summary>
		/// Compares references only, so a destroyed object's Equals(null) gives false here while ==
		/// gives true; Unity's Equals follows == and gives true.
		/// </summary>
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object obj) => Destroy(obj, 0);
		public static void Destroy(Object obj, float t)
		{
			if (obj)
				Engine.destroyQueue.Add((obj, Time.time + t));
		}

		public static Object Instantiate(Object original) => Instantiate(original, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Instantiate(original, go => { go.transform.position = position; go.transform.rotation = rotation; });
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		static Object Instantiate(Object original, Action<GameObject> place)
		{
			if (!original)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject clone = source.Clone(null, map);
			clone.transform.localPosition = source.transform.position;
			clone.transform.localRotation = source.transform.rotation;
			foreach (var copy in map.Values.OfType<Component>())
				copy.Repoint(map);
			place?.Invoke(clone);
			foreach (var copy in map.Values.OfType<Component>())
				Engine.Awake(copy);
			return map[original];
		}

		/// <summary>A shallow copy whose references into the copied hierarchy are pointed at the copies.</summary>
		internal virtual Object Copy() => (Object)MemberwiseClone();

		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static Object[] FindObjectsOfType(Type type)
		{
			// Only components are searched, so FindObjectsOfType(typeof(GameObject)) gives an
			// empty array here, unlike Unity, which returns the active game objects.
			var found = Engine.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components)
				.Where(c => type.IsInstanceOfType(c)).ToList();
			var array = (Object[])Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
				array[i] = found[i];
			return array;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal int client = Engine.client;
		bool active = true;

		/// <summary>
		/// Any string is taken as a tag here, unlike Unity, which throws when a tag that is not
		/// defined in the project is set.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			var t = new Transform();
			t.gameObject = this;
			components.Add(t);
			Engine.objects.Add(this);
		}

		GameObject(bool copy) { }

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			active = value;
			foreach (var c in Hierarchy().SelectMany(g => g.components).ToList())
				Engine.Awake(c);
		}

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(required.type) == null)
					AddComponent(required.type);
			Engine.Awake(c);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponentInChildren(Type type) => All(type).FirstOrDefault();
		public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var found = All(type, includeInactive).ToList();
			var array = (Component[])Array.CreateInstance(type, found.Count);
			found.CopyTo(array);
			return array;
		}

		internal IEnumerable<GameObject> Hierarchy()
		{
			yield return this;
			foreach (Transform child in transform.children.ToList())
				foreach (var go in child.gameObject.Hierarchy())
					yield return go;
		}

		IEnumerable<Component> All(Type type, bool includeInactive = false)
		{
			return Hierarchy().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c));
		}

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (var go in Hierarchy().ToList())
				if (go.activeInHierarchy)
					received |= Engine.Send(go, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// Names are matched whole, so a path with slashes finds nothing here, unlike Unity, where
		/// '/' walks down the hierarchy to a child.
		/// </summary>
		public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.Live().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
		}

		internal GameObject Clone(Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(true) { tag = tag, layer = layer, active = active, client = Engine.client };
			go.name = parent == null ? name + "(Clone)" : name;
			map[this] = go;
			foreach (var c in components)
			{
				var copy = (Component)c.Copy();
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
			}
			go.transform.parentTransform = parent;
			parent?.children.Add(go.transform);
			Engine.objects.Add(go);
			foreach (var child in transform.children)
				child.gameObject.Clone(go.transform, map);
			return go;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponentInChildren(Type type) => gameObject.GetComponentInChildren(type);

		public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
		public void SendMessage(string methodName, SendMessageOptions options) => gameObject.SendMessage(methodName, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => gameObject.SendMessage(methodName, value, options);

		/// <summary>Fields that point into the copied hierarchy are pointed at the copies.</summary>
		internal virtual void Repoint(Dictionary<Object, Object> map)
		{
			// Every instance field is repointed, private ones included, but only fields holding an
			// Object or an Object array; Unity's Instantiate copies only serialized fields and
			// remaps lists among them.
			for (Type t = GetType(); t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = f.GetValue(this);
					if (value is Object o && map.TryGetValue(o, out var copy))
						f.SetValue(this, copy);
					else if (value is Object[] array && array.Any(e => !ReferenceEquals(e, null) && map.ContainsKey(e)))
					{
						var fresh = (Object[])array.Clone();
						for (int i = 0; i < fresh.Length; i++)
							if (!ReferenceEquals(fresh[i], null) && map.TryGetValue(fresh[i], out var c))
								fresh[i] = c;
						f.SetValue(this, fresh);
					}
				}
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Setting this only stores the flag, unlike Unity, which calls the script's OnEnable or
		/// OnDisable when it changes on an active object.
		/// </summary>
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

		public static void print(object message) => Debug.Log(message);
	}

	public sealed class Coroutine
	{
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal MonoBehaviour owner;
		internal object waiting;
		internal bool done;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type type;

		public RequireComponent(Type type) { this.type = type; }
	}
}

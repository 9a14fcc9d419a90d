/*
 * Fill ensures the root has Animation, AudioSource and Rigidbody, then passes each unset public
 * instance field of every script in the hierarchy, inactive ones included, to Make. Make picks a
 * value by field type, recursing for arrays, and attaches clips, transforms and components to the
 * root, not to the script's own child.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The host's part of a prefab: in Unity the inspector fields (clips, sounds, textures, colliders, prefab
/// links) come with the scene. Fill sets every such field that a script on the object has left unset,
/// and registers each prefab link under the resource paths the scripts instantiate from.
/// </summary>
public static class Prefab
{
	public static float clipLength = 1;

	static readonly string[] folders = { "Animals/", "Particles/", "Raid Monsters/" };
	static readonly string[] sceneLinks = { "hunter", "catch_animal", "attackAnimal" };

	public static GameObject Fill(GameObject go)
	{
		// Make's AnimationClip branch reads the root's Animation, so that component must exist
		// first.
		Need<Animation>(go);
		Need<AudioSource>(go);
		Need<Rigidbody>(go);
		foreach (Component script in go.GetComponentsInChildren(typeof(MonoBehaviour), true))
			foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				object value = f.GetValue(script);
				// Null, destroyed Unity objects and empty arrays count as unset, while fields
				// named in sceneLinks are left for the scene to set.
				if ((value == null || (value is UnityEngine.Object o && !o) || (value is Array a && a.Length == 0)) && !sceneLinks.Contains(f.Name))
				{
					object made = Make(go, f.Name, f.FieldType);
					if (made != null)
						f.SetValue(script, made);
				}
			}
		return go;
	}

	static T Need<T>(GameObject go) where T : Component => go.GetComponent<T>() ?? go.AddComponent<T>();

	static object Make(GameObject go, string name, Type type)
	{
		if (type.IsArray)
		{
			Type element = type.GetElementType();
			// Audio arrays get ten elements and others three, each named after the field plus its
			// index, so sounds becomes sounds0 to sounds9; primitive elements are 1.
			int count = element == typeof(AudioClip) ? 10 : 3;
			var array = Array.CreateInstance(element, count);
			for (int i = 0; i < count; i++)
				array.SetValue(element.IsPrimitive ? Convert.ChangeType(1, element) : Make(go, name + i, element), i);
			return array;
		}
		if (type == typeof(AnimationClip))
		{
			var animation = go.GetComponent<Animation>();
			var clip = animation.GetClip(name) ?? new AnimationClip { name = name, length = clipLength };
			animation.AddClip(clip, name);
			return clip;
		}
		if (type == typeof(AudioClip))
			return new AudioClip { name = name, length = clipLength };
		if (type == typeof(Texture2D))
			return new Texture2D(32, 32) { name = name };
		if (type == typeof(Shader))
			return new Shader { name = name };
		if (type == typeof(GameObject))
		{
			var asset = Engine.Asset(name);
			// A field named wolf, for example, is registered as Animals/wolf, Particles/wolf and
			// Raid Monsters/wolf.
			foreach (var folder in folders)
				Resources.Add(folder + name, asset);
			return asset;
		}
		if (type == typeof(Transform))
			return name.EndsWith("_position") || name.EndsWith("_transform") ? new GameObject(name) { transform = { parent = go.transform, localPosition = Vector3.up } }.transform : null;
		if (type == typeof(Change_Shader))
		{
			var body = new GameObject("body") { transform = { parent = go.transform } };
			body.AddComponent<Renderer>();
			var change = body.AddComponent<Change_Shader>();
			change.shaders = (Shader[])Make(body, "shaders", typeof(Shader[]));
			return change;
		}
		if (typeof(Collider).IsAssignableFrom(type) || type == typeof(ParticleSystem) || type == typeof(_ExtraShaders_Dissolve))
			return go.GetComponent(type) ?? go.AddComponent(type);
		// Other component types are only looked up in the hierarchy, and if none is found the
		// field stays unset.
		if (typeof(Component).IsAssignableFrom(type))
			return go.GetComponentsInChildren(type, true).FirstOrDefault();
		return null;
	}
}

using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The scene that the example and the tests share: camera, camera shake, player, Player_Info, and a
/// monster put together as its prefab is.
/// </summary>
public static class Scene
{
	/// <summary>The scene of the current client; returns its player.</summary>
	public static GameObject Build()
	{
		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 5, -10);
		new GameObject("CameraShake") { tag = "CameraShake" };
		var player = new GameObject("Player") { tag = "Player", layer = LayerMask.NameToLayer("Player") };
		player.AddComponent<Characters_Status>();
		player.AddComponent<ThirdPersonController>();
		player.AddComponent<CapsuleCollider>();
		Prefab.Fill(player);
		new GameObject("Player_Info").AddComponent<Player_Info>();
		return player;
	}

	/// <summary>The monster's script, its _Remote and PhotonView where it has one, its sounds and its damage.</summary>
	public static GameObject Monster(Type type, Vector3 position)
	{
		var go = new GameObject(type.Name) { tag = "AttackAnimal", layer = LayerMask.NameToLayer("Animal") };
		go.SetActive(false);
		go.transform.position = position;
		Type remote = Type.GetType(type.Name + "_Remote, Game");
		if (remote != null)
			go.AddComponent<PhotonView>();
		go.AddComponent<Animation>();
		go.AddComponent(type);
		if (remote != null)
			go.AddComponent(remote);
		go.AddComponent<Effect_Sound>();
		go.AddComponent<Attack_Damage>();
		Prefab.Fill(go);
		if (remote == null)
			type.GetField("isControll")?.SetValue(go.GetComponent(type), true);
		go.SetActive(true);
		return go;
	}

	static readonly string[] stateFields = { "status", "monster_States", "monster_state", "pet_state", "state" };

	public static object State(Component script)
	{
		return stateFields.Select(n => script.GetType().GetField(n, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			.FirstOrDefault(f => f != null)?.GetValue(script);
	}

	public static float Health(Component script)
	{
		var f = script.GetType().GetField("health") ?? script.GetType().GetField("hp");
		return Convert.ToSingle(f.GetValue(script));
	}
}

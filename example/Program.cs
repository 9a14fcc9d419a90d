using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The host's part, as Unity plays it: a scene with a camera, a player and Player_Info, one monster
/// (with its _Remote script and PhotonView where it has one) on the master client, then frames run,
/// the monster left to find the player and then hit until it dies. Prints each change of its state,
/// clip and health, and the player's health.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		string name = args.Length > 0 ? args[0] : "Attack_Animals";
		Type type = Type.GetType(name + ", Game");
		if (type == null || type.GetField("health") == null && type.GetField("hp") == null)
		{
			Console.Error.WriteLine("No monster script named " + name);
			Environment.Exit(1);
		}
		Engine.Reset(1);
		PhotonNetwork.Reset();
		GameObject player = Scene.Build();
		GameObject monster = Scene.Monster(type, new Vector3(0, 0, 12));
		// The Bullhound waits in standby until the scene sets its status; the hellhounds wait until
		// the Hell_Controller's waves call them.
		if (type == typeof(Attack_Animals_Bullhound))
			monster.GetComponent<Attack_Animals_Bullhound>().status = 0;
		if (type == typeof(Attack_Animals_Hellhound))
			new GameObject("Hell_Controller").AddComponent<Hell_Controller>().Create_Hellhound();
		if (type == typeof(Attack_Animals_Hellhound_Boss))
		{
			monster.tag = "Fantasy_AttackAnimal";
			new GameObject("Hell_Controller").AddComponent<Hell_Controller>().Create_Hellhound_Boss();
		}
		// The player starts out of sight, so that the monster wanders first, and comes near at 8 s.
		player.transform.position = new Vector3(0, 0, -30);
		Console.WriteLine(name + (Type.GetType(name + "_Remote, Game") != null ? " with its Remote" : "") + ", the player 42 units away, 12 from 8 s on");

		// The pet wolf is not hit: after 10 seconds its player attacks a prey, which the wolf joins.
		Characters_Status prey = null;
		if (type == typeof(Pet_Wolf))
		{
			prey = new GameObject("Prey") { transform = { position = new Vector3(4, 0, 0) } }.AddComponent<Characters_Status>();
			Prefab.Fill(prey.gameObject);
		}

		var status = monster.GetComponent(type);
		string last = "";
		for (int frame = 0; frame < 50 * 60; frame++)
		{
			if (frame == 50 * 8)
				player.transform.position = Vector3.zero;
			if (prey && frame == 50 * 10)
			{
				player.GetComponent<ThirdPersonController>()._characterState = CharacterState.Attack;
				player.GetComponent<ThirdPersonController>().attackAnimal = prey.gameObject;
			}
			// After 30 seconds the player strikes back once a second until the monster is dead.
			if (!prey && frame >= 50 * 30 && frame % 50 == 0 && status && Scene.Health(status) > 0)
				monster.SendMessage("Damage", 25);
			Engine.Step();
			PhotonNetwork.Serialize();
			string now = status ? $"state {Scene.State(status)}, clip {monster.GetComponent<Animation>().clip?.name}, health {Scene.Health(status)}" : "removed";
			now += $", player hp {player.GetComponent<Characters_Status>().hp}" + (prey ? $", prey hp {prey.hp}" : "");
			if (now != last)
				Console.WriteLine($"{Time.time,6:F2}s  {now}");
			last = now;
			if (!monster)
				break;
		}
		foreach (var error in Engine.logs.Where(l => l.StartsWith("Error")).Distinct())
			Console.WriteLine(error);
	}
}

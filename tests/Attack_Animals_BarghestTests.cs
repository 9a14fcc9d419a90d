using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class Attack_Animals_BarghestTests : Host
{
	[Fact]
	public void Master_leaps_bites_and_dies_while_the_client_copy_mirrors_it()
	{
		GameObject player = Scene.Build();
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Barghest), new Vector3(0, 0, 12));
		var beast = monster.GetComponent<Attack_Animals_Barghest>();
		GameObject copy = ClientCopy(monster, typeof(Attack_Animals_Barghest));
		var copied = copy.GetComponent<Attack_Animals_Barghest>();
		var status = player.GetComponent<Characters_Status>();

		RunUntil(() => beast.monster_States == Monster_States_Barghest.Chasing);
		RunUntil(() => beast.monster_States == Monster_States_Barghest.Jump_Attack);
		// The copy plays the attack sound it was sent with the state.
		Assert.Equal(Monster_States_Barghest.Jump_Attack, copied.monster_States);
		Assert.Equal("sound_clip" + copied.sound_attack, Sound(copy));
		Step();
		Assert.True(Playing("jump_AttackAnimation", monster, copy));
		Assert.Equal(beast.sound_attack, copied.sound_attack);
		RunUntil(() => status.hp < 100);
		Assert.Equal(90, status.hp);
		Assert.Equal(Monster_States_Barghest.Idle, beast.monster_States);
		Mirrors(copy, monster);
		Step();
		Assert.Equal(beast.idleAnimation_type == 0 ? "sound_clip0" : "sound_clip1", Sound(copy));

		// The player steps up to it: within reach it bites instead.
		player.transform.position = monster.transform.position + monster.transform.forward * 0.5f;
		RunUntil(() => beast.monster_States == Monster_States_Barghest.Attack);
		Assert.Equal("sound_clip" + copied.sound_attack, Sound(copy));
		Step();
		Assert.True(Playing("attackAnimation" + beast.attack_type, monster, copy));
		RunUntil(() => status.hp < 90);
		Assert.Equal(80, status.hp);

		// Each hit is capped at 27.
		HitToDeath(monster, copied, 100, 100);
		Assert.Equal(Monster_States_Barghest.Death, beast.monster_States);
		Assert.Equal(0, beast.health);
		Step();
		Assert.Equal(Monster_States_Barghest.Death, copied.monster_States);
		Assert.True(Playing("deathAnimation", monster, copy));
		Assert.Equal("sound_clip7", Sound(copy));
		Assert.Equal("Ragdoll", copy.tag);
		NoErrors();
	}

	[Fact]
	public void A_chase_bites_within_reach_leaps_from_two_to_three_reaches_and_runs_between()
	{
		Scene.Build();
		Reaches(typeof(Attack_Animals_Barghest));
	}

	[Fact]
	public void Faces_a_target_on_its_left_as_the_chase_ends_and_as_the_bite_or_the_leap_begins() => FacesOnItsLeftToBiteAndLeap(typeof(Attack_Animals_Barghest));

	/// <summary>
	/// The chasing monster of the type faces the player put on its left as it bites within reach, then as it
	/// leaps from two reaches. Returns it on the leap's first frame.
	/// </summary>
	internal static Component FacesOnItsLeftToBiteAndLeap(Type type)
	{
		GameObject player = Scene.Build();
		Component beast = Scene.Monster(type, new Vector3(0, 0, 12)).GetComponent(type);
		FacesOnItsLeft(beast, player);
		FacesOnItsLeft(beast, player, 2, "Jump_Attack");
		return beast;
	}

	/// <summary>
	/// Monsters of the type facing the player at the origin from 0.5, 1.2, 2 and 3 away all spot it at once:
	/// within reach they bite, from two to three reaches they leap, and they run between. Returns them by distance.
	/// </summary>
	internal static Dictionary<float, Component> Reaches(Type type)
	{
		var beasts = new Dictionary<float, Component>();
		foreach (float d in new[] { 0.5f, 1.2f, 2f, 3f })
			beasts[d] = Scene.Monster(type, new Vector3(0, 0, -d)).GetComponent(type);
		RunUntil(() => State(beasts[3f]) == "Chasing");
		Step();
		Assert.Equal("Attack", State(beasts[0.5f]));
		Assert.Equal("Chasing", State(beasts[1.2f]));
		Assert.Equal("Jump_Attack", State(beasts[2f]));
		Assert.Equal("Chasing", State(beasts[3f]));
		return beasts;
	}
}

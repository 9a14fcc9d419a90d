/*
 * Tests the Cerberus through its master and a client copy. It charges after running_attack_time,
 * makes one pass per player, then breathes a flame whose particle emission rises to 1 and fades to
 * 0, then leaps, then dies. Two tests reuse the Barghest helpers for reach distances and turning.
 * Charges is a shared helper that counts charge passes with a second player present.
 */
using System;
using UnityEngine;
using Xunit;

public class Attack_Animals_CerberusTests : Host
{
	[Fact]
	public void Master_charges_breathes_fire_leaps_and_dies_while_the_client_copy_mirrors_it()
	{
		GameObject player = Scene.Build();
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Cerberus), new Vector3(0, 0, 12));
		var dog = monster.GetComponent<Attack_Animals_Cerberus>();
		// The first charge is then expected no earlier than Time.time 5.
		dog.running_attack_time = 5;
		var probe = monster.AddComponent<Heard>();
		GameObject copy = ClientCopy(monster, typeof(Attack_Animals_Cerberus));
		var copied = copy.GetComponent<Attack_Animals_Cerberus>();
		var status = player.GetComponent<Characters_Status>();

		RunUntil(() => dog.monster_States == Monster_States_Cerberus.Chasing);
		RunUntil(() => dog.monster_States == Monster_States_Cerberus.Running_Attack);
		Assert.True(Time.time >= 5);
		Step();
		Assert.True(Playing("running_AttackAnimation", monster, copy));
		Assert.Equal(Monster_States_Cerberus.Running_Attack, copied.monster_States);
		// Every attack in this test takes 10: the charge leaves 90, the flame 80 and the leap 70.
		RunUntil(() => status.hp < 100);
		Assert.Equal(90, status.hp);

		// One player, so one pass and then the flame.
		RunUntil(() => dog.monster_States == Monster_States_Cerberus.Flame);
		Step();
		Assert.True(Playing("flameAnimation", monster, copy));
		Assert.Equal("sound_clip2", Sound(copy));
		// One frame after the state turns to Flame, the copy's emission rate is already 1.
		Assert.Equal(1, copied.flame_ParticleSystems[0].emissionRate);
		RunUntil(() => status.hp < 90);
		Assert.Equal(80, status.hp);
		RunUntil(() => dog.monster_States == Monster_States_Cerberus.End_Flame);
		Run(0.5f);
		Assert.True(Playing("idleflameAnimation", monster, copy));
		// Half a second into End_Flame the emission is fading, above 0.01 and at most 0.6. It is 0
		// once the copy walks or chases again.
		Assert.InRange(copied.flame_ParticleSystems[0].emissionRate, 0.01f, 0.6f);
		RunUntil(() => copied.monster_States == Monster_States_Cerberus.Walking || copied.monster_States == Monster_States_Cerberus.Chasing);
		Assert.Equal(0, copied.flame_ParticleSystems[0].emissionRate);

		RunUntil(() => dog.monster_States == Monster_States_Cerberus.Jump_Attack);
		Step();
		Assert.True(Playing("jump_AttackAnimation", monster, copy));
		Assert.Equal("sound_clip1", Sound(copy));
		RunUntil(() => status.hp < 80);
		Assert.Equal(70, status.hp);
		Mirrors(copy, monster);

		// Each hit is capped at 27.
		HitToDeath(monster, copied, 100, 100);
		Assert.Equal(Monster_States_Cerberus.Death, dog.monster_States);
		Assert.Equal(0, dog.health);
		Assert.Equal(new[] { "Death_Boss" }, probe.log);
		Step();
		Assert.Equal(Monster_States_Cerberus.Death, copied.monster_States);
		Assert.True(Playing("deathAnimation", monster, copy));
		Assert.Equal("sound_clip5", Sound(copy));
		Assert.Equal("Ragdoll", copy.tag);
		NoErrors();
	}

	[Fact]
	public void A_chase_bites_within_reach_leaps_from_two_to_three_reaches_and_runs_between()
	{
		GameObject player = Scene.Build();
		var dogs = Attack_Animals_BarghestTests.Reaches(typeof(Attack_Animals_Cerberus));
		// The bite lands first, at half its clip.
		RunUntil(() => player.GetComponent<Characters_Status>().hp < 100);
		Assert.Equal(90, player.GetComponent<Characters_Status>().hp);
		// Field reads attack_type by name, so the clip checked is the bite chosen by the dog
		// spawned 0.5 away.
		Assert.True(Playing("attackAnimation" + Field(dogs[0.5f], "attack_type"), dogs[0.5f].gameObject));
	}

	[Fact]
	public void Faces_a_target_on_its_left_as_a_bite_or_a_leap_begins_and_chases_on_after_the_leap()
	{
		var dog = (Attack_Animals_Cerberus)Attack_Animals_BarghestTests.FacesOnItsLeftToBiteAndLeap(typeof(Attack_Animals_Cerberus));
		RunUntil(() => dog.monster_States == Monster_States_Cerberus.Jump_Attack_End);
		// With the player 30 away it can neither bite nor leap after the leap ends, so it must
		// return to Chasing and still be chasing one frame later.
		GameObject.FindWithTag("Player").transform.position = new Vector3(0, 0, 30);
		RunUntil(() => dog.monster_States == Monster_States_Cerberus.Chasing);
		Step();
		Assert.Equal(Monster_States_Cerberus.Chasing, dog.monster_States);
	}

	[Fact]
	public void A_charge_waits_for_its_time_and_makes_one_pass_per_player_before_the_flame() => Charges(typeof(Attack_Animals_Cerberus), 4, "Chasing", "Flame");

	/// <summary>
	/// With a second player, the monster of the type is ready to charge only once the time has passed,
	/// after the state first, then charges once per player before the state last.
	/// </summary>
	internal static void Charges(Type type, float time, string first, string last)
	{
		Scene.Build();
		// The second player has its own Characters_Status and stands 6 to the side, so one pass
		// per player makes two passes in all.
		var second = new GameObject("Player 2") { tag = "Player" };
		second.AddComponent<Characters_Status>();
		second.transform.position = new Vector3(6, 0, 0);
		Component beast = Scene.Monster(type, new Vector3(0, 0, 12)).GetComponent(type);
		// running_attack_time is set by reflection, so any type with a public field of that name
		// can use this helper.
		type.GetField("running_attack_time").SetValue(beast, time);
		RunUntil(() => State(beast) == first);
		RunUntil(() => State(beast) == "Running_Attack_Ready");
		Assert.True(Time.time >= time);
		int passes = 0;
		string was = State(beast);
		// Counts entries into Running_Attack, not frames spent in it. was holds the previous
		// frame's state, so a pass counts only on the frame the state changes to Running_Attack,
		// and the wait ends when the state reaches last.
		RunUntil(() =>
		{
			if (State(beast) == "Running_Attack" && was != State(beast))
				passes++;
			was = State(beast);
			return was == last;
		});
		Assert.Equal(2, passes);
	}
}

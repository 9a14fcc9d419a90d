using System.Collections.Generic;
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
		RunUntil(() => status.hp < 100);
		Assert.Equal(90, status.hp);

		// One player, so one pass and then the flame.
		RunUntil(() => dog.monster_States == Monster_States_Cerberus.Flame);
		Step();
		Assert.True(Playing("flameAnimation", monster, copy));
		Assert.Equal("sound_clip2", Sound(copy));
		Assert.Equal(1, copied.flame_ParticleSystems[0].emissionRate);
		RunUntil(() => status.hp < 90);
		Assert.Equal(80, status.hp);
		RunUntil(() => dog.monster_States == Monster_States_Cerberus.End_Flame);
		Run(0.5f);
		Assert.True(Playing("idleflameAnimation", monster, copy));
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
		var dogs = new Dictionary<float, Attack_Animals_Cerberus>();
		foreach (float d in new[] { 0.5f, 1.2f, 2f, 3f })
			dogs[d] = Scene.Monster(typeof(Attack_Animals_Cerberus), new Vector3(0, 0, -d)).GetComponent<Attack_Animals_Cerberus>();
		// Each faces the player at the origin, d away, and all spot it at once.
		RunUntil(() => dogs[3f].monster_States == Monster_States_Cerberus.Chasing);
		Step();
		Assert.Equal(Monster_States_Cerberus.Attack, dogs[0.5f].monster_States);
		Assert.Equal(Monster_States_Cerberus.Chasing, dogs[1.2f].monster_States);
		Assert.Equal(Monster_States_Cerberus.Jump_Attack, dogs[2f].monster_States);
		Assert.Equal(Monster_States_Cerberus.Chasing, dogs[3f].monster_States);
		// The bite lands first, at half its clip.
		RunUntil(() => player.GetComponent<Characters_Status>().hp < 100);
		Assert.Equal(90, player.GetComponent<Characters_Status>().hp);
		Assert.True(dogs[0.5f].GetComponent<Animation>().IsPlaying("attackAnimation" + dogs[0.5f].attack_type));
	}

	[Fact]
	public void A_charge_waits_for_its_time_and_makes_one_pass_per_player_before_the_flame()
	{
		Scene.Build();
		var second = new GameObject("Player 2") { tag = "Player" };
		second.AddComponent<Characters_Status>();
		second.transform.position = new Vector3(6, 0, 0);
		var dog = Scene.Monster(typeof(Attack_Animals_Cerberus), new Vector3(0, 0, 12)).GetComponent<Attack_Animals_Cerberus>();
		dog.running_attack_time = 4;
		RunUntil(() => dog.monster_States == Monster_States_Cerberus.Chasing);
		RunUntil(() => dog.monster_States == Monster_States_Cerberus.Running_Attack_Ready);
		Assert.True(Time.time >= 4);
		int passes = 0;
		var was = dog.monster_States;
		RunUntil(() =>
		{
			if (dog.monster_States == Monster_States_Cerberus.Running_Attack && was != dog.monster_States)
				passes++;
			was = dog.monster_States;
			return was == Monster_States_Cerberus.Flame;
		});
		Assert.Equal(2, passes);
	}
}

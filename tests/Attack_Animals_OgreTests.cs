using UnityEngine;
using Xunit;

public class Attack_Animals_OgreTests : Host
{
	[Fact]
	public void Master_charges_hits_stomps_and_dies_while_the_client_copy_mirrors_it()
	{
		Prefab.clipLength = 3;
		GameObject player = Scene.Build();
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Ogre), new Vector3(0, 0, 12));
		var ogre = monster.GetComponent<Attack_Animals_Ogre>();
		ogre.running_attack_time = 5;
		GameObject copy = ClientCopy(monster, typeof(Attack_Animals_Ogre));
		var copied = copy.GetComponent<Attack_Animals_Ogre>();
		var animation = monster.GetComponent<Animation>();
		var status = player.GetComponent<Characters_Status>();

		RunUntil(() => ogre.monster_States == Monster_States_Ogre.Chasing);
		RunUntil(() => ogre.monster_States == Monster_States_Ogre.Running_Attack);
		Assert.True(Time.time >= 5);
		Step();
		Assert.True(Playing("running_AttackAnimation", monster, copy));
		Assert.Equal(Monster_States_Ogre.Running_Attack, copied.monster_States);
		Assert.Equal("sound_clip0", Sound(copy));
		RunUntil(() => status.hp < 100);
		Assert.Equal(90, status.hp);
		RunUntil(() => ogre.monster_States == Monster_States_Ogre.Idle);
		Assert.False(ogre.running_attack_ready_flag);

		RunUntil(() => ogre.monster_States == Monster_States_Ogre.Attack);
		Step();
		Assert.True(Playing("attackAnimation" + ogre.attack_type, monster, copy));
		RunUntil(() => ogre.monster_States == Monster_States_Ogre.Stomp_Attack_Ready);
		Step();
		Assert.True(Playing("stomp_Attack_ReadyAnimation", monster, copy));
		Assert.Equal("sound_clip1", Sound(copy));
		RunUntil(() => ogre.monster_States == Monster_States_Ogre.Stomp_Attack);
		float hp = status.hp;
		// The stomp hits at half its clip; the copy's shake and sound come after 1 s.
		Run(1.6f);
		Assert.True(Playing("stomp_AttackAnimation", monster, copy));
		Assert.Equal(hp - 10, status.hp);
		Assert.Equal("sound_clip2", Sound(copy));
		Mirrors(copy, monster);

		// Each hit is capped at 27.
		HitToDeath(monster, copied, 100, 100);
		Assert.Equal(Monster_States_Ogre.Death, ogre.monster_States);
		Assert.Equal(0, ogre.health);
		Step();
		Assert.Equal(Monster_States_Ogre.Death, copied.monster_States);
		Assert.True(Playing("deathAnimation", monster, copy));
		Assert.Equal("sound_clip3", Sound(copy));
		NoErrors();
	}

	[Fact]
	public void Only_a_single_swing_is_followed_by_the_stomp()
	{
		Scene.Build();
		var ogre = Scene.Monster(typeof(Attack_Animals_Ogre), new Vector3(0, 0, 12)).GetComponent<Attack_Animals_Ogre>();
		var was = ogre.monster_States;
		int swings = 0, type = -1;
		var seen = new System.Collections.Generic.HashSet<int>();
		for (float t = 0; t < 60; t += Engine.step)
		{
			Step();
			var now = ogre.monster_States;
			if (now == Monster_States_Ogre.Attack && (was != now || ogre.attack_type != type))
				swings++;
			if (was == Monster_States_Ogre.Attack && now != was)
			{
				Assert.Equal(swings == 1 ? Monster_States_Ogre.Stomp_Attack_Ready : Monster_States_Ogre.Idle, now);
				seen.Add(swings);
				swings = 0;
			}
			type = ogre.attack_type;
			was = now;
		}
		Assert.Contains(1, seen);
		Assert.True(seen.Count > 1);
	}

	[Fact]
	public void A_charge_waits_for_its_time_and_makes_one_pass_per_player()
	{
		Scene.Build();
		var second = new GameObject("Player 2") { tag = "Player" };
		second.AddComponent<Characters_Status>();
		second.transform.position = new Vector3(6, 0, 0);
		var ogre = Scene.Monster(typeof(Attack_Animals_Ogre), new Vector3(0, 0, 12)).GetComponent<Attack_Animals_Ogre>();
		ogre.running_attack_time = 8;
		RunUntil(() => ogre.monster_States == Monster_States_Ogre.Attack);
		RunUntil(() => ogre.monster_States == Monster_States_Ogre.Running_Attack_Ready);
		Assert.True(Time.time >= 8);
		int passes = 0;
		var was = ogre.monster_States;
		RunUntil(() =>
		{
			if (ogre.monster_States == Monster_States_Ogre.Running_Attack && was != ogre.monster_States)
				passes++;
			was = ogre.monster_States;
			return was == Monster_States_Ogre.Idle;
		});
		Assert.Equal(2, passes);
	}
}

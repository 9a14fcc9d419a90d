using UnityEngine;
using Xunit;

public class Attack_Animals_Tree_EntTests : Host
{
	[Fact]
	public void Master_chases_hits_stomps_and_dies_while_the_client_copy_mirrors_it()
	{
		GameObject player = Scene.Build();
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Tree_Ent), new Vector3(0, 0, 12));
		var ent = monster.GetComponent<Attack_Animals_Tree_Ent>();
		GameObject copy = ClientCopy(monster, typeof(Attack_Animals_Tree_Ent));
		var copied = copy.GetComponent<Attack_Animals_Tree_Ent>();
		var animation = monster.GetComponent<Animation>();
		var status = player.GetComponent<Characters_Status>();

		RunUntil(() => ent.monster_States == Monster_States_Tree_Ent.Chasing);
		RunUntil(() => ent.monster_States == Monster_States_Tree_Ent.Attack);
		Step();
		Assert.True(Playing("attackAnimation" + ent.attack_type, monster, copy));
		Assert.Equal(Monster_States_Tree_Ent.Attack, copied.monster_States);
		RunUntil(() => status.hp < 100);
		Assert.Equal(90, status.hp);
		Assert.True((monster.transform.position - new Vector3(0, 0, 12)).magnitude > 1);
		RunUntil(() => ent.monster_States == Monster_States_Tree_Ent.Stomp_Attack_Ready);
		Step();
		Assert.True(Playing("stomp_Attack_ReadyAnimation", monster, copy));
		Assert.Equal("sound_clip1", Sound(copy));
		RunUntil(() => ent.monster_States == Monster_States_Tree_Ent.Stomp_Attack);
		float hp = status.hp;
		Run(0.6f);
		Assert.True(Playing("stomp_AttackAnimation", monster, copy));
		Assert.Equal(hp - 10, status.hp);
		Mirrors(copy, monster);

		// Each hit is capped at 27.
		HitToDeath(monster, copied, 100, 100);
		Assert.Equal(Monster_States_Tree_Ent.Death, ent.monster_States);
		Assert.Equal(0, ent.health);
		Step();
		Assert.Equal(Monster_States_Tree_Ent.Death, copied.monster_States);
		Assert.True(Playing("deathAnimation", monster, copy));
		Assert.Equal("sound_clip8", Sound(copy));
		NoErrors();
	}

	[Fact]
	public void Only_a_single_swing_is_followed_by_the_stomp()
	{
		Scene.Build();
		var ent = Scene.Monster(typeof(Attack_Animals_Tree_Ent), new Vector3(0, 0, 12)).GetComponent<Attack_Animals_Tree_Ent>();
		var was = ent.monster_States;
		int swings = 0, type = -1;
		var seen = new System.Collections.Generic.HashSet<int>();
		for (float t = 0; t < 60; t += Engine.step)
		{
			Step();
			var now = ent.monster_States;
			if (now == Monster_States_Tree_Ent.Attack && (was != now || ent.attack_type != type))
				swings++;
			if (was == Monster_States_Tree_Ent.Attack && now != was)
			{
				Assert.Equal(swings == 1 ? Monster_States_Tree_Ent.Stomp_Attack_Ready : Monster_States_Tree_Ent.Idle, now);
				seen.Add(swings);
				swings = 0;
			}
			type = ent.attack_type;
			was = now;
		}
		Assert.Contains(1, seen);
		Assert.True(seen.Count > 1);
	}
}

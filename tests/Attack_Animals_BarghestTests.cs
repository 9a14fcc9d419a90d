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
		var beasts = new System.Collections.Generic.Dictionary<float, Attack_Animals_Barghest>();
		foreach (float d in new[] { 0.5f, 1.2f, 2f, 3f })
			beasts[d] = Scene.Monster(typeof(Attack_Animals_Barghest), new Vector3(0, 0, -d)).GetComponent<Attack_Animals_Barghest>();
		// Each faces the player at the origin, d away, and all spot it at once.
		RunUntil(() => beasts[3f].monster_States == Monster_States_Barghest.Chasing);
		Step();
		Assert.Equal(Monster_States_Barghest.Attack, beasts[0.5f].monster_States);
		Assert.Equal(Monster_States_Barghest.Chasing, beasts[1.2f].monster_States);
		Assert.Equal(Monster_States_Barghest.Jump_Attack, beasts[2f].monster_States);
		Assert.Equal(Monster_States_Barghest.Chasing, beasts[3f].monster_States);
	}
}

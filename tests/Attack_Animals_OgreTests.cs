/*
 * Drives an ogre through its charge, swings, stomp and death on the master while a client copy
 * follows. After each Step it checks that both play the same clip and that the copy plays the
 * expected sound. Further tests reuse the shared facing check, the Skeleton's single-swing stomp
 * rule and the Cerberus charge timing.
 */
using UnityEngine;
using Xunit;

public class Attack_Animals_OgreTests : Host
{
	[Fact]
	public void Master_charges_hits_stomps_and_dies_while_the_client_copy_mirrors_it()
	{
		// Prefab.clipLength is 3 here, so the stomp's hit at half its clip lands 1.5 in, which
		// Run(1.6f) covers along with the copy's shake and sound at 1.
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
		// A running_attack_time of 5 holds the charge back until at least 5 s of game time.
		Assert.True(Time.time >= 5);
		Step();
		Assert.True(Playing("running_AttackAnimation", monster, copy));
		Assert.Equal(Monster_States_Ogre.Running_Attack, copied.monster_States);
		Assert.Equal("sound_clip0", Sound(copy));
		RunUntil(() => status.hp < 100);
		Assert.Equal(90, status.hp);
		RunUntil(() => ogre.monster_States == Monster_States_Ogre.Idle);
		// The charge ends in Idle with running_attack_ready_flag cleared.
		Assert.False(ogre.running_attack_ready_flag);

		RunUntil(() => ogre.monster_States == Monster_States_Ogre.Attack);
		Step();
		Assert.True(Playing("attackAnimation" + ogre.attack_type, monster, copy));
		RunUntil(() => ogre.monster_States == Monster_States_Ogre.Stomp_Attack_Ready);
		Step();
		Assert.True(Playing("stomp_Attack_ReadyAnimation", monster, copy));
		Assert.Equal("sound_clip1", Sound(copy));
		RunUntil(() => ogre.monster_States == Monster_States_Ogre.Stomp_Attack);
		// Taken at the stomp's start, so the stomp's 10 points are measured from whatever the
		// earlier hits left.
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
	public void Faces_a_target_on_its_left_as_the_chase_ends_and_as_the_swing_begins() => FacesOnItsLeft(typeof(Attack_Animals_Ogre));

	[Fact]
	public void Only_a_single_swing_is_followed_by_the_stomp() => Attack_Animals_SkeletonTests.SingleSwingStomps(typeof(Attack_Animals_Ogre));

	[Fact]
	public void A_charge_waits_for_its_time_and_makes_one_pass_per_player() => Attack_Animals_CerberusTests.Charges(typeof(Attack_Animals_Ogre), 8, "Attack", "Idle");
}

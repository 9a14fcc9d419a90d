/*
 * Runs a werewolf on the master through bite, leap, straight charge, shield and death against one
 * player, moving the player to set off the leap and the charge. It checks the clips, the player's
 * hp, camera shakes and the health left by the capped hits. The left-facing check is the shared
 * one.
 */
using UnityEngine;
using Xunit;

public class Attack_Animals_WerewolfTests : Host
{
	[Fact]
	public void Chases_bites_leaps_charges_shields_and_dies()
	{
		GameObject player = Scene.Build();
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Werewolf), new Vector3(0, 0, 12));
		var werewolf = monster.GetComponent<Attack_Animals_Werewolf>();
		werewolf.straight_attack_time = 15;
		var shakes = CameraShake();
		var status = player.GetComponent<Characters_Status>();
		var animation = monster.GetComponent<Animation>();

		RunUntil(() => werewolf.monster_States == Monster_States_Werewolf.Chasing);
		RunUntil(() => werewolf.monster_States == Monster_States_Werewolf.Attack);
		RunUntil(() => status.hp < 100);
		Assert.Equal(90, status.hp);
		Assert.StartsWith("attackAnimation", animation.clip.name);

		// A player 30 or more away is leapt at: up, down 3 above the player, and a blow all round.
		player.transform.position = monster.transform.position + new Vector3(0, 0, 40);
		RunUntil(() => werewolf.monster_States == Monster_States_Werewolf.Jump_Attack_Start);
		Step();
		Assert.True(animation.IsPlaying("jump_AttackAnimation0"));
		RunUntil(() => werewolf.monster_States == Monster_States_Werewolf.Jump_Attack);
		// Mid-leap it sits exactly 3 above the player.
		Assert.Equal(player.transform.position + Vector3.up * 3, monster.transform.position);
		RunUntil(() => werewolf.monster_States == Monster_States_Werewolf.Jump_Attack_End);
		Step();
		Assert.True(animation.IsPlaying("jump_AttackAnimation1"));
		// The bite left 90; the landing blow takes 10 more.
		Assert.Equal(80, status.hp);
		Assert.Equal(1, shakes.Count("Start_Shake"));

		// Idle after straight_attack_time: a charge ahead that hits every half second for 10 s.
		RunUntil(() => werewolf.monster_States == Monster_States_Werewolf.Straight_Attack);
		// The player is put 4 ahead along its facing, in the charge's path.
		player.transform.position = monster.transform.position + monster.transform.forward * 4;
		Step();
		Assert.True(animation.IsPlaying("straight_AttackAnimation"));
		// The first charge hit comes within 1 s, and the charge is over within 10.
		RunUntil(() => status.hp < 80, 1);
		RunUntil(() => werewolf.monster_States != Monster_States_Werewolf.Straight_Attack, 10);

		// 50 is capped to 27 a hit. At half health the shield comes after 30 s, not 60, and holds 3 s.
		monster.SendMessage("Damage", 50);
		monster.SendMessage("Damage", 50);
		Assert.Equal(46, werewolf.health);
		// At half health the check time only has to reach 30 before the shield can rise.
		RunUntil(() => werewolf.protection_check_time >= 30);
		monster.SendMessage("Damage", 50);
		Assert.Equal(Monster_States_Werewolf.Protection, werewolf.monster_States);
		Step();
		Assert.True(animation.IsPlaying("protection_AttackAnimation"));
		monster.SendMessage("Damage", 50);
		// Of the two hits around the shield only one lands: 46 - 27 = 19.
		Assert.Equal(19, werewolf.health);
		// The shield drops within 3.1 s.
		RunUntil(() => werewolf.monster_States != Monster_States_Werewolf.Protection, 3.1f);
		monster.SendMessage("Damage", 50);
		// 19 - 27 ends at 0.
		Assert.Equal(0, werewolf.health);
		Assert.Equal(Monster_States_Werewolf.Death, werewolf.monster_States);
		Step();
		Assert.True(animation.IsPlaying("deathAnimation"));
		// The body is retagged Ragdoll and a BloodEffect spawns.
		Assert.Equal("Ragdoll", monster.tag);
		Assert.NotNull(GameObject.Find("BloodEffect(Clone)"));
		NoErrors();
	}

	[Fact]
	public void Faces_a_target_on_its_left_as_the_chase_ends_and_as_a_swing_begins() => FacesOnItsLeft(typeof(Attack_Animals_Werewolf));
}

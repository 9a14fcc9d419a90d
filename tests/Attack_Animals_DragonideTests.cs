/*
 * Follows a Dragonide from spawn to death with a client copy, checking the bite with its delayed
 * camera shake on even attack types, then a straight charge that starts from Idle once
 * straight_attack_time has passed. The charge keeps going past the player and hits it repeatedly.
 * The second test checks that it turns toward a player on its left.
 */
using UnityEngine;
using Xunit;

public class Attack_Animals_DragonideTests : Host
{
	[Fact]
	public void Master_chases_bites_charges_and_dies_while_the_client_copy_mirrors_it()
	{
		GameObject player = Scene.Build();
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Dragonide), new Vector3(0, 0, 12));
		var dragonide = monster.GetComponent<Attack_Animals_Dragonide>();
		dragonide.straight_attack_time = 10;
		GameObject copy = ClientCopy(monster, typeof(Attack_Animals_Dragonide));
		var copied = copy.GetComponent<Attack_Animals_Dragonide>();
		var status = player.GetComponent<Characters_Status>();
		Animation animation = monster.GetComponent<Animation>(), copyAnimation = copy.GetComponent<Animation>();
		AudioSource copySound = copy.GetComponent<AudioSource>();
		var shakes = CameraShake();
		var copyShakes = OnClient(CameraShake);

		RunUntil(() => dragonide.monster_States == Monster_States_Dragonide.Chasing);
		RunUntil(() => dragonide.monster_States == Monster_States_Dragonide.Attack && animation.IsPlaying(dragonide.attackAnimation[dragonide.attack_type].name));
		// The bite can begin as far as twice attack_Distance from the player.
		Assert.True(monster.transform.position.z <= 2 * dragonide.attack_Distance);
		RunUntil(() => status.hp < 100);
		Assert.Equal(90, status.hp);
		Assert.Equal(dragonide.monster_States, copied.monster_States);
		Assert.True(copyAnimation.IsPlaying(animation.clip.name));
		Mirrors(copy, monster, 0.1f);
		Assert.True(copySound.isPlaying);
		// Attack types 0, 2 and 4 shake the camera a moment later, on both clients.
		Assert.Equal(0, dragonide.attack_type % 2);
		RunUntil(() => shakes.Count("Start_Shake") == 1 && copyShakes.Count("Start_Shake") == 1);

		// From Idle, once straight_attack_time has passed, it charges straight ahead for
		// straight_attack_delay_time, then walks on; it hits what is in front every 0.8 s.
		RunUntil(() => dragonide.monster_States == Monster_States_Dragonide.Straight_Attack);
		Assert.True(Time.time >= dragonide.straight_attack_time);
		// With the player 8 ahead in its path, the charge runs through it.
		player.transform.position = monster.transform.position + monster.transform.forward * 8;
		Vector3 start = monster.transform.position;
		Step();
		Assert.True(animation.IsPlaying("straight_AttackAnimation"));
		Assert.True(copyAnimation.IsPlaying("straight_AttackAnimation"));
		Assert.Equal("sound_clip5", copySound.clip.name);
		RunUntil(() => dragonide.monster_States != Monster_States_Dragonide.Straight_Attack, 11);
		Assert.Equal(Monster_States_Dragonide.Chasing, dragonide.monster_States);
		// From 90 to 60 is three hits of 10 during the charge.
		Assert.Equal(60, status.hp);
		// The charge carries it about 30 units, between 29 and 31, before it chases again.
		Assert.InRange((monster.transform.position - start).magnitude, 29, 31);

		// One hit takes at most 27.
		HitToDeath(monster, copied, 40, 27);
		Assert.Equal(Monster_States_Dragonide.Death, dragonide.monster_States);
		Assert.Equal(0, dragonide.health);
		Assert.True(animation.IsPlaying("deathAnimation"));
		Assert.Equal("Ragdoll", monster.tag);
		Step();
		Assert.Equal(Monster_States_Dragonide.Death, copied.monster_States);
		Assert.True(copyAnimation.IsPlaying("deathAnimation"));
		Assert.Equal("sound_clip6", copySound.clip.name);
		NoErrors();
	}

	[Fact]
	public void Faces_a_target_on_its_left_as_the_chase_ends_and_as_the_bite_begins() => FacesOnItsLeft(typeof(Attack_Animals_Dragonide), 1);
}

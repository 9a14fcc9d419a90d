/*
 * Follows a Cyclop from spawn to death with a client copy, checking the approach and first hit,
 * the camera shake on both clients, the stomp that closes a combo in two stages, and the death.
 * Each stage is checked on the copy's state, clip and sound as well as on the master. The second
 * test checks that it turns toward a player on its left.
 */
using UnityEngine;
using Xunit;

public class Attack_Animals_CyclopTests : Host
{
	[Fact]
	public void Master_chases_hits_stomps_and_dies_while_the_client_copy_mirrors_it()
	{
		GameObject player = Scene.Build();
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Cyclop), new Vector3(0, 0, 12));
		var cyclop = monster.GetComponent<Attack_Animals_Cyclop>();
		GameObject copy = ClientCopy(monster, typeof(Attack_Animals_Cyclop));
		var copied = copy.GetComponent<Attack_Animals_Cyclop>();
		var status = player.GetComponent<Characters_Status>();
		Animation animation = monster.GetComponent<Animation>(), copyAnimation = copy.GetComponent<Animation>();
		var shakes = CameraShake();
		var copyShakes = OnClient(CameraShake);

		RunUntil(() => cyclop.monster_States == Monster_States_Cyclop.Chasing);
		RunUntil(() => cyclop.monster_States == Monster_States_Cyclop.Attack && animation.IsPlaying(cyclop.attackAnimation[cyclop.attack_type].name));
		RunUntil(() => status.hp < 100);
		Assert.Equal(90, status.hp);
		// It closes from z 12 to under 1 before its first hit lands for 10.
		Assert.True(monster.transform.position.z < 1);
		Assert.Equal(cyclop.monster_States, copied.monster_States);
		Assert.True(copyAnimation.IsPlaying(animation.clip.name));
		Mirrors(copy, monster, 0.1f);
		Assert.True(copy.GetComponent<AudioSource>().isPlaying);

		// The third hit shakes the camera on both clients.
		RunUntil(() => shakes.Count("Start_Shake") > 0 && copyShakes.Count("Start_Shake") > 0);
		// The shake belongs to attack_type 2, the third hit type counting from 0, and reaches the
		// client too.
		Assert.Equal(2, cyclop.attack_type);

		// A combo of one hit ends in a stomp: ready, then the stomp, which hits again.
		RunUntil(() => cyclop.monster_States == Monster_States_Cyclop.Stomp_Attack_Ready && animation.IsPlaying("stomp_Attack_ReadyAnimation"));
		Step();
		// The ready pose plays sound_clip1 on the copy, and the stomp that follows plays
		// sound_clip2.
		Assert.Equal("sound_clip1", Sound(copy));
		RunUntil(() => cyclop.monster_States == Monster_States_Cyclop.Stomp_Attack && animation.IsPlaying("stomp_AttackAnimation"));
		// hp is read when the stomp clip starts, so the next drop is the stomp's own hit.
		float hp = status.hp;
		RunUntil(() => status.hp < hp);
		Assert.Equal(Monster_States_Cyclop.Stomp_Attack, copied.monster_States);
		Assert.True(copyAnimation.IsPlaying("stomp_AttackAnimation"));
		Assert.Equal("sound_clip2", Sound(copy));

		// One hit takes at most 27.
		HitToDeath(monster, copied, 40, 27);
		Assert.Equal(Monster_States_Cyclop.Death, cyclop.monster_States);
		Assert.Equal(0, cyclop.health);
		Assert.True(animation.IsPlaying("deathAnimation"));
		Assert.Equal("Ragdoll", monster.tag);
		Step();
		Assert.Equal(Monster_States_Cyclop.Death, copied.monster_States);
		Assert.True(copyAnimation.IsPlaying("deathAnimation"));
		// The copy plays the same death clip and sound_clip6.
		Assert.Equal("sound_clip6", Sound(copy));
		NoErrors();
	}

	[Fact]
	public void Faces_a_target_on_its_left_as_the_chase_ends_and_as_the_hit_begins() => FacesOnItsLeft(typeof(Attack_Animals_Cyclop));
}

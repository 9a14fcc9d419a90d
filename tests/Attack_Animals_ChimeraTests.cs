/*
 * Follows a Chimera from spawn at z 12 to death while a client copy matches its state, clip,
 * transform and sound. It checks the bite, the stomp that closes a one-hit combo, and the death's
 * ragdoll tag, sound and layer. The second test checks that it turns toward a player on its left.
 */
using UnityEngine;
using Xunit;

public class Attack_Animals_ChimeraTests : Host
{
	[Fact]
	public void Master_chases_bites_stomps_and_dies_while_the_client_copy_mirrors_it()
	{
		GameObject player = Scene.Build();
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Chimera), new Vector3(0, 0, 12));
		var chimera = monster.GetComponent<Attack_Animals_Chimera>();
		GameObject copy = ClientCopy(monster, typeof(Attack_Animals_Chimera));
		var copied = copy.GetComponent<Attack_Animals_Chimera>();
		var status = player.GetComponent<Characters_Status>();
		Animation animation = monster.GetComponent<Animation>(), copyAnimation = copy.GetComponent<Animation>();

		RunUntil(() => chimera.monster_States == Monster_States_Chimera.Chasing);
		RunUntil(() => chimera.monster_States == Monster_States_Chimera.Attack && animation.IsPlaying(chimera.attackAnimation[chimera.attack_type].name));
		RunUntil(() => status.hp < 100);
		Assert.Equal(90, status.hp);
		// Closing from z 12 to under 2 shows that it ran in before the bite landed for 10.
		Assert.True(monster.transform.position.z < 2);

		Run(0.1f);
		Assert.Equal(chimera.monster_States, copied.monster_States);
		Assert.True(copyAnimation.IsPlaying(animation.clip.name));
		Mirrors(copy, monster, 0.1f);
		Assert.True(copy.GetComponent<AudioSource>().isPlaying);

		// A combo of one hit ends in a stomp, which hits once more.
		RunUntil(() => chimera.monster_States == Monster_States_Chimera.Stomp_Attack && animation.IsPlaying("stomp_AttackAnimation"));
		// hp is read when the stomp clip starts, so the next drop is the stomp's own hit.
		float hp = status.hp;
		RunUntil(() => status.hp < hp);
		Assert.Equal(Monster_States_Chimera.Stomp_Attack, copied.monster_States);
		Assert.True(copyAnimation.IsPlaying("stomp_AttackAnimation"));

		// One hit takes at most 27.
		HitToDeath(monster, copied, 40, 27);
		Assert.Equal(Monster_States_Chimera.Death, chimera.monster_States);
		Assert.Equal(0, chimera.health);
		Assert.True(animation.IsPlaying("deathAnimation"));
		Assert.Equal("Ragdoll", monster.tag);
		Step();
		Assert.Equal(Monster_States_Chimera.Death, copied.monster_States);
		Assert.True(copyAnimation.IsPlaying("deathAnimation"));
		Assert.Equal("sound_clip6", Sound(copy));
		// On death the master takes the Ragdoll tag, and the copy ends on the Ragdoll_No_Eat
		// layer.
		Assert.Equal(LayerMask.NameToLayer("Ragdoll_No_Eat"), copy.layer);
		NoErrors();
	}

	[Fact]
	public void Faces_a_target_on_its_left_as_the_chase_ends_and_as_the_bite_begins() => FacesOnItsLeft(typeof(Attack_Animals_Chimera), 1);
}

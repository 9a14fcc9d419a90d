/*
 * Fights a mummy on the master against a player 12 ahead while a client copy reads its state.
 * After each Step it checks that the copy shows the same state and clip: chase, swing, a 10-point
 * hit, idle and death. The left-facing check is the one the other monsters share.
 */
using UnityEngine;
using Xunit;

public class Attack_Animals_MummyTests : Host
{
	[Fact]
	public void Master_chases_hits_and_dies_while_the_client_copy_mirrors_it()
	{
		GameObject player = Scene.Build();
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Mummy), new Vector3(0, 0, 12));
		var mummy = monster.GetComponent<Attack_Animals_Mummy>();
		GameObject copy = ClientCopy(monster, typeof(Attack_Animals_Mummy));
		var copied = copy.GetComponent<Attack_Animals_Mummy>();
		var status = player.GetComponent<Characters_Status>();

		RunUntil(() => mummy.monster_States == Monster_States_Mummy.Chasing);
		RunUntil(() => mummy.monster_States == Monster_States_Mummy.Attack);
		Step();
		// The swing clip is named by attack_type, so attack_type 2 expects attackAnimation2 on
		// both master and copy.
		string clip = "attackAnimation" + mummy.attack_type;
		Assert.True(Playing(clip, monster));
		Assert.True(Playing(clip, copy));
		Assert.Equal(Monster_States_Mummy.Attack, copied.monster_States);
		Assert.Contains(Sound(copy), new[] { "sound_clip4", "sound_clip5", "sound_clip6" });
		RunUntil(() => status.hp < 100);
		Assert.Equal(90, status.hp);
		// Being more than 1 from its spawn shows the chase walked it toward the player.
		Assert.True((monster.transform.position - new Vector3(0, 0, 12)).magnitude > 1);
		Mirrors(copy, monster);
		// Once the swing is over, the copy falls back to Idle and plays sound_clip0.
		RunUntil(() => copied.monster_States == Monster_States_Mummy.Idle);
		Assert.Equal("sound_clip0", Sound(copy));

		// Each hit is capped at 27.
		HitToDeath(monster, copied, 100, 100);
		Assert.Equal(Monster_States_Mummy.Death, mummy.monster_States);
		Assert.Equal(0, mummy.health);
		Assert.True(Playing("deathAnimation", monster));
		Step();
		Assert.Equal(Monster_States_Mummy.Death, copied.monster_States);
		Assert.True(Playing("deathAnimation", copy));
		Assert.Equal("sound_clip3", Sound(copy));
		NoErrors();
	}

	[Fact]
	public void Faces_a_target_on_its_left_as_the_chase_ends_and_as_the_swing_begins() => FacesOnItsLeft(typeof(Attack_Animals_Mummy));
}

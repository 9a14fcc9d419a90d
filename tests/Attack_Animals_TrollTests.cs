/*
 * Fights a troll on the master with a client copy, counting camera shakes on both sides and
 * logging the messages the troll receives, and checks swings, the stomp, death and the copy's
 * sounds. A second test watches 90 s of fighting to check that combos play consecutive clips and
 * that only a single-clip combo leads to the stomp.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class Attack_Animals_TrollTests : Host
{
	[Fact]
	public void Master_combos_stomps_and_dies_while_the_client_copy_mirrors_it()
	{
		GameObject player = Scene.Build();
		var shake = CameraShake();
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Troll), new Vector3(0, 0, 12));
		var troll = monster.GetComponent<Attack_Animals_Troll>();
		// Heard logs the messages sent to the troll; at death only Death_Boss is expected.
		var probe = monster.AddComponent<Heard>();
		GameObject copy = ClientCopy(monster, typeof(Attack_Animals_Troll));
		var copied = copy.GetComponent<Attack_Animals_Troll>();
		var copyShake = OnClient(CameraShake);
		var status = player.GetComponent<Characters_Status>();

		RunUntil(() => troll.monster_States == Monster_States_Troll.Chasing);
		RunUntil(() => troll.monster_States == Monster_States_Troll.Attack);
		Step();
		Assert.True(Playing("attackAnimation" + troll.attack_type, monster, copy));
		Assert.Equal(Monster_States_Troll.Attack, copied.monster_States);
		Assert.Contains(Sound(copy), new[] { "sound_clip1", "sound_clip2", "sound_clip3", "sound_clip4", "sound_clip5" });
		RunUntil(() => status.hp < 100);
		Assert.Equal(90, status.hp);
		Assert.True((monster.transform.position - new Vector3(0, 0, 12)).magnitude > 1);
		Mirrors(copy, monster);

		RunUntil(() => troll.monster_States == Monster_States_Troll.Stomp_Attack_Ready);
		Step();
		Assert.True(Playing("stomp_Attack_ReadyAnimation", monster, copy));
		Assert.Equal("sound_clip8", Sound(copy));
		// Both stomp clips are set to 2 long, so the hit at half its clip lands 1 s in, inside
		// Run(1.1f) together with the 0.8 s and 1 s shakes.
		troll.stomp_AttackAnimation.length = copied.stomp_AttackAnimation.length = 2;
		RunUntil(() => troll.monster_States == Monster_States_Troll.Stomp_Attack);
		float hp = status.hp;
		// The counts are taken before the stomp, so each side must show exactly one new shake.
		int shakes = shake.Count("Start_Shake"), copyShakes = copyShake.Count("Start_Shake");
		Step();
		// One Step after Stomp_Attack the copy plays sound_clip2; by 1.1 s both sides play
		// sound_clip0.
		Assert.Equal("sound_clip2", Sound(copy));
		// The stomp shakes and booms 0.8 s in, the copy's 1 s after its state arrives, and it hits
		// at half its clip.
		Run(1.1f);
		Assert.True(Playing("stomp_AttackAnimation", monster, copy));
		Assert.Equal(hp - 10, status.hp);
		Assert.Equal(shakes + 1, shake.Count("Start_Shake"));
		Assert.Equal(copyShakes + 1, copyShake.Count("Start_Shake"));
		Assert.Equal("sound_clip0", Sound(monster));
		Assert.Equal("sound_clip0", Sound(copy));

		// Each hit is capped at 27.
		HitToDeath(monster, copied, 100, 100);
		Assert.Equal(Monster_States_Troll.Death, troll.monster_States);
		Assert.Equal(0, troll.health);
		Assert.Equal(new[] { "Death_Boss" }, probe.log);
		Step();
		Assert.Equal(Monster_States_Troll.Death, copied.monster_States);
		Assert.True(Playing("deathAnimation", monster, copy));
		Assert.Equal("sound_clip6", Sound(copy));
		// The dead copy is retagged Ragdoll.
		Assert.Equal("Ragdoll", copy.tag);
		NoErrors();
	}

	[Fact]
	public void Only_a_one_clip_combo_is_followed_by_the_stomp()
	{
		Scene.Build();
		var troll = Scene.Monster(typeof(Attack_Animals_Troll), new Vector3(0, 0, 12)).GetComponent<Attack_Animals_Troll>();
		var was = troll.monster_States;
		var clips = new List<int>();
		var seen = new HashSet<int>();
		for (float t = 0; t < 90; t += Engine.step)
		{
			Step();
			var now = troll.monster_States;
			// A clip is recorded only when it differs from the last one, so frames of the same
			// clip count once: swings 2, 3, 4 record three clips.
			if (now == Monster_States_Troll.Attack && (clips.Count == 0 || clips[^1] != troll.attack_type))
				clips.Add(troll.attack_type);
			if (was == Monster_States_Troll.Attack && now != was)
			{
				// A combo plays consecutive clips; the stomp comes after a single one.
				for (int i = 1; i < clips.Count; i++)
					Assert.Equal(clips[i - 1] + 1, clips[i]);
				Assert.Equal(clips.Count == 1 ? Monster_States_Troll.Stomp_Attack_Ready : Monster_States_Troll.Idle, now);
				// Collects combo lengths; the test needs a one-clip combo and at least one other
				// length within 90 s.
				seen.Add(clips.Count);
				clips.Clear();
			}
			was = now;
		}
		Assert.Contains(1, seen);
		Assert.True(seen.Count > 1);
	}

	[Fact]
	public void Faces_a_target_on_its_left_as_the_chase_ends_and_as_each_swing_begins() => FacesOnItsLeft(typeof(Attack_Animals_Troll));
}

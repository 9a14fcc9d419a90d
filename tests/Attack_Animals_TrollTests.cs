using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class Attack_Animals_TrollTests : Host
{
	class Probe : MonoBehaviour
	{
		public int shakes, deaths;
		void Start_Shake() => shakes++;
		void Death_Boss() => deaths++;
	}

	static string Sound(GameObject go) => go.GetComponent<AudioSource>().clip?.name;

	[Fact]
	public void Master_combos_stomps_and_dies_while_the_client_copy_mirrors_it()
	{
		GameObject player = Scene.Build();
		var shake = GameObject.FindWithTag("CameraShake").AddComponent<Probe>();
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Troll), new Vector3(0, 0, 12));
		var troll = monster.GetComponent<Attack_Animals_Troll>();
		var probe = monster.AddComponent<Probe>();
		GameObject copy = ClientCopy(monster, typeof(Attack_Animals_Troll));
		var copied = copy.GetComponent<Attack_Animals_Troll>();
		Engine.client = 1;
		var copyShake = GameObject.FindWithTag("CameraShake").AddComponent<Probe>();
		Engine.client = 0;
		var status = player.GetComponent<Characters_Status>();
		bool Both(string clip) => monster.GetComponent<Animation>().IsPlaying(clip) && copy.GetComponent<Animation>().IsPlaying(clip);

		RunUntil(() => troll.monster_States == Monster_States_Troll.Chasing);
		RunUntil(() => troll.monster_States == Monster_States_Troll.Attack);
		Step();
		Assert.True(Both("attackAnimation" + troll.attack_type));
		Assert.Equal(Monster_States_Troll.Attack, copied.monster_States);
		Assert.Contains(Sound(copy), new[] { "sound_clip1", "sound_clip2", "sound_clip3", "sound_clip4", "sound_clip5" });
		RunUntil(() => status.hp < 100);
		Assert.Equal(90, status.hp);
		Assert.True((monster.transform.position - new Vector3(0, 0, 12)).magnitude > 1);
		Assert.True((copy.transform.position - monster.transform.position).magnitude < 0.5f);
		Assert.True((copy.transform.forward - monster.transform.forward).magnitude < 0.1f);

		RunUntil(() => troll.monster_States == Monster_States_Troll.Stomp_Attack_Ready);
		Step();
		Assert.True(Both("stomp_Attack_ReadyAnimation"));
		Assert.Equal("sound_clip8", Sound(copy));
		troll.stomp_AttackAnimation.length = copied.stomp_AttackAnimation.length = 2;
		RunUntil(() => troll.monster_States == Monster_States_Troll.Stomp_Attack);
		float hp = status.hp;
		int shakes = shake.shakes, copyShakes = copyShake.shakes;
		Step();
		Assert.Equal("sound_clip2", Sound(copy));
		// The stomp shakes and booms 0.8 s in, the copy's 1 s after its state arrives, and it hits
		// at half its clip.
		Run(1.1f);
		Assert.True(Both("stomp_AttackAnimation"));
		Assert.Equal(hp - 10, status.hp);
		Assert.Equal(shakes + 1, shake.shakes);
		Assert.Equal(copyShakes + 1, copyShake.shakes);
		Assert.Equal("sound_clip0", Sound(monster));
		Assert.Equal("sound_clip0", Sound(copy));

		// Each hit is capped at 27.
		monster.SendMessage("Damage", 100);
		Step();
		Assert.Equal(73, copied.health);
		Engine.client = 1;
		Assert.NotNull(GameObject.Find("BloodEffect(Clone)"));
		Engine.client = 0;
		for (int hit = 0; hit < 3; hit++)
			monster.SendMessage("Damage", 100);
		Assert.Equal(Monster_States_Troll.Death, troll.monster_States);
		Assert.Equal(0, troll.health);
		Assert.Equal(1, probe.deaths);
		Step();
		Assert.Equal(Monster_States_Troll.Death, copied.monster_States);
		Assert.True(Both("deathAnimation"));
		Assert.Equal("sound_clip6", Sound(copy));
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
			if (now == Monster_States_Troll.Attack && (clips.Count == 0 || clips[^1] != troll.attack_type))
				clips.Add(troll.attack_type);
			if (was == Monster_States_Troll.Attack && now != was)
			{
				// A combo plays consecutive clips; the stomp comes after a single one.
				for (int i = 1; i < clips.Count; i++)
					Assert.Equal(clips[i - 1] + 1, clips[i]);
				Assert.Equal(clips.Count == 1 ? Monster_States_Troll.Stomp_Attack_Ready : Monster_States_Troll.Idle, now);
				seen.Add(clips.Count);
				clips.Clear();
			}
			was = now;
		}
		Assert.Contains(1, seen);
		Assert.True(seen.Count > 1);
	}
}

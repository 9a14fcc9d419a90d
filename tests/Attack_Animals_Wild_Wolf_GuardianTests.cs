using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class Attack_Animals_Wild_Wolf_GuardianTests : Host
{
	[Fact]
	public void Master_bites_jumps_and_dissolves_while_the_client_copy_mirrors_it()
	{
		var heard = Fight(typeof(Attack_Animals_Wild_Wolf_Guardian), null);
		Assert.Contains("3:sound_clip1", heard);
	}

	[Fact]
	public void A_bite_spares_a_player_behind_the_wolf()
	{
		GameObject player = Scene.Build();
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Wild_Wolf_Guardian), new Vector3(0, 0, 12));
		var wolf = monster.GetComponent<Attack_Animals_Wild_Wolf_Guardian>();
		RunUntil(() => wolf.status == 3);
		var behind = new GameObject("Player 2") { tag = "Player" };
		var spared = behind.AddComponent<Characters_Status>();
		Prefab.Fill(behind).transform.position = monster.transform.position - monster.transform.forward * 0.5f;
		Player_Info.users_info.Add(behind);
		RunUntil(() => player.GetComponent<Characters_Status>().hp < 100);
		Assert.Equal(100, spared.hp);
	}

	/// <summary>
	/// A guardian wolf's fight on the master, with its client copy reading the stream: it chases and
	/// bites the player, jumps at a player 30 or more away, takes capped hits, dies, dissolves and is
	/// removed. Returns the copy's sounds ("status:clip") and shakes ("status:shake"); atJump gets
	/// the copy while the master's jump clip plays, and the frame runner that records them.
	/// </summary>
	internal static HashSet<string> Fight(Type type, Action<GameObject, Action<Func<bool>>> atJump)
	{
		GameObject player = Scene.Build();
		GameObject monster = Scene.Monster(type, new Vector3(0, 0, 12));
		var wolf = (Attack_Animals_Wild_Wolf_Guardian)monster.GetComponent(type);
		GameObject copy = ClientCopy(monster, type);
		var copied = (Attack_Animals_Wild_Wolf_Guardian)copy.GetComponent(type);
		var shakes = OnClient(CameraShake);
		var status = player.GetComponent<Characters_Status>();
		var heard = new HashSet<string>();
		void Until(Func<bool> condition) => RunUntil(() =>
		{
			var audio = copy ? copy.GetComponent<AudioSource>() : null;
			if (audio && audio.isPlaying)
				heard.Add(copied.status + ":" + audio.clip.name);
			if (shakes.Count("Start_Shake") > 0)
				heard.Add(copied.status + ":shake");
			shakes.log.Clear();
			return condition();
		});

		Until(() => wolf.status == 2);
		Until(() => Playing("attackAnimation0", monster));
		Until(() => status.hp < 100);
		Assert.Equal(90, status.hp);
		Until(() => copied.status == 3);
		Assert.False(copied.isControll);
		Mirrors(copy, monster);
		Assert.True(Playing("attackAnimation0", copy));

		// A player 40 away is leapt at: attack_type 1 from 10.8 away, the jump clip.
		player.transform.position = monster.transform.position + new Vector3(0, 0, 40);
		Until(() => wolf.attack_type == 1);
		Until(() => wolf.status == 3);
		Assert.True((monster.transform.position - player.transform.position).magnitude > 5);
		Until(() => monster.GetComponent<Animation>()["attackAnimation1"].time > 0.6f);
		Assert.True(Playing("attackAnimation1", copy));
		atJump?.Invoke(copy, Until);

		// 50 is capped to 27 a hit; the copy bleeds.
		monster.SendMessage("Damage", 50);
		Step();
		Assert.Equal(73, wolf.health);
		Assert.Equal(73, copied.health);
		Assert.NotNull(OnClient(() => GameObject.Find("BloodEffect(Clone)")));
		for (int hit = 0; hit < 3; hit++)
			monster.SendMessage("Damage", 50);
		Assert.Equal(0, wolf.health);
		Assert.Equal(-99, wolf.status);
		Step();
		Assert.Equal(-99, copied.status);
		Assert.True(Playing("deathAnimation", copy));
		Until(() => wolf.dissolve.enabled);
		Until(() => monster == null);
		Assert.True(wolf.check_time < 60);
		Assert.True(copy == null);
		NoErrors();
		return heard;
	}
}

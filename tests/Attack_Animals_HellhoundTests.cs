/*
 * Checks the hellhound, which stays inert until a Hell_Controller starts it. The host's status
 * number moves through 2 and 3 as it runs and bites, and a client copy follows its clips, sounds,
 * tag, health and death. The second test checks that it turns toward a player on its left as a
 * swing begins.
 */
using UnityEngine;
using Xunit;

public class Attack_Animals_HellhoundTests : Host
{
	[Fact]
	public void Started_by_the_controller_it_chases_bites_and_dies_while_the_client_copy_mirrors_it()
	{
		GameObject player = Scene.Build();
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Hellhound), new Vector3(0, 0, 12));
		var hound = monster.GetComponent<Attack_Animals_Hellhound>();
		// Its swing picks from attackAnimation_Ex; the copy sounds a bite only for the clip named attackAnimation.
		hound.attackAnimation_Ex = new[] { hound.attackAnimation };
		var heard = monster.AddComponent<Heard>();
		GameObject copy = ClientCopy(monster, typeof(Attack_Animals_Hellhound));
		var copied = copy.GetComponent<Attack_Animals_Hellhound>();
		var status = player.GetComponent<Characters_Status>();

		// Until the raid starts it neither moves nor takes damage.
		Run(4);
		hound.Damage(50);
		Assert.Equal(100, hound.health);
		Assert.Equal(new Vector3(0, 0, 12), monster.transform.position);
		new GameObject("Hell_Controller").AddComponent<Hell_Controller>().Create_Hellhound();
		Step();
		// Create_Hellhound reaches the copy as well, which has start_flag and the EnemyWolf tag
		// after one Step.
		Assert.True(copied.start_flag);
		Assert.Equal("EnemyWolf", copy.tag);

		RunUntil(() => hound.status == 2);
		Step();
		Assert.True(Playing("runAnimation", copy));
		RunUntil(() => hound.status == 3);
		RunUntil(() => Playing("attackAnimation", monster));
		Step();
		Assert.True(Playing("attackAnimation", copy));
		Assert.Equal("sound_clip0", Sound(copy));
		RunUntil(() => status.hp < 100);
		Assert.Equal(90, status.hp);
		Mirrors(copy, monster);
		// Status returns to 0 after the bite, before damage is tested.
		RunUntil(() => hound.status == 0);

		// Hits are capped at 27.
		hound.Damage(50);
		Step();
		Assert.Equal(73, copied.health);
		Assert.NotNull(OnClient(() => GameObject.Find("BloodEffect(Clone)")));
		for (int hit = 0; hit < 3; hit++)
			hound.Damage(27);
		// 100 is capped to 73, then 46, 19 and below zero: status -99 marks death, and health is
		// held at 0.
		Assert.Equal(-99, hound.status);
		Assert.Equal(0, hound.health);
		Assert.Equal(new[] { "Death_Boss" }, heard.log);
		Step();
		Assert.True(Playing("deathAnimation", copy));
		Assert.Equal(-99, copied.status);
		Assert.Equal("Ragdoll", copy.tag);
		Assert.Equal("sound_clip1", Sound(copy));
		Run(3);
		Assert.True(monster == null);
		Assert.True(copy == null);
		NoErrors();
	}

	[Fact]
	public void Faces_a_target_on_its_left_as_a_swing_begins()
	{
		GameObject player = Scene.Build();
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Hellhound), new Vector3(0, 0, 12));
		var hound = monster.GetComponent<Attack_Animals_Hellhound>();
		new GameObject("Hell_Controller").AddComponent<Hell_Controller>().Create_Hellhound();
		RunUntil(() => hound.status == 3);

		// With attack_time at 0, the next Step begins a swing at once.
		hound.attack_time = 0;
		OnItsLeft(player, monster, 0.6f);
		Step();
		Assert.True(Playing(hound.attackAnimation.name, monster));
		Assert.InRange(Yaw(monster, player.transform.position), -1, 1);
	}
}

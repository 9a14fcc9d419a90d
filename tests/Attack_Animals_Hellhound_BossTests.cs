/*
 * Tests the hellhound boss. On standby it ignores damage; once the controller calls it, its status
 * runs from 0 through 1, 2 and 3 on to 8 as it leaps, lands and attacks, and the client copy
 * mirrors its status, clips, sounds and shader. A ground box and a raycast mask limited to the
 * Default layer let its landing ray find ground. One test places bosses at different heights and
 * off the ground to time their landings.
 */
using UnityEngine;
using Xunit;

public class Attack_Animals_Hellhound_BossTests : Host
{
	/// <summary>The boss's skin: the renderer whose shader Change_Shader switches (0 solid, 1 transparent).</summary>
	static Renderer Skin(GameObject boss) => boss.GetComponentInChildren(typeof(Change_Shader)).GetComponent<Renderer>();

	static GameObject Boss(Vector3 position)
	{
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Hellhound_Boss), position);
		monster.tag = "Fantasy_AttackAnimal";
		// Only the Default layer is in the mask; the ground object, being new, is on layer 0,
		// which is Default, so the ray can meet it.
		monster.GetComponent<Attack_Animals_Hellhound_Boss>().raycastMask = 1 << LayerMask.NameToLayer("Default");
		return monster;
	}

	/// <summary>
	/// The box is centred at y -0.5 with height 1, so its top face lies at y 0 and it spans x and z
	/// from -20 to 20.
	/// </summary>
	static void Ground() => new GameObject("ground") { transform = { position = new Vector3(0, -0.5f, 0) } }.AddComponent<BoxCollider>().size = new Vector3(40, 1, 40);

	[Fact]
	public void Called_by_the_controller_it_leaps_lands_chases_bites_turns_transparent_and_dies_while_the_client_copy_mirrors_it()
	{
		GameObject player = Scene.Build();
		var shake = CameraShake();
		Ground();
		GameObject monster = Boss(new Vector3(0, 0, 12));
		var boss = monster.GetComponent<Attack_Animals_Hellhound_Boss>();
		var heard = monster.AddComponent<Heard>();
		var skin = Skin(monster);
		GameObject copy = ClientCopy(monster, typeof(Attack_Animals_Hellhound_Boss));
		var copied = copy.GetComponent<Attack_Animals_Hellhound_Boss>();
		// The copy's skin and shake are fetched while Engine.client is 1, so they belong to the
		// client copy.
		Engine.client = 1;
		var copySkin = Skin(copy);
		var copyShake = CameraShake();
		Engine.client = 0;
		var status = player.GetComponent<Characters_Status>();

		// On standby it takes no damage.
		Run(1);
		boss.Damage(50);
		Assert.Equal(100, boss.health);
		Assert.Equal("standbyAnimation", monster.GetComponent<Animation>().clip.name);
		new GameObject("Hell_Controller").AddComponent<Hell_Controller>().Create_Hellhound_Boss();
		Assert.Equal(0, boss.status);
		RunUntil(() => Playing("jumpAnimation0", monster), 0.1f);
		Step();
		Assert.Equal(1, copied.status);
		Assert.Equal("sound_clip1", Sound(copy));

		// It leaps, and lands once the ground ray meets the ground, a second into the air.
		RunUntil(() => boss.status == 2);
		Assert.True(monster.GetComponent<Rigidbody>().velocity.y > 0);
		float leap = Time.time;
		RunUntil(() => boss.status == 3);
		Assert.InRange(Time.time - leap, 1, 1.1f);
		Step();
		Assert.Equal(new[] { "Start_Shake" }, copyShake.log);
		Assert.Equal("sound_clip0", Sound(copy));
		RunUntil(() => shake.log.Count == 1, 1.1f);
		RunUntil(() => boss.status == 4);
		RunUntil(() => boss.status == 7);
		Step();
		Assert.True(copy.GetComponent<AudioSource>().loop);
		RunUntil(() => boss.status == 8);
		RunUntil(() => status.hp < 100);
		Assert.Equal(90, status.hp);
		Assert.Equal("attackAnimation" + boss.attack_type, monster.GetComponent<Animation>().clip.name);
		Assert.True(copy.GetComponent<Animation>().IsPlaying(monster.GetComponent<Animation>().clip.name));
		Mirrors(copy, monster);

		// Hits are capped at 27; at half health it turns transparent and takes no damage for 20 s.
		boss.Damage(50);
		boss.Damage(50);
		Step();
		Assert.Equal(46, copied.health);
		Assert.NotNull(OnClient(() => GameObject.Find("BloodEffect(Clone)")));
		Assert.Equal("shaders1", skin.material.shader.name);
		Assert.Equal("shaders1", copySkin.material.shader.name);
		boss.Damage(27);
		Assert.Equal(46, boss.health);
		Run(20.5f);
		Assert.Equal("shaders0", skin.material.shader.name);
		Assert.Equal("shaders0", copySkin.material.shader.name);

		// After 20.5 s it is solid again and takes damage: 46 becomes 19, then 0 with status -99.
		boss.Damage(27);
		boss.Damage(27);
		Assert.Equal(-99, boss.status);
		Assert.Equal(0, boss.health);
		Assert.Equal(new[] { "Death_Boss" }, heard.log);
		Assert.Equal("Ragdoll", monster.tag);
		Step();
		Assert.Equal(-99, copied.status);
		Assert.True(Playing("deathAnimation", copy));
		Assert.Equal("sound_clip2", Sound(copy));
		Assert.Equal("Ragdoll", copy.tag);
		NoErrors();
	}

	[Fact]
	public void Lands_when_its_ray_meets_ground_within_a_unit_and_without_ground_after_three_seconds()
	{
		Scene.Build();
		Ground();
		// Placed 0.5 above the ground's top face, so its ray meets ground within a unit.
		var over = Boss(new Vector3(0, 0.5f, 12)).GetComponent<Attack_Animals_Hellhound_Boss>();
		// Placed 1.5 above the ground, beyond a unit, so this one lands only after three seconds.
		var high = Boss(new Vector3(5, 1.5f, 12)).GetComponent<Attack_Animals_Hellhound_Boss>();
		// x 30 lies outside the ground's span of -20 to 20, so its ray finds no ground.
		var off = Boss(new Vector3(30, 0, 12)).GetComponent<Attack_Animals_Hellhound_Boss>();
		over.status = high.status = off.status = 0;
		RunUntil(() => over.status == 2);
		// 1.1 s after the first boss reaches status 2 it has landed, while the other two stay at 2
		// until 2 more seconds have passed.
		Run(1.1f);
		Assert.Equal(3, over.status);
		Assert.Equal(2, high.status);
		Assert.Equal(2, off.status);
		Run(2);
		Assert.Equal(3, high.status);
		Assert.Equal(3, off.status);
		NoErrors();
	}

	[Fact]
	public void Faces_a_target_on_its_left_as_a_butt_begins()
	{
		GameObject player = Scene.Build();
		GameObject monster = Boss(new Vector3(0, 0, 12));
		var boss = monster.GetComponent<Attack_Animals_Hellhound_Boss>();
		new GameObject("Hell_Controller").AddComponent<Hell_Controller>().Create_Hellhound_Boss();
		RunUntil(() => boss.status == 8);

		OnItsLeft(player, monster, 0.6f);
		Step();
		Assert.True(Playing("attackAnimation" + boss.attack_type, monster));
		Assert.InRange(Yaw(monster, player.transform.position), -1, 1);
	}
}

/*
 * Follows a Fishman as it switches between land and water. It bites on land, two hits send it
 * jumping into the water, where monster_pattern is 1 and it uses swim clips and attack type 2, and
 * then it gets out again. It is killed back on land. The second test checks the damage rules: the
 * cap of 27, no damage while changing element, and no death in water.
 */
using UnityEngine;
using Xunit;

public class Attack_Animals_FishmanTests : Host
{
	[Fact]
	public void Chases_bites_jumps_to_water_swims_back_out_and_dies_on_land()
	{
		GameObject player = Scene.Build();
		var shake = CameraShake();
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Fishman), new Vector3(0, 0, 12));
		var fishman = monster.GetComponent<Attack_Animals_Fishman>();
		fishman.swim_attack_count = 2;
		fishman.swim_attack_time = 10;
		var heard = monster.AddComponent<Heard>();
		var status = player.GetComponent<Characters_Status>();
		var animation = monster.GetComponent<Animation>();

		RunUntil(() => fishman.monster_States == Monster_States.Chasing);
		RunUntil(() => animation.IsPlaying("runAnimation"));
		RunUntil(() => fishman.monster_States == Monster_States.Attack);
		Step();
		Assert.True(animation.IsPlaying("attackAnimation" + fishman.attack_type));
		// Land bites use attack_type 0 or 1, and the swim attack uses 2.
		Assert.True(fishman.attack_type < 2);
		RunUntil(() => status.hp < 100);
		Assert.Equal(90, status.hp);
		Assert.True(monster.transform.position.z < 1.5f);

		// Enough hits on land send it into the water.
		RunUntil(() => fishman.monster_States == Monster_States.Idle);
		// Two 1-point hits while Idle on land are enough to put it in Jump_to_Water by the next
		// frame.
		monster.SendMessage("Damage", 1);
		monster.SendMessage("Damage", 1);
		Step();
		Assert.Equal(Monster_States.Jump_to_Water, fishman.monster_States);
		RunUntil(() => animation.IsPlaying("jump_to_water_Animation"), 0.05f);
		RunUntil(() => shake.log.Count > 0);
		Assert.Equal("sound_clip0", Sound(monster));
		RunUntil(() => fishman.monster_States == Monster_States.Idle);
		// monster_pattern is 1 in the water and returns to 0 after Water_Get_Out.
		Assert.Equal(1, fishman.monster_pattern);
		RunUntil(() => animation.IsPlaying("idleAnimation_swim"), 0.05f);
		RunUntil(() => animation.IsPlaying("runAnimation_swim"));
		RunUntil(() => fishman.monster_States == Monster_States.Attack);
		Assert.Equal(2, fishman.attack_type);
		RunUntil(() => status.hp < 90);

		RunUntil(() => fishman.monster_States == Monster_States.Water_Get_Out);
		Step();
		Assert.Equal(0, fishman.monster_pattern);
		Assert.True(animation.IsPlaying("water_Get_Out_Animation"));
		RunUntil(() => fishman.monster_States == Monster_States.Idle && animation.IsPlaying("idleAnimation"));

		// Four hits, each capped at 27, remove up to 108, more than the health left after the two
		// 1-point hits.
		for (int hit = 0; hit < 4; hit++)
			monster.SendMessage("Damage", 30);
		Assert.Equal(Monster_States.Death, fishman.monster_States);
		Assert.Equal(0, fishman.health);
		Assert.Equal(new[] { "Death_Boss" }, heard.log);
		Assert.True(animation.IsPlaying("deathAnimation"));
		Assert.Equal("Ragdoll", monster.tag);
		Assert.NotNull(GameObject.Find("BloodEffect(Clone)"));
		// The body turns kinematic within 4.1 s of death.
		RunUntil(() => monster.GetComponent<Rigidbody>().isKinematic, 4.1f);
		NoErrors();
	}

	[Fact]
	public void Damage_is_capped_skipped_while_changing_element_and_never_kills_in_water()
	{
		Scene.Build();
		var fishman = Scene.Monster(typeof(Attack_Animals_Fishman), Vector3.zero).GetComponent<Attack_Animals_Fishman>();
		Step();
		fishman.Damage(40);
		// The hit of 40 is capped at 27, so 100 falls to 73.
		Assert.Equal(73, fishman.health);
		fishman.monster_States = Monster_States.Jump_to_Water;
		fishman.Damage(10);
		fishman.monster_States = Monster_States.Water_Get_Out;
		fishman.Damage(10);
		// Neither Jump_to_Water nor Water_Get_Out takes damage, so health is still 73.
		Assert.Equal(73, fishman.health);
		fishman.monster_States = Monster_States.Chasing;
		fishman.monster_pattern = 1;
		for (int hit = 0; hit < 3; hit++)
			fishman.Damage(27);
		// 73 - 81 would be -8, but in water health stops at 1 and it keeps chasing.
		Assert.Equal(1, fishman.health);
		Assert.Equal(Monster_States.Chasing, fishman.monster_States);
	}
}

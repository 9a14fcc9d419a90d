/*
 * Drives the gargoyle through whole fights in a built scene and checks its states, clips, sounds
 * and damage. The long test follows one run from chase to take-off, air strike, landing bite,
 * eating a body dropped near it once it is Idle, and death, each wait keyed to the state the
 * previous one leads to. The second test sets states directly to see which of them let damage
 * through. The third checks that it turns to face a player moved to its left.
 */
using UnityEngine;
using Xunit;

public class Attack_Animals_GargoyleTests : Host
{
	/// <summary>A player's ragdoll on the ground, with the catch point a hunter's hinge holds.</summary>
	static GameObject Body(Vector3 position)
	{
		// The test later checks that this layer has become Ragdoll_No_Eat once the gargoyle starts
		// eating.
		var body = new GameObject("Ragdoll_Player") { tag = "Ragdoll", layer = LayerMask.NameToLayer("Ragdoll") };
		body.transform.position = position;
		body.AddComponent<Ragdoll_Player>();
		body.AddComponent<Rigidbody>();
		// The catch point shares the body's layer and has its own Rigidbody, which is the body the
		// hinge is expected to connect to during Eating.
		var point = new GameObject("CatchPoint") { layer = body.layer, transform = { parent = body.transform } };
		point.AddComponent<CatchPoint>();
		point.AddComponent<Rigidbody>();
		return body;
	}

	[Fact]
	public void Chases_takes_off_strikes_from_the_air_lands_bites_eats_a_body_and_dies()
	{
		GameObject player = Scene.Build();
		player.transform.position = new Vector3(2, 0, 0);
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Gargoyle), new Vector3(0, 0, 12));
		var gargoyle = monster.GetComponent<Attack_Animals_Gargoyle>();
		var hinge = monster.AddComponent<HingeJoint>();
		var heard = monster.AddComponent<Heard>();
		gargoyle.fly_attack_delay = 4;
		gargoyle.fly_attack_time = 6;
		gargoyle.eat_time = 1;
		var status = player.GetComponent<Characters_Status>();
		var animation = monster.GetComponent<Animation>();
		var sound = monster.GetComponent<AudioSource>();

		RunUntil(() => animation.IsPlaying("runAnimation"));
		Assert.Equal(Monster_States_Gargoyle.Chasing, gargoyle.monster_States);
		RunUntil(() => gargoyle.monster_States == Monster_States_Gargoyle.Legs_to_Air);
		// The monster starts at z 12 and the player stands at z 0, so z above 2 shows it leaves
		// the ground before closing in.
		Assert.True(monster.transform.position.z > 2);
		RunUntil(() => animation.IsPlaying("jump_to_water_Animation"), 0.05f);
		RunUntil(() => gargoyle.monster_States == Monster_States_Gargoyle.Flying_Target);
		Assert.Equal("sound_clip0", sound.clip.name);
		Assert.True(sound.loop);
		RunUntil(() => animation.IsPlaying("flying_Animation"));
		RunUntil(() => gargoyle.monster_States == Monster_States_Gargoyle.Flying_Attack);
		// Air strikes use a nonzero attack_type and the landed bite below uses 0, so the two hits
		// can be told apart by clip name.
		Assert.NotEqual(0, gargoyle.attack_type);
		RunUntil(() => animation.IsPlaying("attackAnimation" + gargoyle.attack_type), 0.05f);
		RunUntil(() => status.hp < 100);
		// Each hit costs the player 10 of 100 hp.
		Assert.Equal(90, status.hp);
		RunUntil(() => gargoyle.monster_States == Monster_States_Gargoyle.Legs_to_Landing);
		RunUntil(() => animation.IsPlaying("water_Get_Out_Animation"), 0.05f);

		float hp = status.hp;
		RunUntil(() => gargoyle.monster_States == Monster_States_Gargoyle.Attack);
		Assert.Equal(0, gargoyle.attack_type);
		RunUntil(() => animation.IsPlaying("attackAnimation0"), 0.05f);
		RunUntil(() => status.hp < hp);
		Assert.Equal(hp - 10, status.hp);

		// A body left on the ground is found from Idle, dragged by the hinge and eaten.
		RunUntil(() => gargoyle.monster_States == Monster_States_Gargoyle.Idle);
		GameObject body = Body(monster.transform.position + new Vector3(0, 0, -6));
		var eaten = body.AddComponent<Heard>();
		RunUntil(() => gargoyle.monster_States == Monster_States_Gargoyle.Eat_Chasing);
		Assert.False(monster.GetComponent<Rigidbody>().isKinematic);
		RunUntil(() => gargoyle.monster_States == Monster_States_Gargoyle.Eating);
		Assert.Equal(body.GetComponentInChildren(typeof(CatchPoint)).GetComponent<Rigidbody>(), hinge.connectedBody);
		Assert.Equal(LayerMask.NameToLayer("Ragdoll_No_Eat"), body.layer);
		// Heard records the messages the body receives: Set_Hunter with the gargoyle's name
		// arrives on the catch, and Set_Destroy has been added by the time it is Idle again.
		Assert.Equal(new[] { "Set_Hunter Attack_Animals_Gargoyle" }, eaten.log);
		Assert.Equal("sound_clip6", sound.clip.name);
		RunUntil(() => animation.IsPlaying("eatingAnimation"), 0.05f);
		RunUntil(() => gargoyle.monster_States == Monster_States_Gargoyle.Idle, 10);
		Assert.Equal(new[] { "Set_Hunter Attack_Animals_Gargoyle", "Set_Destroy" }, eaten.log);

		// The cap of 27 per hit turns 40 into 27, so 100 becomes 73; three more hits of 27 give
		// 46, 19 and then -8, which ends at 0 with Death.
		monster.SendMessage("Damage", 40);
		Assert.Equal(73, gargoyle.health);
		Assert.NotNull(GameObject.Find("BloodEffect(Clone)"));
		for (int hit = 0; hit < 3; hit++)
			monster.SendMessage("Damage", 27);
		Assert.Equal(Monster_States_Gargoyle.Death, gargoyle.monster_States);
		Assert.Equal(0, gargoyle.health);
		Assert.Equal(new[] { "Death_Boss" }, heard.log);
		Assert.Equal("sound_clip5", sound.clip.name);
		Assert.True(animation.IsPlaying("deathAnimation"));
		Assert.Equal(LayerMask.NameToLayer("Ragdoll_No_Eat"), monster.layer);
		NoErrors();
	}

	[Fact]
	public void Damage_is_capped_skipped_while_flying_but_not_striking_and_never_kills_while_eating()
	{
		Scene.Build();
		var gargoyle = Scene.Monster(typeof(Attack_Animals_Gargoyle), Vector3.zero).GetComponent<Attack_Animals_Gargoyle>();
		Step();
		gargoyle.Damage(40);
		Assert.Equal(73, gargoyle.health);
		// Take-off, flight toward the target and landing ignore damage, while Flying_Attack, the
		// strike itself, takes it, so 73 becomes 63.
		foreach (var state in new[] { Monster_States_Gargoyle.Legs_to_Air, Monster_States_Gargoyle.Flying_Target, Monster_States_Gargoyle.Legs_to_Landing })
		{
			gargoyle.monster_States = state;
			gargoyle.Damage(10);
		}
		Assert.Equal(73, gargoyle.health);
		gargoyle.monster_States = Monster_States_Gargoyle.Flying_Attack;
		gargoyle.Damage(10);
		Assert.Equal(63, gargoyle.health);
		gargoyle.monster_States = Monster_States_Gargoyle.Eating;
		// While Eating, 63 less three hits of 27 would reach -18, but health stops at 1 and the
		// state stays Eating.
		for (int hit = 0; hit < 3; hit++)
			gargoyle.Damage(27);
		Assert.Equal(1, gargoyle.health);
		Assert.Equal(Monster_States_Gargoyle.Eating, gargoyle.monster_States);
	}

	[Fact]
	public void Faces_a_target_on_its_left_as_the_chase_ends_as_the_bite_begins_and_as_the_flight_ends()
	{
		// FacesOnItsLeft hands back the gargoyle, which this test then takes through a flight.
		var gargoyle = (Attack_Animals_Gargoyle)FacesOnItsLeft(typeof(Attack_Animals_Gargoyle));
		GameObject monster = gargoyle.gameObject, player = GameObject.FindWithTag("Player");

		// The next chase takes off at once.
		gargoyle.fly_attack_delay = 0;
		player.transform.position = monster.transform.position + new Vector3(0, 0, 10);
		RunUntil(() => gargoyle.monster_States == Monster_States_Gargoyle.Flying_Target);
		// The player is moved to its left just before the flight ends; one Step later it has
		// switched to Flying_Attack and turned toward the player.
		OnItsLeft(player, monster, 0.6f);
		Step();
		Assert.Equal(Monster_States_Gargoyle.Flying_Attack, gargoyle.monster_States);
		Assert.InRange(Yaw(monster, player.transform.position), -1, 1);
	}
}

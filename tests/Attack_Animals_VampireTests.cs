/*
 * Runs a vampire on the master with a client copy through attack, stomp, charge, invisibility at
 * half health and death. Along the way it watches both bodies' shaders through Change_Shader and
 * the client's camera shakes. A separate test reads the ignored layer pairs from Physics by
 * reflection to show that a death during the charge clears them.
 */
using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;

public class Attack_Animals_VampireTests : Host
{
	/// <summary>The body the prefab carries: a child whose renderer Change_Shader switches.</summary>
	static Renderer Body(GameObject monster) => monster.GetComponentInChildren(typeof(Change_Shader)).GetComponent<Renderer>();

	[Fact]
	public void Master_attacks_stomps_charges_turns_invisible_and_dies_while_the_client_copy_mirrors_it()
	{
		GameObject player = Scene.Build();
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Vampire), new Vector3(0, 0, 12));
		var vampire = monster.GetComponent<Attack_Animals_Vampire>();
		vampire.running_attack_time = 10;
		Renderer body = Body(monster);
		GameObject copy = ClientCopy(monster, typeof(Attack_Animals_Vampire));
		var copied = copy.GetComponent<Attack_Animals_Vampire>();
		// Client 1 is set so the copy's body and the shake probe come from the client side, then
		// back to 0 for the master.
		Engine.client = 1;
		Renderer copyBody = Body(copy);
		var shakes = CameraShake();
		Engine.client = 0;
		var status = player.GetComponent<Characters_Status>();
		var animation = monster.GetComponent<Animation>();

		RunUntil(() => vampire.monster_States == Monster_States_Vampire.Chasing);
		RunUntil(() => vampire.monster_States == Monster_States_Vampire.Attack);
		RunUntil(() => status.hp < 100);
		Assert.Equal(90, status.hp);
		Assert.StartsWith("attackAnimation", animation.clip.name);
		Assert.Equal(Monster_States_Vampire.Attack, copied.monster_States);
		Assert.True(Playing(animation.clip.name, copy));
		// The copy sits within 0.5 of the master, so its position follows.
		Assert.True((copy.transform.position - monster.transform.position).magnitude < 0.5f);

		// One swing of the combo is followed by the stomp, which the copy's camera feels a second in.
		RunUntil(() => vampire.monster_States == Monster_States_Vampire.Stomp_Attack);
		// Cleared at the stomp's start so only this stomp's shake counts.
		shakes.log.Clear();
		Step();
		Assert.True(animation.IsPlaying("stomp_AttackAnimation"));
		Assert.Equal(Monster_States_Vampire.Stomp_Attack, copied.monster_States);
		RunUntil(() => shakes.Count("Start_Shake") > 0, 1.1f);

		// Chasing a player 12 away after running_attack_time turns into the charge.
		player.transform.position = monster.transform.position + new Vector3(0, 0, 12);
		RunUntil(() => vampire.monster_States == Monster_States_Vampire.Running_Attack);
		float hp = status.hp;
		Step();
		Assert.True(animation.IsPlaying("running_AttackAnimation"));
		Assert.Equal(Monster_States_Vampire.Running_Attack, copied.monster_States);
		RunUntil(() => status.hp < hp);

		// 50 is capped to 27 a hit; at half health it turns invisible for 10 s and takes no hits.
		monster.SendMessage("Damage", 50);
		monster.SendMessage("Damage", 50);
		// Two capped hits: 100 - 27 - 27 = 46.
		Assert.Equal(46, vampire.health);
		// Two Steps pass before the copy's health and shader are read.
		Step();
		Step();
		Assert.Equal(46, copied.health);
		// Once invisible, both bodies are on shaders[1].
		Assert.Same(body.GetComponent<Change_Shader>().shaders[1], body.material.shader);
		Assert.Same(copyBody.GetComponent<Change_Shader>().shaders[1], copyBody.material.shader);
		monster.SendMessage("Damage", 50);
		// A third hit while invisible leaves 46.
		Assert.Equal(46, vampire.health);
		RunUntil(() => vampire.transparent_state == 2);
		Step();
		// With transparent_state 2 both bodies are back on shaders[0].
		Assert.Same(body.GetComponent<Change_Shader>().shaders[0], body.material.shader);
		Assert.Same(copyBody.GetComponent<Change_Shader>().shaders[0], copyBody.material.shader);
		monster.SendMessage("Damage", 50);
		monster.SendMessage("Damage", 50);
		// 46 - 27 = 19, then 19 - 27 ends at 0.
		Assert.Equal(0, vampire.health);
		Assert.Equal(Monster_States_Vampire.Death, vampire.monster_States);
		Step();
		Assert.Equal(Monster_States_Vampire.Death, copied.monster_States);
		Assert.True(animation.IsPlaying("deathAnimation"));
		Assert.True(Playing("deathAnimation", copy));
		// The death's BloodEffect is looked up on the client.
		Assert.NotNull(OnClient(() => GameObject.Find("BloodEffect(Clone)")));
		NoErrors();
	}

	[Fact]
	public void Faces_a_target_on_its_left_as_the_chase_ends_and_as_a_swing_begins() => FacesOnItsLeft(typeof(Attack_Animals_Vampire));

	[Fact]
	public void Killed_in_its_charge_it_lets_players_collide_with_its_layer_again()
	{
		Scene.Build();
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Vampire), new Vector3(0, 0, 12));
		var vampire = monster.GetComponent<Attack_Animals_Vampire>();
		// With running_attack_time 0, time does not hold the charge back.
		vampire.running_attack_time = 0;
		RunUntil(() => vampire.monster_States == Monster_States_Vampire.Running_Attack);
		// The layer pairs whose collisions the stand-in ignores.
		var ignored = (IEnumerable)typeof(Physics).GetField("ignored", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		// During the charge at least one layer pair is ignored.
		Assert.NotEmpty(ignored);
		// Four hits of 27 take 100 to 0: 73, 46, 19, 0.
		for (int hit = 0; hit < 4; hit++)
			monster.SendMessage("Damage", 50);
		Assert.Equal(Monster_States_Vampire.Death, vampire.monster_States);
		// After death no pair remains ignored.
		Assert.Empty(ignored);
	}
}

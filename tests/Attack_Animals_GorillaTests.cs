/*
 * Tests the gorilla against a player and a client copy, and holds two helpers shared with the King
 * Kong tests. WakesAndHits takes readied apes through the range trigger to a first landed hit.
 * Eats drops a player's body beside an idle ape and checks that it is held and eaten. Both helpers
 * read states through Scene.State, so either ape type can be passed in.
 */
using System;
using UnityEngine;
using Xunit;
using S = Monster_States_Gorilla;

public class Attack_Animals_GorillaTests : Host
{
	[Fact]
	public void Woken_by_its_range_it_chases_hits_eats_a_body_and_dies_while_the_client_copy_mirrors_it()
	{
		GameObject player = Scene.Build();
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Gorilla), new Vector3(0, 0, 12));
		var ape = monster.GetComponent<Attack_Animals_Gorilla>();
		var heard = monster.AddComponent<Heard>();
		var hinge = new GameObject("hand") { transform = { parent = monster.transform } }.AddComponent<HingeJoint>();
		// The King Kong stands 300 units away from the player, yet the range trigger still wakes
		// it along with the gorilla.
		var king = Scene.Monster(typeof(Attack_Animals_Gorilla_KingKong), new Vector3(0, 0, 300)).GetComponent<Attack_Animals_Gorilla_KingKong>();
		ape.monster_States = king.monster_States = S.Ready;
		ape.eat_time = 10;
		var copied = ClientCopy(monster, typeof(Attack_Animals_Gorilla)).GetComponent<Attack_Animals_Gorilla>();

		WakesAndHits(player, copied, ape, king);
		Eats(ape, copied, hinge);

		// Hits are capped at 27; while it eats none kills it.
		ape.Damage(50);
		Step();
		Assert.Equal(73, ape.health);
		Assert.Equal(73, copied.health);
		Assert.NotNull(OnClient(() => GameObject.Find("BloodEffect(Clone)")));
		// 73 less three hits of 27 would reach -8, but while it eats health stops at 1.
		for (int hit = 0; hit < 3; hit++)
			ape.Damage(27);
		Assert.Equal(1, ape.health);
		RunUntil(() => ape.monster_States == S.Idle, 11);
		Assert.False(ape.BloodEffect2.activeSelf);

		// Back in Idle, a health of 1 gives way to any hit: 5 takes it to 0 and to Death.
		ape.Damage(5);
		Assert.Equal(S.Death, ape.monster_States);
		Assert.Equal(0, ape.health);
		Assert.Equal(new[] { "Last_Damage" }, heard.log);
		Assert.Equal("Ragdoll", monster.tag);
		Step();
		Assert.Equal(S.Death, copied.monster_States);
		Assert.Equal("deathAnimation", copied.GetComponent<Animation>().clip.name);
		Assert.Equal("Ragdoll", copied.tag);
		// Sound 0 on the copy is checked only after 2.5 s have passed since the death.
		Run(2.5f);
		Assert.Equal("sound_clip0", Sound(copied));
		NoErrors();
	}

	[Theory]
	[InlineData(typeof(Attack_Animals_Gorilla))]
	[InlineData(typeof(Attack_Animals_Gorilla_KingKong))]
	public void Faces_a_target_on_its_left_as_the_chase_ends_and_as_the_swing_begins(Type type) => FacesOnItsLeft(type);

	/// <summary>
	/// Readied apes stay put until the range meets the player, then all wake; the first chases and hits
	/// the player, its copy mirroring the swing.
	/// </summary>
	internal static void WakesAndHits(GameObject player, Component copied, params Component[] apes)
	{
		GameObject monster = apes[0].gameObject;
		var status = player.GetComponent<Characters_Status>();
		Run(1);
		Assert.Equal("readyAnimation", monster.GetComponent<Animation>().clip.name);
		Assert.Equal(new Vector3(0, 0, 12), monster.transform.position);
		// Gorilla_Range sits on its own object, not under any ape, and entering it wakes every ape
		// passed in, even a far one.
		new GameObject("range").AddComponent<Gorilla_Range>().OnTriggerEnter(player.GetComponent<Collider>());
		Assert.All(apes, ape => Assert.Equal(S.Idle, Scene.State(ape)));

		RunUntil(() => S.Chasing.Equals(Scene.State(apes[0])));
		RunUntil(() => Playing("attackAnimation0", monster));
		Step();
		// The copy reaches Attack one Step after the host's clip starts, with sound 5.
		Assert.Equal(S.Attack, Scene.State(copied));
		Assert.Equal("sound_clip5", Sound(copied));
		RunUntil(() => status.hp < 100);
		Assert.Equal(90, status.hp);
		Mirrors(copied.gameObject, monster);
	}

	/// <summary>A player's body lying near by: hungry and idle, the ape walks to it, holds it by its catch point in its hand and eats it, and so does its copy.</summary>
	internal static void Eats(Component ape, Component copied, HingeJoint hand)
	{
		GameObject monster = ape.gameObject;
		var body = new GameObject("body");
		body.AddComponent<Ragdoll_Player>();
		var point = new GameObject("spine") { transform = { parent = body.transform } };
		point.AddComponent<CatchPoint>();
		var held = point.AddComponent<Rigidbody>();
		body.transform.position = monster.transform.position + new Vector3(4, 0, 0);
		RunUntil(() => S.Eating.Equals(Scene.State(ape)), 30);
		Assert.Same(held, hand.connectedBody);
		// The layer change is checked on the catch point, the child the hand holds.
		Assert.Equal(LayerMask.NameToLayer("Ragdoll_No_Eat"), point.layer);
		Step();
		Assert.Equal("eatingAnimation", monster.GetComponent<Animation>().clip.name);
		// Field reads BloodEffect2 by name because the parameter is typed only as Component.
		Assert.True(((GameObject)Field(ape, "BloodEffect2")).activeSelf);
		Assert.Equal(S.Eating, Scene.State(copied));
		Assert.True(copied.GetComponent<AudioSource>().loop);
	}
}

/*
 * Runs King Kong through the gorilla's wake, hit and eat helpers, then checks what differs for it:
 * a camera shake on both clients during its swing, a meal that heals it, and its own death
 * message.
 */
using UnityEngine;
using Xunit;
using S = Monster_States_Gorilla;

public class Attack_Animals_Gorilla_KingKongTests : Host
{
	[Fact]
	public void Woken_by_its_range_it_chases_hits_shakes_eats_to_heal_and_dies_while_the_client_copy_mirrors_it()
	{
		Prefab.clipLength = 2;
		GameObject player = Scene.Build();
		var shake = CameraShake();
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Gorilla_KingKong), new Vector3(0, 0, 12));
		var kong = monster.GetComponent<Attack_Animals_Gorilla_KingKong>();
		var heard = monster.AddComponent<Heard>();
		var hinge = new GameObject("hand") { transform = { parent = monster.transform } }.AddComponent<HingeJoint>();
		kong.monster_States = S.Ready;
		kong.eat_time = 10;
		var copied = ClientCopy(monster, typeof(Attack_Animals_Gorilla_KingKong)).GetComponent<Attack_Animals_Gorilla_KingKong>();
		// OnClient builds the second camera shake on the client side, so each client's shake is
		// logged separately.
		var copyShake = OnClient(CameraShake);

		Attack_Animals_GorillaTests.WakesAndHits(player, copied, kong);
		// 1.3 s into the swing the camera shakes on both clients, with sound 0.
		RunUntil(() => shake.log.Count == 1 && copyShake.log.Count == 1, 1);
		Assert.Equal("sound_clip0", Sound(monster));
		Assert.Equal("sound_clip0", Sound(copied));

		kong.Damage(50);
		Step();
		Assert.Equal(73, kong.health);
		Assert.Equal(73, copied.health);
		Assert.NotNull(OnClient(() => GameObject.Find("BloodEffect(Clone)")));

		// A player's body near by: it eats it, and the meal heals it.
		Attack_Animals_GorillaTests.Eats(kong, copied, hinge);
		RunUntil(() => kong.monster_States == S.Idle, 11);
		// The meal takes health from 73 back to 100.
		Assert.Equal(100, kong.health);
		Assert.False(kong.BloodEffect2.activeSelf);

		// Four hits of 27 sum to 108, past 100, so the last one kills.
		for (int hit = 0; hit < 4; hit++)
			kong.Damage(27);
		Assert.Equal(S.Death, kong.monster_States);
		Assert.Equal(0, kong.health);
		Assert.Equal(new[] { "Death_Kingkong" }, heard.log);
		Assert.Equal("Ragdoll", monster.tag);
		Step();
		Assert.Equal(S.Death, copied.monster_States);
		Assert.Equal("deathAnimation", copied.GetComponent<Animation>().clip.name);
		Assert.Equal("Ragdoll", copied.tag);
		NoErrors();
	}
}

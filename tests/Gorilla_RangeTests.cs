/*
 * Checks that Gorilla_Range moves both the Gorilla and the KingKong apes from Ready to Idle when
 * the player enters. A collider under an AttackAnimal object wakes neither, and a second entry
 * does not wake them again.
 */
using UnityEngine;
using Xunit;
using S = Monster_States_Gorilla;

public class Gorilla_RangeTests : Host
{
	[Fact]
	public void Ignores_parts_of_attacking_animals_and_wakes_the_apes_only_once()
	{
		GameObject player = Scene.Build();
		var ape = Scene.Monster(typeof(Attack_Animals_Gorilla), new Vector3(0, 0, 20)).GetComponent<Attack_Animals_Gorilla>();
		var kong = Scene.Monster(typeof(Attack_Animals_Gorilla_KingKong), new Vector3(0, 0, 30)).GetComponent<Attack_Animals_Gorilla_KingKong>();
		ape.monster_States = kong.monster_States = S.Ready;
		var range = new GameObject("range").AddComponent<Gorilla_Range>();
		var wolf = new GameObject("wolf") { tag = "AttackAnimal" };
		// The paw is a child collider, so the range has to look at its parent's tag.
		var paw = new GameObject("paw") { transform = { parent = wolf.transform } }.AddComponent<SphereCollider>();

		range.OnTriggerEnter(paw);
		// A second of running leaves room for any delayed effect before the states are checked.
		Run(1);
		Assert.Equal(S.Ready, ape.monster_States);
		Assert.Equal(S.Ready, kong.monster_States);

		range.OnTriggerEnter(player.GetComponent<Collider>());
		Run(1);
		Assert.Equal(S.Idle, ape.monster_States);
		Assert.Equal(S.Idle, kong.monster_States);
		// A second visitor does not wake them again, which would restart their idle time.
		range.OnTriggerEnter(player.GetComponent<Collider>());
		// About one second has passed since the first wake, so both check_time values must still
		// exceed 0.9.
		Assert.True(ape.check_time > 0.9f && kong.check_time > 0.9f);
		NoErrors();
	}
}

/*
 * Builds a monster claw by hand and sends it trigger contacts. It checks that a hit on the
 * player's child arm reaches the player, and that only certain layers and tags lose 10 points, and
 * only while the claw's collider is enabled.
 */
using UnityEngine;
using Xunit;

public class Attack_TriggerTests : Host
{
	/// <summary>
	/// Makes a monster on the Animal layer with Attack_Damage, holding a child Claw with a trigger
	/// box and the Attack_Trigger under test.
	/// </summary>
	static Attack_Trigger Claw()
	{
		var monster = new GameObject("Monster") { layer = LayerMask.NameToLayer("Animal") };
		monster.AddComponent<Attack_Damage>();
		var claw = new GameObject("Claw");
		claw.transform.parent = monster.transform;
		claw.AddComponent<BoxCollider>().isTrigger = true;
		return claw.AddComponent<Attack_Trigger>();
	}

	/// <summary>
	/// Makes a target named from its layer and tag, with a collider and a status that starts at 100
	/// hp.
	/// </summary>
	static Characters_Status Target(string layer, string tag = "Untagged")
	{
		var go = new GameObject(layer + tag) { layer = LayerMask.NameToLayer(layer), tag = tag };
		go.AddComponent<CapsuleCollider>();
		var status = go.AddComponent<Characters_Status>();
		Prefab.Fill(go);
		return status;
	}

	[Fact]
	public void A_claw_hitting_the_players_arm_damages_the_player()
	{
		GameObject player = Scene.Build();
		var arm = new GameObject("Arm") { layer = player.layer };
		arm.transform.parent = player.transform;
		var collider = arm.AddComponent<BoxCollider>();

		Claw().SendMessage("OnTriggerEnter", collider);
		Assert.Equal(90, player.GetComponent<Characters_Status>().hp);
		NoErrors();
	}

	[Fact]
	public void Only_players_and_wolves_are_hit_and_only_while_the_claw_is_on()
	{
		Scene.Build();
		var claw = Claw();
		var hit = new[] { Target("Player_1"), Target("Player_2"), Target("Default", "OurWolf"), Target("Animal", "EnemyWolf") };
		// Missed: AttackAnimal on the Animal layer, Player_3 and Ragdoll, while an Animal-layer
		// EnemyWolf is still hit.
		var missed = new[] { Target("Animal", "AttackAnimal"), Target("Player_3"), Target("Ragdoll") };
		foreach (var target in hit)
			claw.OnTriggerEnter(target.GetComponent<Collider>());
		foreach (var target in missed)
			claw.OnTriggerEnter(target.GetComponent<Collider>());
		Assert.All(hit, t => Assert.Equal(90, t.hp));
		Assert.All(missed, t => Assert.Equal(100, t.hp));

		claw.GetComponent<Collider>().enabled = false;
		claw.OnTriggerEnter(hit[0].GetComponent<Collider>());
		Assert.Equal(90, hit[0].hp);
	}
}

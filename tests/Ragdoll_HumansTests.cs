/*
 * Checks that a human ragdoll heals the player when eaten and then dissolves with its root object,
 * and that it times out only once the player neither eats nor holds it, without healing anyone.
 */
using UnityEngine;
using Xunit;

public class Ragdoll_HumansTests : Host
{
	static Ragdoll_Humans Body()
	{
		var root = new GameObject("human");
		// The component sits on a child, so the tests can check that the whole root object goes
		// away, not just this child.
		var spine = new GameObject("spine") { transform = { parent = root.transform } };
		spine.AddComponent<Ragdoll_Humans>();
		Prefab.Fill(spine);
		return spine.GetComponent<Ragdoll_Humans>();
	}

	[Fact]
	public void An_eaten_body_heals_the_player_and_dissolves_away_with_its_root()
	{
		GameObject player = Scene.Build();
		var health = player.AddComponent<Heard>();
		Ragdoll_Humans body = Body();
		GameObject root = body.transform.root.gameObject;
		Run(1);
		Assert.False(body.dissolve[0].enabled);

		body.Start_Destroy();
		// Heard's log holds exactly one Set_HP call carrying the body's heal value.
		Assert.Equal(new[] { "Set_HP " + body.heal }, health.log);
		Assert.Equal(LayerMask.NameToLayer("Ragdoll_No_Eat"), body.gameObject.layer);
		RunUntil(() => root == null, 1);
		Assert.InRange(body.dissolve[0].m_fTime, 0.9f, 0.95f);
		NoErrors();
	}

	[Fact]
	public void Its_time_is_up_only_once_the_player_neither_eats_nor_holds_it()
	{
		GameObject player = Scene.Build();
		var controller = player.GetComponent<ThirdPersonController>();
		var health = player.AddComponent<Heard>();
		Ragdoll_Humans body = Body();
		controller._characterState = CharacterState.Eating;
		// Thirty-one seconds of eating, then one more while holding this body, do not start the
		// dissolve.
		Run(31);
		controller._characterState = CharacterState.Idle;
		controller.catch_animal = body.gameObject;
		Run(1);
		Assert.False(body.dissolve[0].enabled);

		controller.catch_animal = null;
		Step();
		// Once released with its time already used up, it starts dissolving on the very next step.
		Assert.True(body.dissolve[0].enabled);
		RunUntil(() => body == null, 1);
		// Timing out, unlike being eaten, sends no Set_HP.
		Assert.Equal(0, health.Count("Set_HP"));
		NoErrors();
	}
}

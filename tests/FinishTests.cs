/*
 * Checks Finish's trigger. When a collider of an OurWolf object enters, the mission is
 * accomplished at once if the player is near; otherwise a timer ends in a single Set_GameOver true
 * after about 10 s unless the player comes near first. The player entering alone starts nothing.
 */
using UnityEngine;
using Xunit;

public class FinishTests : Host
{
	/// <summary>
	/// Shared between Line and each test; Line sets them.
	/// </summary>
	GameObject player, wolf;
	Heard outcome;

	Finish Line()
	{
		player = Scene.Build();
		outcome = Camera.main.gameObject.AddComponent<Heard>();
		wolf = new GameObject("Wolf") { tag = "OurWolf" };
		// The wolf's collider is on a child, so Finish has to reach the tagged root.
		var leg = new GameObject("Leg");
		leg.transform.parent = wolf.transform;
		leg.AddComponent<BoxCollider>();
		var finish = new GameObject("Finish").AddComponent<Finish>();
		finish.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		Step();
		return finish;
	}

	[Fact]
	public void The_wolf_near_the_player_accomplishes_the_mission_and_far_for_too_long_is_game_over()
	{
		Finish finish = Line();
		wolf.transform.position = new Vector3(0, 0, 12);
		// With the wolf at z 12 the player counts as near.
		finish.SendMessage("OnTriggerEnter", (Collider)wolf.GetComponentInChildren(typeof(Collider)));
		Assert.Equal(new[] { "Mission_Accomplished" }, outcome.log);

		outcome.log.Clear();
		wolf.transform.position = new Vector3(0, 0, 14);
		finish.SendMessage("OnTriggerEnter", (Collider)wolf.GetComponentInChildren(typeof(Collider)));
		// At z 14 nothing happens for 9.9 s; by 10.1 s the game is over, and it is not repeated
		// during the next 11 s.
		Run(9.9f);
		Assert.Empty(outcome.log);
		Run(0.2f);
		Assert.Equal(new[] { "Set_GameOver True" }, outcome.log);
		Run(11);
		Assert.Single(outcome.log);
		NoErrors();
	}

	[Fact]
	public void The_player_coming_near_in_time_still_accomplishes_it_and_the_player_alone_does_nothing()
	{
		Finish finish = Line();
		// The player's own collider entering writes nothing, even after 11 s.
		finish.OnTriggerEnter(player.GetComponent<Collider>());
		Run(11);
		Assert.Empty(outcome.log);

		wolf.transform.position = new Vector3(0, 0, 30);
		finish.OnTriggerEnter((Collider)wolf.GetComponentInChildren(typeof(Collider)));
		Run(5);
		// After 5 s the player moves to z 20, 10 units from the wolf at z 30. That is near enough,
		// and no game over follows later.
		player.transform.position = new Vector3(0, 0, 20);
		Step();
		Assert.Equal(new[] { "Mission_Accomplished" }, outcome.log);
		Run(11);
		Assert.Single(outcome.log);
	}
}

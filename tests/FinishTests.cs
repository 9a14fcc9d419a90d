using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class FinishTests : Host
{
	class Outcome : MonoBehaviour
	{
		public readonly List<string> calls = new List<string>();

		void Mission_Accomplished() => calls.Add("accomplished");
		void Set_GameOver(bool flag) => calls.Add("game over " + flag);
	}

	GameObject player, wolf;
	Outcome outcome;

	Finish Line()
	{
		player = Scene.Build();
		outcome = Camera.main.gameObject.AddComponent<Outcome>();
		wolf = new GameObject("Wolf") { tag = "OurWolf" };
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
		finish.SendMessage("OnTriggerEnter", (Collider)wolf.GetComponentInChildren(typeof(Collider)));
		Assert.Equal(new[] { "accomplished" }, outcome.calls);

		outcome.calls.Clear();
		wolf.transform.position = new Vector3(0, 0, 14);
		finish.SendMessage("OnTriggerEnter", (Collider)wolf.GetComponentInChildren(typeof(Collider)));
		Run(9.9f);
		Assert.Empty(outcome.calls);
		Run(0.2f);
		Assert.Equal(new[] { "game over True" }, outcome.calls);
		Run(11);
		Assert.Single(outcome.calls);
		NoErrors();
	}

	[Fact]
	public void The_player_coming_near_in_time_still_accomplishes_it_and_the_player_alone_does_nothing()
	{
		Finish finish = Line();
		finish.OnTriggerEnter(player.GetComponent<Collider>());
		Run(11);
		Assert.Empty(outcome.calls);

		wolf.transform.position = new Vector3(0, 0, 30);
		finish.OnTriggerEnter((Collider)wolf.GetComponentInChildren(typeof(Collider)));
		Run(5);
		player.transform.position = new Vector3(0, 0, 20);
		Step();
		Assert.Equal(new[] { "accomplished" }, outcome.calls);
		Run(11);
		Assert.Single(outcome.calls);
	}
}

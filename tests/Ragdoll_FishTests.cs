/*
 * Checks that a fish splashes only on touching the water collider, placing the splash at the water
 * line.
 */
using UnityEngine;
using Xunit;

public class Ragdoll_FishTests : Host
{
	[Fact]
	public void A_fish_splashes_where_it_meets_the_water_at_height_0_8()
	{
		var fish = new GameObject("fish") { layer = LayerMask.NameToLayer("Animal") };
		fish.AddComponent<Ragdoll_Fish>();
		Prefab.Fill(fish);
		fish.transform.position = new Vector3(3, -2, 4);
		var water = new GameObject("WaterBlue").AddComponent<BoxCollider>();
		var rock = new GameObject("Rock").AddComponent<BoxCollider>();
		Step();

		fish.SendMessage("OnTriggerEnter", rock);
		Assert.Null(GameObject.Find("particle(Clone)"));
		fish.SendMessage("OnTriggerEnter", water);
		// The splash keeps the fish's x and z but is set to height 0.8 rather than the fish's -2.
		Assert.Equal(new Vector3(3, 0.8f, 4), GameObject.Find("particle(Clone)").transform.position);
		NoErrors();
	}
}

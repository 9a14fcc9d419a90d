/*
 * Checks that two 30-point Damage messages kill an Eagle. It sends Hunt with its type to the Info
 * object and _TriggerExit to the player, and on the next frame it is gone, leaving one ragdoll
 * where it stood.
 */
using UnityEngine;
using Xunit;

public class EagleTests : Host
{
	[Fact]
	public void A_hunted_eagle_reports_the_hunt_frees_the_player_and_leaves_a_ragdoll_once()
	{
		var player = Scene.Build().AddComponent<Heard>();
		var info = new GameObject("Info").AddComponent<Heard>();
		var eagle = new GameObject("Eagle");
		eagle.AddComponent<Eagle>().type = 7;
		Prefab.Fill(eagle);
		eagle.transform.position = new Vector3(1, 20, 5);
		Step();

		eagle.SendMessage("Damage", 30);
		eagle.SendMessage("Damage", 30);
		// Both messages arrive by the second hit, before any frame runs.
		Assert.Equal(new[] { "Hunt 7" }, info.log);
		Assert.Equal(new[] { "_TriggerExit" }, player.log);
		Step();
		Assert.True(eagle == null);
		var ragdolls = Object.FindObjectsOfType(typeof(Transform));
		// Exactly one ragdoll clone, placed at the eagle's last position.
		Assert.Single(ragdolls, t => t.name == "ragdoll(Clone)");
		Assert.Equal(new Vector3(1, 20, 5), GameObject.Find("ragdoll(Clone)").transform.position);
		NoErrors();
	}
}

/*
 * Checks that a left click makes Cube_Click log the object its ray hits, passing through a
 * collider on the Animal layer, and that after Set_LayerMask with "Player" the same click logs
 * nothing more.
 */
using UnityEngine;
using Xunit;

public class Cube_ClickTests : Host
{
	[Fact]
	public void A_click_logs_the_player_it_hits_past_other_layers_and_a_removed_layer_is_not_hit()
	{
		GameObject player = Scene.Build();
		// The sphere on the Animal layer stands on the camera side of the player, so the first log
		// shows that this layer is not in the mask.
		var wall = new GameObject("Wall") { layer = LayerMask.NameToLayer("Animal") };
		wall.AddComponent<SphereCollider>().radius = 2;
		wall.transform.position = new Vector3(0, 2.5f, -5);
		var cube = new GameObject("Cube").AddComponent<Cube_Click>();
		Step();

		Input.Press(0, Camera.main.WorldToScreenPoint(player.transform.position));
		Step();
		Assert.Equal("hit: " + player, Engine.logs[^1]);
		cube.Set_LayerMask("Player");
		Input.Press(0, Camera.main.WorldToScreenPoint(player.transform.position));
		Step();
		// Only the entry from the first click remains.
		Assert.Single(Engine.logs);
	}
}

/*
 * Checks Cube's trigger exit. A collider whose parent is the player writes mission PlayerPrefs
 * chosen by GAME_TYPE and sends Move_Scene to the camera, where MoveScene loads the scene named.
 * Arm puts the collider on a child object, so the cube has to judge the leaver by its root.
 */
using UnityEngine;
using Xunit;

public class CubeTests : Host
{
	static Cube Mission() => new GameObject("Cube").AddComponent<Cube>();

	/// <summary>
	/// Returns a BoxCollider on a new child of root, not on root itself.
	/// </summary>
	static Collider Arm(GameObject root)
	{
		var arm = new GameObject("Arm");
		arm.transform.parent = root.transform;
		return arm.AddComponent<BoxCollider>();
	}

	[Fact]
	public void The_player_leaving_opens_the_mission_and_the_camera_loads_the_scene_it_asks_for()
	{
		GameObject player = Scene.Build();
		var heard = Camera.main.gameObject.AddComponent<Heard>();
		Camera.main.gameObject.AddComponent<MoveScene>();
		Application.loadedLevelName = "Scene A";
		PlayerPrefs.SetInt("GAME_TYPE", 1);

		// With GAME_TYPE 1, a player exit sets PLAY_MISSION and OPEN_MISSION to 1 and MISSION to
		// 0.
		Mission().SendMessage("OnTriggerExit", Arm(player));
		Assert.Equal(1, PlayerPrefs.GetInt("PLAY_MISSION"));
		Assert.Equal(1, PlayerPrefs.GetInt("OPEN_MISSION"));
		Assert.Equal(0, PlayerPrefs.GetInt("MISSION"));
		Assert.Equal(1, heard.Count("Move_Scene"));
		// The loaded name is compared with the value Heard recorded, so the test does not fix
		// which scene the cube asks for.
		Assert.NotEqual("Scene A", Application.loadedLevelName);
		Assert.Equal(heard.Last("Move_Scene"), Application.loadedLevelName);
		NoErrors();
	}

	[Fact]
	public void The_game_type_picks_the_mark_and_others_leaving_do_nothing()
	{
		Scene.Build();
		var mover = Camera.main.gameObject.AddComponent<Heard>();
		var cube = Mission();
		// An exit by an OurWolf object writes no prefs and sends no message.
		cube.OnTriggerExit(Arm(new GameObject("Wolf") { tag = "OurWolf" }));
		Assert.Equal(0, PlayerPrefs.GetInt("PLAY_MISSION"));
		Assert.Empty(mover.log);

		PlayerPrefs.SetInt("GAME_TYPE", 2);
		cube.OnTriggerExit(Arm(GameObject.FindWithTag("Player")));
		// GAME_TYPE 2 matches type 1 except that OPEN_MISSION stays 0. GAME_TYPE 0 then gives
		// OPEN_MISSION 0 and MISSION 1.
		Assert.Equal((1, 0, 0), (PlayerPrefs.GetInt("PLAY_MISSION"), PlayerPrefs.GetInt("OPEN_MISSION"), PlayerPrefs.GetInt("MISSION")));
		PlayerPrefs.SetInt("GAME_TYPE", 0);
		cube.OnTriggerExit(Arm(GameObject.FindWithTag("Player")));
		Assert.Equal((0, 1), (PlayerPrefs.GetInt("OPEN_MISSION"), PlayerPrefs.GetInt("MISSION")));
		// Each of the two player exits sent one Move_Scene.
		Assert.Equal(2, mover.Count("Move_Scene"));
	}
}

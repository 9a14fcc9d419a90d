/*
 * Checks MoveScene's Move_Scene. It stores the current scene under MOVE_SCENE_PREV, disconnects,
 * fades out and, about 2 s later, creates one loading_process clone and loads the target. A second
 * request after that does nothing.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MoveSceneTests : Host
{
	static int Loadings() => Object.FindObjectsOfType(typeof(Transform)).Count(t => t.name == "loading_process(Clone)");

	[Fact]
	public void Fades_out_stores_the_return_scene_leaves_the_room_and_loads_once()
	{
		Scene.Build();
		var mover = Camera.main.gameObject.AddComponent<MoveScene>();
		Prefab.Fill(mover.gameObject);
		var fade = new GameObject("Fade") { tag = "FadeInOut" }.AddComponent<FadeInOut>();
		Prefab.Fill(fade.gameObject);
		Application.loadedLevelName = "Scene A";
		// Four seconds let the opening fade-in finish, leaving alpha 0.
		Run(4);
		Assert.Equal(0, GUI.color.a);

		mover.SendMessage("Move_Scene", "Scene B");
		Assert.Equal("Scene A", PlayerPrefs.GetString("MOVE_SCENE_PREV"));
		Assert.False(PhotonNetwork.connected);
		// At 1.9 s the screen is mostly dark but nothing has loaded; by 2.1 s the load has
		// happened.
		Run(1.9f);
		Assert.True(GUI.color.a > 0.5f);
		Assert.Equal(0, Loadings());
		Assert.Equal("Scene A", Application.loadedLevelName);
		Run(0.2f);
		Assert.Equal(1, Loadings());
		Assert.Equal("Scene B", Application.loadedLevelName);

		// The second Move_Scene neither loads nor adds a loader within 3 s.
		mover.SendMessage("Move_Scene", "Scene A");
		Run(3);
		Assert.Equal(1, Loadings());
		Assert.Equal("Scene B", Application.loadedLevelName);
		NoErrors();
	}
}

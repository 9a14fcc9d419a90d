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
		Application.loadedLevelName = "Hunt Field";
		Run(4);
		Assert.Equal(0, GUI.color.a);

		mover.SendMessage("Move_Scene", "Snow Field");
		Assert.Equal("Hunt Field", PlayerPrefs.GetString("MOVE_SCENE_PREV"));
		Assert.False(PhotonNetwork.connected);
		Run(1.9f);
		Assert.True(GUI.color.a > 0.5f);
		Assert.Equal(0, Loadings());
		Assert.Equal("Hunt Field", Application.loadedLevelName);
		Run(0.2f);
		Assert.Equal(1, Loadings());
		Assert.Equal("Snow Field", Application.loadedLevelName);

		mover.SendMessage("Move_Scene", "Hunt Field");
		Run(3);
		Assert.Equal(1, Loadings());
		Assert.Equal("Snow Field", Application.loadedLevelName);
		NoErrors();
	}

	[Fact]
	public void The_return_scene_skips_online_menus_or_is_the_start_and_no_loading_prefab_loads_at_once()
	{
		Scene.Build();
		var camera = Camera.main.gameObject;
		Application.loadedLevelName = "4Force Online Raid List";
		PlayerPrefs.SetString("MOVE_SCENE_PREV", "Hunt Field");
		camera.AddComponent<MoveScene>().SendMessage("Move_Scene", "Snow Field");
		Assert.Equal("Hunt Field", PlayerPrefs.GetString("MOVE_SCENE_PREV"));
		Assert.Equal("Snow Field", Application.loadedLevelName);

		PlayerPrefs.SetInt("MOVE_SCENE_PREV_FLAG", 1);
		Object.Destroy(camera.GetComponent<MoveScene>());
		Step();
		camera.AddComponent<MoveScene>().SendMessage("Move_Scene", "Desert");
		Assert.Equal("4Force Online Start Game", PlayerPrefs.GetString("MOVE_SCENE_PREV"));
		Assert.Equal("Desert", Application.loadedLevelName);
	}
}

/*
 * Checks that each creature's CharacterHUD draws bars above it on screen, sized from its health,
 * and that the aa component switches those bars off and on together with the RadarArrows component
 * and the GameUI object. Creature builds a tagged creature that carries a HUD. Bar finds a bar's
 * rectangle in the frame's draw list by the texture it was drawn with.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CharacterHUDTests : Host
{
	/// <summary>
	/// The HUD is added after the creature component, and Prefab.Fill runs only once both exist on
	/// the object.
	/// </summary>
	static T Creature<T>(Vector3 position, string tag = "Untagged") where T : Component
	{
		var go = new GameObject(typeof(T).Name) { tag = tag };
		go.transform.position = position;
		var creature = go.AddComponent<T>();
		go.AddComponent<CharacterHUD>();
		Prefab.Fill(go);
		return creature;
	}

	/// <summary>
	/// Reads the named public texture field of the HUD by reflection. Single throws unless that
	/// texture was drawn exactly once this frame, so every Bar call also checks there is no
	/// duplicate or missing draw.
	/// </summary>
	static Rect Bar(Component creature, string texture) => Bar((Texture)typeof(CharacterHUD).GetField(texture).GetValue(creature.GetComponent<CharacterHUD>()));
	static Rect Bar(Texture texture) => Engine.draws.Single(d => d.texture == texture).rect;

	[Fact]
	public void Bars_follow_each_creatures_health_and_aa_switches_them_with_the_radar_and_the_game_UI()
	{
		Scene.Build();
		var animal = Creature<Weak_Animals>(new Vector3(0, 0, 5));
		animal.health = 50;
		var wolf = Creature<ThirdPersonController>(new Vector3(2, 0, 5), "EnemyWolf");
		wolf.hp = 30;
		wolf.eat = 50;
		var gameUI = new GameObject("GameUI");
		var ui = new GameObject("UI");
		var radar = ui.AddComponent<RadarArrows>();
		ui.AddComponent<GameUI_OnOff>();
		var switcher = ui.AddComponent<aa>();

		Step();
		// Camera at (0, 5, -10) looking along z, 60 degrees: (0, 0, 5) is at (480, 135.3) on the 960 x 640 screen.
		Rect bar = Bar(animal, "Bar_hp");
		// The bar starts 21 pixels left of the projected x of 480. Its y is the projection flipped
		// into GUI space plus 20, so 640 - 135.25 + 20.
		Assert.Equal(459, bar.x, 1);
		Assert.Equal(640 - 135.25f + 20, bar.y, 1);
		Assert.Equal(20, bar.width, 3);
		// The scale is 0.4 pixels per point: the animal's 50 health gave 20, so the wolf's 30 hp
		// gives 12. Its 50 eat fills Bar_sp to 20, placed 6 larger in y than Bar_hp_red.
		Assert.Equal(12, Bar(wolf, "Bar_hp_red").width, 3);
		Assert.Equal(20, Bar(wolf, "Bar_sp").width, 3);
		Assert.Equal(6, Bar(wolf, "Bar_sp").y - Bar(wolf, "Bar_hp_red").y, 3);

		// Switching off clears every bar, disables the radar and deactivates GameUI within one
		// frame.
		switcher.CharacterHUD_SetOnOff(false);
		Step();
		Assert.Empty(Engine.draws);
		Assert.False(radar.enabled);
		Assert.False(gameUI.activeSelf);
		// While an object tagged Popup_Player_List exists, switching on still draws nothing. After
		// the popup is destroyed and a frame passes, switching on again restores all three bars,
		// the radar and GameUI.
		var popup = new GameObject("Popup") { tag = "Popup_Player_List" };
		switcher.CharacterHUD_SetOnOff(true);
		Step();
		Assert.Empty(Engine.draws);
		Object.Destroy(popup);
		Step();
		switcher.CharacterHUD_SetOnOff(true);
		Step();
		Assert.Equal(3, Engine.draws.Count);
		Assert.True(radar.enabled);
		Assert.True(gameUI.activeSelf);
		NoErrors();
	}

	[Fact]
	public void No_bar_far_from_the_player_or_outside_the_view_and_none_once_dead()
	{
		Scene.Build();
		// The creature 12 units away has the default AlwayShow, so it gets no bar. The two placed
		// behind and beside the camera get none even with AlwayShow on.
		var far = Creature<Weak_Animals>(new Vector3(0, 0, 12));
		var behind = Creature<Weak_Animals>(new Vector3(0, 5, -15));
		var aside = Creature<Weak_Animals>(new Vector3(8, 5, -6));
		behind.GetComponent<CharacterHUD>().AlwayShow = aside.GetComponent<CharacterHUD>().AlwayShow = true;
		var dying = Creature<Weak_Animals>(new Vector3(0, 0, 2));
		var hud = dying.GetComponent<CharacterHUD>();
		Step();
		// Only the creature 2 units away is drawn.
		Assert.Single(Engine.draws);
		dying.health = 0;
		Step();
		// On the frame health reaches zero the bar is still drawn, at width 0. By the next frame
		// the HUD component has been removed.
		Assert.Equal(0, Bar(hud.Bar_hp).width);
		Step();
		Assert.Null(dying.GetComponent<CharacterHUD>());
		Assert.Empty(Engine.draws);
		// AlwayShow overrides the distance check, so the far creature now shows.
		far.GetComponent<CharacterHUD>().AlwayShow = true;
		Step();
		Assert.Single(Engine.draws);
	}
}

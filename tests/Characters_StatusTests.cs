/*
 * Checks that the Send_Damage message from Attack_Damage lowers the player's Characters_Status hp
 * and leaves one blood effect per hit, and that reaching zero sends Set_GameOver true to the
 * camera.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Characters_StatusTests : Host
{
	[Fact]
	public void Hits_lower_hp_with_blood_and_zero_hp_is_game_over()
	{
		GameObject player = Scene.Build();
		var gameOver = Camera.main.gameObject.AddComponent<Heard>();
		var status = player.GetComponent<Characters_Status>();
		var biter = new GameObject("Biter").AddComponent<Attack_Damage>();
		biter.damage = 40;

		biter.SendMessage("Send_Damage", player);
		biter.SendMessage("Send_Damage", player);
		// Two 40-point hits leave 20, which puts the start at 100. The third hit asserts that hp
		// stops at 0 rather than -20.
		Assert.Equal(20, status.hp);
		Assert.Equal(2, Object.FindObjectsOfType(typeof(Transform)).Count(t => t.name == "BloodEffect(Clone)"));
		Assert.Empty(gameOver.log);
		biter.SendMessage("Send_Damage", player);
		Assert.Equal(0, status.hp);
		Assert.Equal(new[] { "Set_GameOver True" }, gameOver.log);
		NoErrors();
	}
}

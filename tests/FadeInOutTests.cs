/*
 * Checks that FadeInOut draws fadeOutTexture over the whole 960 x 640 screen while its alpha falls
 * at fadeSpeed, and that fadeOut raises the alpha back to 1.
 */
using UnityEngine;
using Xunit;

public class FadeInOutTests : Host
{
	[Fact]
	public void Fades_in_from_black_then_out_at_its_speed()
	{
		var fade = new GameObject("Fade") { tag = "FadeInOut" }.AddComponent<FadeInOut>();
		Prefab.Fill(fade.gameObject);
		fade.fadeSpeed = 0.5f;

		Engine.Step(50);
		// 50 steps of 0.02 s make 1 s, and at speed 0.5 the alpha falls from 1 to 0.5.
		Assert.Equal(0.5f, GUI.color.a, 3);
		Assert.Equal((new Rect(0, 0, 960, 640), (Texture)fade.fadeOutTexture), Engine.draws[0]);
		Engine.Step(60);
		Assert.Equal(0, GUI.color.a);
		fade.SendMessage("fadeOut");
		Engine.Step(20);
		// After fadeOut, 20 steps make 0.4 s, and at 0.5 per second the alpha rises to 0.2.
		Assert.Equal(0.2f, GUI.color.a, 3);
		Engine.Step(100);
		Assert.Equal(1, GUI.color.a);
	}
}

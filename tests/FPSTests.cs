/*
 * Checks that FPS writes the frame rate into its GUIText only once an interval has passed, and
 * that without a GUIText it logs a message and disables itself.
 */
using UnityEngine;
using Xunit;

public class FPSTests : Host
{
	[Fact]
	public void Shows_the_frame_rate_of_the_fixed_step_after_an_interval()
	{
		var go = new GameObject("FPS");
		var text = go.AddComponent<GUIText>();
		go.AddComponent<FPS>();
		Run(0.4f);
		Assert.Equal("", text.text);
		Run(0.2f);
		// 50 frames per second matches the 0.02 s step; the text is still empty at 0.4 s and set
		// by 0.6 s.
		Assert.Equal("50.00 FPS", text.text);
	}

	[Fact]
	public void Without_a_GUIText_it_says_so_and_stops()
	{
		var fps = new GameObject("FPS").AddComponent<FPS>();
		Run(1);
		Assert.Equal("FramesPerSecond needs a GUIText component!", Engine.logs[0]);
		Assert.False(fps.enabled);
		NoErrors();
	}
}

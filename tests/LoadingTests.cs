/*
 * Checks that each Loading frame draws fadeOutTexture over the full screen and then one
 * loading_Texture centred on it, cycling 0, 1, 2 and back to 0.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LoadingTests : Host
{
	[Fact]
	public void Frames_cycle_centred_over_a_full_screen_fade()
	{
		var loading = new GameObject("Loading").AddComponent<Loading>();
		Prefab.Fill(loading.gameObject);
		// Frame 1 gets a 64 x 16 texture, so the centring can be seen to follow the texture's own
		// size.
		loading.loading_Texture[1] = new Texture2D(64, 16);

		var shown = Enumerable.Range(0, 4).Select(i =>
		{
			Engine.Step();
			Assert.Equal(2, Engine.draws.Count);
			Assert.Equal((new Rect(0, 0, 960, 640), (Texture)loading.fadeOutTexture), Engine.draws[0]);
			return Engine.draws[1];
		}).ToList();
		Assert.Equal(new Texture[] { loading.loading_Texture[0], loading.loading_Texture[1], loading.loading_Texture[2], loading.loading_Texture[0] }, shown.Select(d => d.texture));
		// Worked: (960 - 64) / 2 = 448 and (640 - 16) / 2 = 312. A 32 x 32 frame gives 464 and
		// 304.
		Assert.Equal(new Rect(448, 312, 64, 16), shown[1].rect);
		Assert.Equal(new Rect(464, 304, 32, 32), shown[2].rect);
	}
}

/*
 * Checks that Drag_Texture rescales a GUITexture's pixelInset from a 480 x 320 layout to the
 * screen. With check_screen_width set, the width becomes the full screen width instead.
 */
using UnityEngine;
using Xunit;

public class Drag_TextureTests : Host
{
	static GUITexture Texture(bool fullWidth)
	{
		var go = new GameObject("texture");
		var texture = go.AddComponent<GUITexture>();
		texture.pixelInset = new Rect(0, 10, 100, 50);
		go.AddComponent<Drag_Texture>().check_screen_width = fullWidth;
		return texture;
	}

	[Fact]
	public void Scales_a_480_by_320_layout_to_the_screen()
	{
		// Worked: the inset (0, 10, 100, 50) doubles to y 20, width 200 and height 100, and x
		// becomes -width / 2 = -100. With the full width, 960 gives x -480.
		GUITexture scaled = Texture(false), full = Texture(true);
		Step();
		// The stand-in's screen is 960 x 640, twice the layout.
		Assert.Equal("(x:-100.00, y:20.00, width:200.00, height:100.00)", scaled.pixelInset.ToString());
		Assert.Equal("(x:-480.00, y:20.00, width:960.00, height:100.00)", full.pixelInset.ToString());
	}
}

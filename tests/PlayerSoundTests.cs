/*
 * Checks PlayerSound on the player's AudioSource. SetAudioPlay2 uses audio_volume, audio_pitch and
 * full 3D blend, while SetAudioPlay plays at volume 1 in 2D. An index past the end is ignored,
 * Check_AudioPlay stops or restarts the same clip, and a disabled source stays silent.
 */
using UnityEngine;
using Xunit;

public class PlayerSoundTests : Host
{
	[Fact]
	public void The_player_plays_its_clips_by_index_with_its_volume_and_pitch()
	{
		GameObject player = Scene.Build();
		var sound = player.AddComponent<PlayerSound>();
		Prefab.Fill(player);
		var source = player.GetComponent<AudioSource>();
		sound.audio_volume = 0.5f;
		sound.audio_pitch = 1.2f;

		sound.SetAudioPlay2(1, true, 1);
		Assert.Same(sound.audio_clip[1], source.clip);
		Assert.True(source.loop && source.isPlaying);
		Assert.Equal((0.5f, 1.2f, 1f), (source.volume, source.pitch, source.spatialBlend));
		// An index equal to Length leaves clip 1 in place.
		sound.SetAudioPlay(sound.audio_clip.Length, false);
		Assert.Same(sound.audio_clip[1], source.clip);
		sound.SetAudioPlay(9, false);
		Assert.Same(sound.audio_clip[9], source.clip);
		Assert.Equal((1f, 0f), (source.volume, source.spatialBlend));
		sound.AudioStop();
		Assert.False(source.isPlaying);
		sound.Set_Audio_Distance(4);
		// An argument of 4 gives a minDistance of 12.
		Assert.Equal(12, source.minDistance);
	}

	[Fact]
	public void Check_AudioPlay_stops_or_restarts_the_same_clip_and_a_disabled_source_stays_silent()
	{
		GameObject player = Scene.Build();
		var sound = player.AddComponent<PlayerSound>();
		Prefab.Fill(player);
		var source = player.GetComponent<AudioSource>();

		// For the clip already set, the last argument decides: true plays it, false stops it.
		sound.Check_AudioPlay(0, false, true);
		Assert.True(source.isPlaying);
		sound.Check_AudioPlay(0, false, false);
		Assert.False(source.isPlaying);
		sound.Check_AudioPlay(0, false, true);
		Assert.True(source.isPlaying);
		// A different clip plays even with false.
		sound.Check_AudioPlay(1, false, false);
		Assert.Same(sound.audio_clip[1], source.clip);
		Assert.True(source.isPlaying);
		sound.AudioStop();
		source.enabled = false;
		// With the source disabled, SetAudioPlay neither plays nor changes the clip.
		sound.SetAudioPlay(2, false);
		Assert.False(source.isPlaying);
		Assert.Same(sound.audio_clip[1], source.clip);
	}
}

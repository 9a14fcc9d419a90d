/*
 * Checks that Effect_Sound plays entries of sound_clip on the monster's AudioSource by index, with
 * loop and pitch. An index past the end leaves the source as it was. Effect_Sound_Play_isPlaying
 * changes the clip only while the source is silent.
 */
using UnityEngine;
using Xunit;

public class Effect_SoundTests : Host
{
	[Fact]
	public void A_monster_plays_loops_pitches_and_stops_its_clips_by_index()
	{
		Scene.Build();
		GameObject monster = Scene.Monster(typeof(Attack_Animals), new Vector3(0, 0, 12));
		var sound = monster.GetComponent<Effect_Sound>();
		var source = monster.GetComponent<AudioSource>();

		sound.Effect_Sound_Play(2, true, 1.5f);
		Assert.Same(sound.sound_clip[2], source.clip);
		Assert.True(source.loop && source.isPlaying);
		Assert.Equal(1.5f, source.pitch);
		// Clip 2 is still playing, so the isPlaying variant keeps it.
		sound.Effect_Sound_Play_isPlaying(4, false);
		Assert.Same(sound.sound_clip[2], source.clip);
		// An index equal to Length is out of range and changes nothing.
		sound.Effect_Sound_Play(sound.sound_clip.Length, false);
		Assert.Same(sound.sound_clip[2], source.clip);
		// Called with only an index, it plays without looping and at pitch 1.
		sound.Effect_Sound_Play(3);
		Assert.Same(sound.sound_clip[3], source.clip);
		Assert.False(source.loop);
		Assert.Equal(1, source.pitch);
		sound.Effect_Sound_Stop();
		Assert.False(source.isPlaying);
		// After the stop, the isPlaying variant does switch the clip.
		sound.Effect_Sound_Play_isPlaying(4, false);
		Assert.Same(sound.sound_clip[4], source.clip);
	}
}

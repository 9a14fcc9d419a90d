// Stand-in for the Unity engine's legacy Animation: clips by name, each state's time advancing by
// deltaTime x speed while it plays. Once (and Default, which Unity plays once) stops at the end, Loop
// wraps, ClampForever holds the last frame and stays playing. CrossFade starts a state from its current
// time and stops the others at once (no blending).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers }

	public class AnimationClip : Object
	{
		public float length;
	}

	public class AnimationState
	{
		internal AnimationClip clip;
		internal bool playing;

		public float length => clip.length;
		public float time;
		public float speed = 1;
		public WrapMode wrapMode;

		internal void Advance(float dt)
		{
			if (!playing)
				return;
			time += dt * speed;
			if (time < length || length <= 0)
				return;
			if (wrapMode == WrapMode.Once || wrapMode == WrapMode.Default)
			{
				playing = false;
				time = 0;
			}
			else if (wrapMode == WrapMode.ClampForever)
				time = length;
			else
				time %= length;
		}
	}

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationClip clip;
		public AnimationCullingType cullingType;

		public AnimationState this[string name] => states.TryGetValue(name, out var s) ? s : null;

		public void AddClip(AnimationClip clip, string newName)
		{
			if (!states.ContainsKey(newName))
				states[newName] = new AnimationState { clip = clip };
		}

		public AnimationClip GetClip(string name) => this[name]?.clip;

		public bool IsPlaying(string name) => this[name] != null && this[name].playing;

		public void CrossFade(string name)
		{
			AnimationState state = this[name];
			if (state == null)
				return;
			foreach (var other in states.Values.Where(s => s != state))
			{
				other.playing = false;
				other.time = 0;
			}
			state.playing = true;
		}

		internal void Advance(float dt)
		{
			foreach (var s in states.Values)
				s.Advance(dt);
		}

		internal override Object Copy()
		{
			var a = (Animation)base.Copy();
			a.states = states.ToDictionary(p => p.Key, p => new AnimationState { clip = p.Value.clip, speed = p.Value.speed, wrapMode = p.Value.wrapMode, time = p.Value.time, playing = p.Value.playing });
			return a;
		}
	}
}

/*
 * Follows an Evil_Watcher from spawn to death, checking that only the master holds control and
 * that the copy mirrors its attack state, attack type, clip and sound. It also checks that each
 * attack is a chain of consecutive attack types, each clip costing the player 10, and that death
 * sends Death_Boss.
 */
using UnityEngine;
using Xunit;

public class Attack_Animals_Evil_WatcherTests : Host
{
	[Fact]
	public void Master_chases_strikes_its_chain_and_dies_while_the_client_copy_mirrors_it()
	{
		GameObject player = Scene.Build();
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Evil_Watcher), new Vector3(0, 0, 12));
		var watcher = monster.GetComponent<Attack_Animals_Evil_Watcher>();
		var heard = monster.AddComponent<Heard>();
		GameObject copy = ClientCopy(monster, typeof(Attack_Animals_Evil_Watcher));
		var copied = copy.GetComponent<Attack_Animals_Evil_Watcher>();
		var status = player.GetComponent<Characters_Status>();
		var animation = monster.GetComponent<Animation>();

		RunUntil(() => watcher.monster_States == Monster_States_Evil_Watcher.Chasing);
		RunUntil(() => watcher.monster_States == Monster_States_Evil_Watcher.Attack && animation.clip.name.StartsWith("attackAnimation"));
		Assert.True(animation.IsPlaying(animation.clip.name));
		// Starting at z 12, it strikes only once it is within 1.5.
		Assert.True(monster.transform.position.z < 1.5f);

		Step();
		Assert.True(watcher.isControll);
		Assert.False(copied.isControll);
		Assert.Equal(Monster_States_Evil_Watcher.Attack, copied.monster_States);
		Assert.Equal(watcher.attack_type, copied.attack_type);
		Assert.True(Playing(animation.clip.name, copy));
		Assert.Equal("sound_clip" + watcher.attack_type, Sound(copy));
		Mirrors(copy, monster);
		// Each attack plays a chain of consecutive clips, each one hitting once.
		for (var chain = new System.Collections.Generic.List<int>(); chain.Count < 2;)
		{
			float hp = status.hp;
			chain.Clear();
			RunUntil(() =>
			{
				if (watcher.monster_States == Monster_States_Evil_Watcher.Attack && !chain.Contains(watcher.attack_type))
					chain.Add(watcher.attack_type);
				return chain.Count > 0 && watcher.monster_States == Monster_States_Evil_Watcher.Idle;
			});
			// Each clip takes 10: a chain of 3 costs 30.
			Assert.Equal(hp - 10 * chain.Count, status.hp);
			// Consecutive types make the last equal to the first plus the count minus one: chain
			// 1, 2, 3 gives 1 + 3 - 1 = 3.
			Assert.Equal(chain[0] + chain.Count - 1, chain[^1]);
		}

		HitToDeath(monster, copied, 40, 27);
		Assert.Equal(Monster_States_Evil_Watcher.Death, watcher.monster_States);
		Assert.Equal(0, watcher.health);
		Assert.Equal(new[] { "Death_Boss" }, heard.log);
		Assert.True(animation.IsPlaying("deathAnimation"));
		Step();
		Assert.Equal(Monster_States_Evil_Watcher.Death, copied.monster_States);
		Assert.True(Playing("deathAnimation", copy));
		Assert.Equal("Ragdoll", copy.tag);
		NoErrors();
	}

	[Fact]
	public void Faces_a_target_on_its_left_as_the_chase_ends_and_as_the_strike_begins() => FacesOnItsLeft(typeof(Attack_Animals_Evil_Watcher));
}

using UnityEngine;
using Xunit;

public class Attack_Animals_Evil_WatcherTests : Host
{
	class Heard : MonoBehaviour
	{
		public string got = "";
		void Death_Boss() => got += "Death_Boss ";
	}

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
		Assert.True(monster.transform.position.z < 1.5f);

		Step();
		Assert.True(watcher.isControll);
		Assert.False(copied.isControll);
		Assert.Equal(Monster_States_Evil_Watcher.Attack, copied.monster_States);
		Assert.Equal(watcher.attack_type, copied.attack_type);
		Assert.True(copy.GetComponent<Animation>().IsPlaying(animation.clip.name));
		Assert.Equal("sound_clip" + watcher.attack_type, copy.GetComponent<AudioSource>().clip.name);
		Assert.True((copy.transform.position - monster.transform.position).magnitude < 0.5f);
		Assert.True((copy.transform.forward - monster.transform.forward).magnitude < 0.1f);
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
			Assert.Equal(hp - 10 * chain.Count, status.hp);
			Assert.Equal(chain[0] + chain.Count - 1, chain[^1]);
		}

		monster.SendMessage("Damage", 40);
		Assert.Equal(73, watcher.health);
		Step();
		Assert.Equal(73, copied.health);
		Engine.client = 1;
		Assert.NotNull(GameObject.Find("BloodEffect(Clone)"));
		Engine.client = 0;
		for (int hit = 0; hit < 3; hit++)
			monster.SendMessage("Damage", 27);
		Assert.Equal(Monster_States_Evil_Watcher.Death, watcher.monster_States);
		Assert.Equal(0, watcher.health);
		Assert.Equal("Death_Boss ", heard.got);
		Assert.True(animation.IsPlaying("deathAnimation"));
		Step();
		Assert.Equal(Monster_States_Evil_Watcher.Death, copied.monster_States);
		Assert.True(copy.GetComponent<Animation>().IsPlaying("deathAnimation"));
		Assert.Equal("Ragdoll", copy.tag);
		NoErrors();
	}
}

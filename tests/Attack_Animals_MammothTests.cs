/*
 * Tests the mammoth from Ready. A Range child with a trigger wakes it when a player enters, the
 * wake clip's end event sends it on to chasing and attack, and the client copy mirrors its states,
 * clips and sounds through to death. The last test checks that of the colliders it sends, only the
 * Player-tagged one wakes it, and that the range then removes itself.
 */
using UnityEngine;
using Xunit;

public class Attack_Animals_MammothTests : Host
{
	/// <summary>The prefab's wake-up sphere: a trigger child carrying Mammoth_Range.</summary>
	static GameObject Range(GameObject mammoth)
	{
		var range = new GameObject("Range");
		range.transform.parent = mammoth.transform;
		range.AddComponent<SphereCollider>().isTrigger = true;
		range.AddComponent<Mammoth_Range>();
		return range;
	}

	[Fact]
	public void Woken_mammoth_chases_hits_and_dies_while_the_client_copy_mirrors_it()
	{
		GameObject player = Scene.Build();
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Mammoth), new Vector3(0, 0, 12));
		var mammoth = monster.GetComponent<Attack_Animals_Mammoth>();
		mammoth.monster_States = Monster_States_Mammoth.Ready;
		GameObject range = Range(monster);
		GameObject copy = ClientCopy(monster, typeof(Attack_Animals_Mammoth));
		var copied = copy.GetComponent<Attack_Animals_Mammoth>();
		var animation = monster.GetComponent<Animation>();
		var status = player.GetComponent<Characters_Status>();

		Run(2);
		Assert.True(animation.IsPlaying("readyAnimation"));
		range.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		Step();
		Assert.Equal(Monster_States_Mammoth.WakeUp, copied.monster_States);
		Assert.True(animation.IsPlaying("wakeAnimation"));
		Assert.Equal("sound_clip3", Sound(copy));
		// The copy starts the one-second wake sound once, so it has played through while still awake.
		Run(1.5f);
		Assert.Equal(Monster_States_Mammoth.WakeUp, copied.monster_States);
		Assert.False(copy.GetComponent<AudioSource>().isPlaying);
		// The wake clip's end event.
		monster.SendMessage("Set_Idle");

		RunUntil(() => mammoth.monster_States == Monster_States_Mammoth.Chasing);
		RunUntil(() => mammoth.monster_States == Monster_States_Mammoth.Attack);
		Step();
		string clip = "attackAnimation" + mammoth.attack_type;
		Assert.True(animation.IsPlaying(clip));
		Assert.Equal(Monster_States_Mammoth.Attack, copied.monster_States);
		Assert.True(Playing(clip, copy));
		// The copy's sound depends on the swing: type 0 plays clip 2, and any other type plays
		// clip 1.
		Assert.Equal(mammoth.attack_type == 0 ? "sound_clip2" : "sound_clip1", Sound(copy));
		RunUntil(() => status.hp < 100);
		Assert.Equal(90, status.hp);
		Mirrors(copy, monster);

		// Each hit is capped at 27.
		HitToDeath(monster, copied, 100, 100);
		Assert.Equal(Monster_States_Mammoth.Death, mammoth.monster_States);
		Assert.Equal(0, mammoth.health);
		Assert.Equal("Ragdoll", monster.tag);
		Step();
		Assert.Equal(Monster_States_Mammoth.Death, copied.monster_States);
		Assert.True(Playing("deathAnimation", copy));
		Assert.Equal("sound_clip4", Sound(copy));
		NoErrors();
	}

	[Fact]
	public void Faces_a_target_on_its_left_as_the_chase_ends_and_as_the_attack_begins() => FacesOnItsLeft(typeof(Attack_Animals_Mammoth));

	[Fact]
	public void Range_wakes_for_a_player_only_and_then_removes_itself()
	{
		Scene.Build();
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Mammoth), Vector3.forward);
		var mammoth = monster.GetComponent<Attack_Animals_Mammoth>();
		mammoth.monster_States = Monster_States_Mammoth.Ready;
		GameObject range = Range(monster);
		Step();
		// Visitors come in the order AttackAnimal, Untagged, Player, so Ready must hold through
		// the first two before the Player wakes it.
		foreach (string tag in new[] { "AttackAnimal", "Untagged", "Player" })
		{
			var visitor = new GameObject(tag) { tag = tag }.AddComponent<CapsuleCollider>();
			range.SendMessage("OnTriggerEnter", visitor);
			Assert.Equal(tag == "Player" ? Monster_States_Mammoth.WakeUp : Monster_States_Mammoth.Ready, mammoth.monster_States);
		}
		// The removal is checked after a Step because Unity's Destroy takes effect only at the end
		// of the frame.
		Step();
		Assert.Null(range.GetComponent<Mammoth_Range>());
		Assert.Null(range.GetComponent<SphereCollider>());
	}
}

using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class Attack_Animals_SkeletonTests : Host
{
	[Fact]
	public void Master_chases_hits_stomps_and_dies_while_the_client_copy_mirrors_it() => Fight(typeof(Attack_Animals_Skeleton), "sound_clip3");

	[Fact]
	public void Only_a_single_swing_is_followed_by_the_stomp() => SingleSwingStomps(typeof(Attack_Animals_Skeleton));

	[Fact]
	public void Faces_a_target_on_its_left_as_the_chase_ends_and_as_the_swing_begins() => FacesOnItsLeft(typeof(Attack_Animals_Skeleton));

	/// <summary>
	/// The fight of a monster that chases, swings, stomps after a single swing and dies, mirrored by its
	/// client copy, which dies with deathSound (the Skeleton and the Tree Ent; states read by name).
	/// </summary>
	internal static void Fight(Type type, string deathSound)
	{
		GameObject player = Scene.Build();
		GameObject monster = Scene.Monster(type, new Vector3(0, 0, 12));
		Component beast = monster.GetComponent(type);
		GameObject copy = ClientCopy(monster, type);
		Component copied = copy.GetComponent(type);
		var status = player.GetComponent<Characters_Status>();

		RunUntil(() => State(beast) == "Chasing");
		RunUntil(() => State(beast) == "Attack");
		Step();
		Assert.True(Playing("attackAnimation" + Field(beast, "attack_type"), monster, copy));
		Assert.Equal("Attack", State(copied));
		RunUntil(() => status.hp < 100);
		Assert.Equal(90, status.hp);
		Assert.True((monster.transform.position - new Vector3(0, 0, 12)).magnitude > 1);
		RunUntil(() => State(beast) == "Stomp_Attack_Ready");
		Step();
		Assert.True(Playing("stomp_Attack_ReadyAnimation", monster, copy));
		Assert.Equal("sound_clip1", Sound(copy));
		RunUntil(() => State(beast) == "Stomp_Attack");
		float hp = status.hp;
		Run(0.6f);
		Assert.True(Playing("stomp_AttackAnimation", monster, copy));
		Assert.Equal(hp - 10, status.hp);
		Mirrors(copy, monster);

		// Each hit is capped at 27.
		HitToDeath(monster, copied, 100, 100);
		Assert.Equal("Death", State(beast));
		Assert.Equal(0, Scene.Health(beast));
		Step();
		Assert.Equal("Death", State(copied));
		Assert.True(Playing("deathAnimation", monster, copy));
		Assert.Equal(deathSound, Sound(copy));
		NoErrors();
	}

	/// <summary>Over a minute of fighting, the stomp follows a single swing and rest a longer combo; both happen.</summary>
	internal static void SingleSwingStomps(Type type)
	{
		Scene.Build();
		Component beast = Scene.Monster(type, new Vector3(0, 0, 12)).GetComponent(type);
		string was = State(beast);
		int swings = 0, last = -1;
		var seen = new HashSet<int>();
		for (float t = 0; t < 60; t += Engine.step)
		{
			Step();
			string now = State(beast);
			int attack = (int)Field(beast, "attack_type");
			if (now == "Attack" && (was != now || attack != last))
				swings++;
			if (was == "Attack" && now != was)
			{
				Assert.Equal(swings == 1 ? "Stomp_Attack_Ready" : "Idle", now);
				seen.Add(swings);
				swings = 0;
			}
			last = attack;
			was = now;
		}
		Assert.Contains(1, seen);
		Assert.True(seen.Count > 1);
	}
}

/*
 * Walks the Bullhound through its status numbers in order: standby at -1 until the test sets 0,
 * then 1 for the jump, 2 airborne, 3 landing, 4 the motion clip, 7 running, 8 butting and -99
 * dead. At each stage the clip and sound are compared between master and client copy, as are the
 * camera shakes. The other tests check that it turns toward a player on its left as a butt begins,
 * and that standby ignores damage while ground under it shortens the leap.
 */
using UnityEngine;
using Xunit;

public class Attack_Animals_BullhoundTests : Host
{
	[Fact]
	public void Woken_master_leaps_in_butts_and_dies_while_the_client_copy_mirrors_it()
	{
		GameObject player = Scene.Build();
		var shake = CameraShake();
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Bullhound), new Vector3(0, 0, 12));
		var hound = monster.GetComponent<Attack_Animals_Bullhound>();
		// The probe's log is later expected to hold Death_Boss and nothing else.
		var probe = monster.AddComponent<Heard>();
		GameObject copy = ClientCopy(monster, typeof(Attack_Animals_Bullhound));
		var copyShake = OnClient(CameraShake);
		var copied = copy.GetComponent<Attack_Animals_Bullhound>();
		var status = player.GetComponent<Characters_Status>();

		// Nothing in the scripts wakes it: the game sets its status from standby (-1) to 0, as
		// Hell_Controller does for its twin, the Hellhound boss.
		hound.status = 0;
		RunUntil(() => hound.status == 1);
		Step();
		Assert.True(Playing("jumpAnimation0", monster, copy));
		Assert.Equal("sound_clip1", Sound(copy));
		RunUntil(() => hound.status == 2);
		Vector3 push = monster.GetComponent<Rigidbody>().velocity;
		Assert.True(push.y > 0 && push.z > 0);
		// No ground under it: it lands after 3 s, shaking the camera on both clients.
		RunUntil(() => hound.status == 3);
		Assert.True(Playing("jumpAnimation2", monster, copy));
		Assert.Equal(1, shake.Count("Start_Shake"));
		Assert.Equal(1, copyShake.Count("Start_Shake"));
		Assert.Equal("sound_clip0", Sound(copy));
		RunUntil(() => hound.status == 4);
		Step();
		Assert.True(Playing("motionAnimation0", monster, copy));
		Assert.Equal("sound_clip1", Sound(copy));

		RunUntil(() => hound.status == 7);
		Step();
		Assert.True(Playing("runAnimation", monster, copy));
		Assert.Equal("sound_clip0", Sound(copy));
		RunUntil(() => hound.status == 8);
		Step();
		Assert.True(Playing("attackAnimation" + hound.attack_type, monster, copy));
		// The copy plays the same butt clip as the master.
		Assert.Equal(hound.attack_type, copied.attack_type);
		RunUntil(() => status.hp < 100);
		Assert.Equal(90, status.hp);
		Mirrors(copy, monster);

		// Each hit is capped at 27.
		HitToDeath(monster, copied, 100, 100);
		Assert.Equal(-99, hound.status);
		Assert.Equal(0, hound.health);
		Assert.Equal(new[] { "Death_Boss" }, probe.log);
		Step();
		Assert.Equal(-99, copied.status);
		Assert.True(Playing("deathAnimation", monster, copy));
		Assert.Equal("sound_clip2", Sound(copy));
		Assert.Equal("Ragdoll", copy.tag);
		// The body is made kinematic 3 s after the death clip.
		Run(4.1f);
		Assert.True(monster.GetComponent<Rigidbody>().isKinematic && copy.GetComponent<Rigidbody>().isKinematic);
		NoErrors();
	}

	[Fact]
	public void Faces_a_target_on_its_left_as_a_butt_begins()
	{
		GameObject player = Scene.Build();
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Bullhound), new Vector3(0, 0, 12));
		var hound = monster.GetComponent<Attack_Animals_Bullhound>();
		hound.status = 0;
		RunUntil(() => hound.status == 7);
		// Moving the player to its left while it runs starts the butt (status 8) on the next
		// frame. The second move checks that it turns to face the player, with the yaw ending
		// between -1 and 1.
		OnItsLeft(player, monster, 0.6f);
		Step();
		Assert.Equal(8, hound.status);

		OnItsLeft(player, monster, 0.6f);
		Step();
		Assert.InRange(Yaw(monster, player.transform.position), -1, 1);
	}

	[Fact]
	public void In_standby_it_takes_no_damage_and_once_woken_lands_as_soon_as_the_ground_is_under_it()
	{
		Scene.Build();
		var ground = new GameObject("Ground");
		// A box 100 by 100 centred at y -0.5 with height 1 has its top at y 0, so the monster at
		// ground level has ground directly under it.
		ground.AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);
		ground.transform.position = new Vector3(0, -0.5f, 0);
		var hound = Scene.Monster(typeof(Attack_Animals_Bullhound), new Vector3(0, 0, 12)).GetComponent<Attack_Animals_Bullhound>();
		// A new GameObject sits on layer 0, so the hound's ray sees only the default layer that
		// the ground is on.
		hound.raycastMask = 1 << ground.layer;

		Run(10);
		// After ten seconds in standby the status is still -1, and this hit of 20 is ignored,
		// leaving health at 100.
		hound.SendMessage("Damage", 20);
		Assert.Equal(-1, hound.status);
		Assert.Equal(100, hound.health);

		hound.status = 0;
		RunUntil(() => hound.status == 2);
		float leap = Time.time;
		// The ray is not looked at in the first second of the leap.
		RunUntil(() => hound.status == 3);
		// With ground found, the landing comes at most 0.1 s after the one-second window ends, not
		// after the 3 s fall seen without ground.
		Assert.InRange(Time.time - leap, 1, 1.1f);
	}
}

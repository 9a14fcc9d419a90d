using UnityEngine;
using Xunit;

public class Attack_Animals_BullhoundTests : Host
{
	class Probe : MonoBehaviour
	{
		public int shakes, deaths;
		void Start_Shake() => shakes++;
		void Death_Boss() => deaths++;
	}

	static string Sound(GameObject go) => go.GetComponent<AudioSource>().clip?.name;

	static Probe Shakes() => GameObject.FindWithTag("CameraShake").AddComponent<Probe>();

	[Fact]
	public void Woken_master_leaps_in_butts_and_dies_while_the_client_copy_mirrors_it()
	{
		GameObject player = Scene.Build();
		var shake = Shakes();
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Bullhound), new Vector3(0, 0, 12));
		var hound = monster.GetComponent<Attack_Animals_Bullhound>();
		var probe = monster.AddComponent<Probe>();
		GameObject copy = ClientCopy(monster, typeof(Attack_Animals_Bullhound));
		Engine.client = 1;
		var copyShake = Shakes();
		Engine.client = 0;
		var copied = copy.GetComponent<Attack_Animals_Bullhound>();
		var status = player.GetComponent<Characters_Status>();
		bool Both(string clip) => monster.GetComponent<Animation>().IsPlaying(clip) && copy.GetComponent<Animation>().IsPlaying(clip);

		// Nothing in the scripts wakes it: the game sets its status from standby (-1) to 0, as
		// Hell_Controller does for its twin, the Hellhound boss.
		hound.status = 0;
		RunUntil(() => hound.status == 1);
		Step();
		Assert.True(Both("jumpAnimation0"));
		Assert.Equal("sound_clip1", Sound(copy));
		RunUntil(() => hound.status == 2);
		Vector3 push = monster.GetComponent<Rigidbody>().velocity;
		Assert.True(push.y > 0 && push.z > 0);
		// No ground under it: it lands after 3 s, shaking the camera on both clients.
		RunUntil(() => hound.status == 3);
		Assert.True(Both("jumpAnimation2"));
		Assert.Equal(1, shake.shakes);
		Assert.Equal(1, copyShake.shakes);
		Assert.Equal("sound_clip0", Sound(copy));
		RunUntil(() => hound.status == 4);
		Step();
		Assert.True(Both("motionAnimation0"));
		Assert.Equal("sound_clip1", Sound(copy));

		RunUntil(() => hound.status == 7);
		Step();
		Assert.True(Both("runAnimation"));
		Assert.Equal("sound_clip0", Sound(copy));
		RunUntil(() => hound.status == 8);
		Step();
		Assert.True(Both("attackAnimation" + hound.attack_type));
		Assert.Equal(hound.attack_type, copied.attack_type);
		RunUntil(() => status.hp < 100);
		Assert.Equal(90, status.hp);
		Assert.True((copy.transform.position - monster.transform.position).magnitude < 0.5f);
		Assert.True((copy.transform.forward - monster.transform.forward).magnitude < 0.1f);

		// Each hit is capped at 27.
		monster.SendMessage("Damage", 100);
		Step();
		Assert.Equal(73, copied.health);
		Engine.client = 1;
		Assert.NotNull(GameObject.Find("BloodEffect(Clone)"));
		Engine.client = 0;
		for (int hit = 0; hit < 3; hit++)
			monster.SendMessage("Damage", 100);
		Assert.Equal(-99, hound.status);
		Assert.Equal(0, hound.health);
		Assert.Equal(1, probe.deaths);
		Step();
		Assert.Equal(-99, copied.status);
		Assert.True(Both("deathAnimation"));
		Assert.Equal("sound_clip2", Sound(copy));
		Assert.Equal("Ragdoll", copy.tag);
		// The body is made kinematic 3 s after the death clip.
		Run(4.1f);
		Assert.True(monster.GetComponent<Rigidbody>().isKinematic && copy.GetComponent<Rigidbody>().isKinematic);
		NoErrors();
	}

	[Fact]
	public void In_standby_it_takes_no_damage_and_once_woken_lands_as_soon_as_the_ground_is_under_it()
	{
		Scene.Build();
		var ground = new GameObject("Ground");
		ground.AddComponent<BoxCollider>().size = new Vector3(100, 1, 100);
		ground.transform.position = new Vector3(0, -0.5f, 0);
		var hound = Scene.Monster(typeof(Attack_Animals_Bullhound), new Vector3(0, 0, 12)).GetComponent<Attack_Animals_Bullhound>();
		hound.raycastMask = 1 << ground.layer;

		Run(10);
		hound.SendMessage("Damage", 20);
		Assert.Equal(-1, hound.status);
		Assert.Equal(100, hound.health);

		hound.status = 0;
		RunUntil(() => hound.status == 2);
		float leap = Time.time;
		// The ray is not looked at in the first second of the leap.
		RunUntil(() => hound.status == 3);
		Assert.InRange(Time.time - leap, 1, 1.1f);
	}
}

using UnityEngine;
using Xunit;
using S = Monster_States_Gorilla;

public class Attack_Animals_Gorilla_KingKongTests : Host
{
	[Fact]
	public void Woken_by_its_range_it_chases_hits_shakes_eats_to_heal_and_dies_while_the_client_copy_mirrors_it()
	{
		Prefab.clipLength = 2;
		GameObject player = Scene.Build();
		var shake = CameraShake();
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Gorilla_KingKong), new Vector3(0, 0, 12));
		var kong = monster.GetComponent<Attack_Animals_Gorilla_KingKong>();
		var heard = monster.AddComponent<Heard>();
		var hinge = new GameObject("hand") { transform = { parent = monster.transform } }.AddComponent<HingeJoint>();
		kong.monster_States = S.Ready;
		kong.eat_time = 10;
		var copied = ClientCopy(monster, typeof(Attack_Animals_Gorilla_KingKong)).GetComponent<Attack_Animals_Gorilla_KingKong>();
		var copyShake = OnClient(CameraShake);
		var status = player.GetComponent<Characters_Status>();

		Run(1);
		Assert.Equal("readyAnimation", monster.GetComponent<Animation>().clip.name);
		Assert.Equal(new Vector3(0, 0, 12), monster.transform.position);
		new GameObject("range").AddComponent<Gorilla_Range>().OnTriggerEnter(player.GetComponent<Collider>());
		Assert.Equal(S.Idle, kong.monster_States);

		RunUntil(() => kong.monster_States == S.Chasing);
		RunUntil(() => Playing("attackAnimation0", monster));
		Step();
		Assert.Equal(S.Attack, copied.monster_States);
		Assert.Equal("sound_clip5", Sound(copied));
		RunUntil(() => status.hp < 100);
		Assert.Equal(90, status.hp);
		Assert.True((copied.transform.position - monster.transform.position).magnitude < 0.5f);
		Assert.True((copied.transform.forward - monster.transform.forward).magnitude < 0.1f);
		// 1.3 s into the swing the camera shakes on both clients, with sound 0.
		RunUntil(() => shake.log.Count == 1 && copyShake.log.Count == 1, 1);
		Assert.Equal("sound_clip0", Sound(monster));
		Assert.Equal("sound_clip0", Sound(copied));

		kong.Damage(50);
		Step();
		Assert.Equal(73, kong.health);
		Assert.Equal(73, copied.health);
		Assert.NotNull(OnClient(() => GameObject.Find("BloodEffect(Clone)")));

		// A player's body near by: hungry and idle, it walks to it, holds it by its catch point, and the meal heals it.
		var body = new GameObject("body");
		body.AddComponent<Ragdoll_Player>();
		var point = new GameObject("spine") { transform = { parent = body.transform } };
		point.AddComponent<CatchPoint>();
		var held = point.AddComponent<Rigidbody>();
		body.transform.position = monster.transform.position + new Vector3(4, 0, 0);
		RunUntil(() => kong.monster_States == S.Eating, 30);
		Assert.Same(held, hinge.connectedBody);
		Assert.Equal(LayerMask.NameToLayer("Ragdoll_No_Eat"), point.layer);
		Step();
		Assert.Equal("eatingAnimation", monster.GetComponent<Animation>().clip.name);
		Assert.True(kong.BloodEffect2.activeSelf);
		Assert.Equal(S.Eating, copied.monster_States);
		Assert.True(copied.GetComponent<AudioSource>().loop);
		RunUntil(() => kong.monster_States == S.Idle, 11);
		Assert.Equal(100, kong.health);
		Assert.False(kong.BloodEffect2.activeSelf);

		for (int hit = 0; hit < 4; hit++)
			kong.Damage(27);
		Assert.Equal(S.Death, kong.monster_States);
		Assert.Equal(0, kong.health);
		Assert.Equal(new[] { "Death_Kingkong" }, heard.log);
		Assert.Equal("Ragdoll", monster.tag);
		Step();
		Assert.Equal(S.Death, copied.monster_States);
		Assert.Equal("deathAnimation", copied.GetComponent<Animation>().clip.name);
		Assert.Equal("Ragdoll", copied.tag);
		NoErrors();
	}
}

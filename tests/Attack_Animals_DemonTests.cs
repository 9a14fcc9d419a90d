/*
 * Runs a Demon through each of its attacks in turn, with master and client copy compared at each
 * one. The attacks are a pounce from middle distance, a bite within attack_Distance, a flame once
 * health reaches half and flame_time has passed, a fireball after chasing out of reach, and a
 * charge with camera shake. The second test pins the flame to exactly half of 100 and counts one
 * charge per player.
 */
using UnityEngine;
using Xunit;

public class Attack_Animals_DemonTests : Host
{
	[Fact]
	public void Master_jumps_bites_flames_throws_charges_and_dies_while_the_client_copy_mirrors_it()
	{
		GameObject player = Scene.Build();
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Demon), new Vector3(0, 0, 12));
		var demon = monster.GetComponent<Attack_Animals_Demon>();
		// Its prefab's throw outlasts fireball_time, and it charges after 70 s.
		demon.fireballAnimation.length = 2;
		demon.running_attack_time = 70;
		GameObject copy = ClientCopy(monster, typeof(Attack_Animals_Demon));
		var copied = copy.GetComponent<Attack_Animals_Demon>();
		var status = player.GetComponent<Characters_Status>();
		status.hp = 1000; // a player who lasts the whole fight
		Animation animation = monster.GetComponent<Animation>(), copyAnimation = copy.GetComponent<Animation>();
		AudioSource copySound = copy.GetComponent<AudioSource>();
		var shakes = CameraShake();
		var copyShakes = OnClient(CameraShake);

		// Between 1.6 and 2.4 from the player it pounces, and the pounce lands at the clip's end.
		RunUntil(() => demon.monster_States == Monster_States_Demon.Chasing);
		RunUntil(() => demon.monster_States == Monster_States_Demon.Jump_Attack && animation.IsPlaying("jump_AttackAnimation"));
		// A spawn at z 12 means it ran about 10 before the pounce.
		Assert.InRange(monster.transform.position.z, 1.6f, 2.4f);
		Run(0.5f);
		Assert.Equal(Monster_States_Demon.Jump_Attack, copied.monster_States);
		Assert.True(copyAnimation.IsPlaying("jump_AttackAnimation"));
		Assert.Equal("sound_clip4", copySound.clip.name);
		Mirrors(copy, monster, 0.1f);
		RunUntil(() => status.hp < 1000);
		Assert.Equal(990, status.hp);

		// Within attack_Distance it bites.
		player.transform.position = monster.transform.position + monster.transform.forward * 0.5f;
		RunUntil(() => demon.monster_States == Monster_States_Demon.Attack && animation.IsPlaying(demon.attackAnimation[demon.attack_type].name));
		RunUntil(() => status.hp < 990);
		Assert.True(copyAnimation.IsPlaying(animation.clip.name));

		// One hit takes at most 27; at half health it may breathe fire once flame_time has passed.
		monster.SendMessage("Damage", 40);
		monster.SendMessage("Damage", 40);
		// Each 40 is capped at 27: 100 - 27 - 27 = 46.
		Assert.Equal(46, demon.health);
		Step();
		Assert.Equal(46, copied.health);
		Assert.NotNull(OnClient(() => GameObject.Find("BloodEffect(Clone)")));
		RunUntil(() => demon.monster_States == Monster_States_Demon.Flame && animation.IsPlaying("flameAnimation"));
		// The flame waits for flame_time as well as for the health drop.
		Assert.True(Time.time >= demon.flame_time);
		Step();
		Assert.Equal(1, demon.flame_ParticleSystems[0].emissionRate);
		Assert.Equal(1, copied.flame_ParticleSystems[0].emissionRate);
		float hp = status.hp;
		RunUntil(() => status.hp < hp);
		RunUntil(() => demon.monster_States == Monster_States_Demon.End_Flame);
		Run(0.5f);
		// Half a second into End_Flame the copy's emission has fallen to about half.
		Assert.InRange(copied.flame_ParticleSystems[0].emissionRate, 0.4f, 0.6f);

		// Five seconds of chasing out of reach end in a fireball.
		player.transform.position = monster.transform.position + monster.transform.forward * 40;
		RunUntil(() => demon.monster_States == Monster_States_Demon.Fireball);
		RunUntil(() => GameObject.Find("fireball(Clone)") != null);
		Assert.True(animation.IsPlaying("fireballAnimation"));
		Assert.True(copyAnimation.IsPlaying("fireballAnimation"));

		// A chase after running_attack_time turns into a charge at the player, once per player.
		RunUntil(() => demon.monster_States == Monster_States_Demon.Running_Attack);
		Step();
		// The latest Set_Shake on each client is true during the charge and false one frame after
		// the charge ends.
		Assert.All(new[] { shakes, copyShakes }, s => Assert.Equal(true, s.Last("Set_Shake")));
		Assert.True(copySound.loop && copySound.clip.name == "sound_clip0");
		Assert.True(copyAnimation.IsPlaying("running_AttackAnimation"));
		hp = status.hp;
		RunUntil(() => demon.monster_States == Monster_States_Demon.Idle);
		Assert.True(status.hp < hp);
		// The charge stops within attack_Distance of the player, who has lost hp to it.
		Assert.True((monster.transform.position - player.transform.position).magnitude <= demon.attack_Distance);
		Step();
		Assert.All(new[] { shakes, copyShakes }, s => Assert.Equal(false, s.Last("Set_Shake")));

		monster.SendMessage("Damage", 27);
		// 46 - 27 = 19, and the second 27 brings health to 0 rather than below it.
		monster.SendMessage("Damage", 27);
		Assert.Equal(Monster_States_Demon.Death, demon.monster_States);
		Assert.Equal(0, demon.health);
		Assert.True(animation.IsPlaying("deathAnimation"));
		Assert.Equal("Ragdoll", monster.tag);
		Step();
		Assert.Equal(Monster_States_Demon.Death, copied.monster_States);
		Assert.True(copyAnimation.IsPlaying("deathAnimation"));
		Assert.Equal("sound_clip6", copySound.clip.name);
		NoErrors();
	}

	[Fact]
	public void Flame_waits_for_half_health_and_a_charge_comes_once_per_player()
	{
		GameObject player = Scene.Build();
		var other = new GameObject("Player 2") { tag = "Player" };
		// It is spawned 0.5 from the player so that it is in reach at once, and
		// running_attack_time 0 lets a charge come whenever a chase allows one.
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Demon), new Vector3(0, 0, -0.5f));
		var demon = monster.GetComponent<Attack_Animals_Demon>();
		demon.running_attack_time = 0;
		Step();
		monster.SendMessage("Damage", 27);
		// 27 + 22 = 49 leaves 51, one point above half of 100.
		monster.SendMessage("Damage", 22);
		RunUntil(() => demon.monster_States == Monster_States_Demon.Flame || Time.time > 36, 37);
		Assert.Equal(51, demon.health);
		Assert.NotEqual(Monster_States_Demon.Flame, demon.monster_States);
		// At 51 no flame comes by Time.time 36. This one point brings health to 50, and the flame
		// follows within 5.
		monster.SendMessage("Damage", 1);
		RunUntil(() => demon.monster_States == Monster_States_Demon.Flame, 5);

		// Out of reach, a chase past running_attack_time charges as many times as there are players.
		player.transform.position = new Vector3(0, 0, 20);
		other.transform.position = new Vector3(1, 0, 20);
		int charges = 0;
		var was = demon.monster_States;
		// Counts entries into Running_Attack using the previous frame's state in was, and stops at
		// the first Idle after a charge.
		RunUntil(() =>
		{
			if (demon.monster_States == Monster_States_Demon.Running_Attack && was != Monster_States_Demon.Running_Attack)
				charges++;
			was = demon.monster_States;
			return charges > 0 && was == Monster_States_Demon.Idle;
		}, 20);
		// Two charges for two players.
		Assert.Equal(2, charges);
		Assert.True(player.GetComponent<Characters_Status>().hp < 100);
		NoErrors();
	}

	[Fact]
	public void Faces_a_target_on_its_left_as_the_chase_ends_and_as_the_bite_begins() => FacesOnItsLeft(typeof(Attack_Animals_Demon));
}

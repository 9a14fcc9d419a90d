/*
 * Checks that Flame_Emit sets its particle emission rate to the whole seconds left of the dragon's
 * flame, flame_time minus check_time, capped at 3. The flame sits under a mouth child of the
 * monster.
 */
using UnityEngine;
using Xunit;

public class Flame_EmitTests : Host
{
	[Fact]
	public void The_flame_emits_the_whole_seconds_left_capped_at_3()
	{
		Scene.Build();
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Dragon), Vector3.zero);
		var dragon = monster.GetComponent<Attack_Animals_Dragon>();
		dragon.flame_time = 4.5f;
		var mouth = new GameObject("mouth") { transform = { parent = monster.transform } };
		var flame = new GameObject("flame") { transform = { parent = mouth.transform } };
		var particles = flame.AddComponent<ParticleSystem>();
		flame.AddComponent<Flame_Emit>()._ParticleSystem = particles;

		// Worked: 4.5 - 0 = 4.5, capped to 3. At check_time 1.8, 2.7 is left, giving 2. At 4.2,
		// 0.3 is left, giving 0.
		Step();
		Assert.Equal(3, particles.emissionRate);
		RunUntil(() => dragon.check_time >= 1.8f);
		Assert.Equal(2, particles.emissionRate);
		RunUntil(() => dragon.check_time >= 4.2f);
		Assert.Equal(0, particles.emissionRate);
		NoErrors();
	}
}

/*
 * Checks that LoadParticle creates its first particle clone at about 2 s and the next one 1.3 s
 * later.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LoadParticleTests : Host
{
	[Fact]
	public void After_2_seconds_spawns_a_particle_every_1_3_seconds()
	{
		var loader = new GameObject("loader");
		loader.AddComponent<LoadParticle>();
		Prefab.Fill(loader);
		int Count() => Object.FindObjectsOfType(typeof(Transform)).Count(t => t.name == "particle(Clone)");

		RunUntil(() => Count() == 1);
		float first = Time.time;
		Assert.InRange(first, 2, 2.1f);
		RunUntil(() => Count() == 2);
		// The upper bound allows one step of lag plus float rounding.
		Assert.InRange(Time.time - first, 1.3f, 1.3f + Engine.step + 1e-3f);
	}
}

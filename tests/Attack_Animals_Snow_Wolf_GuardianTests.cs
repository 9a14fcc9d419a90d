/*
 * Runs the shared guardian-wolf fight with the snow wolf and, while the jump clip plays, checks
 * the copy's attack_type is 1 and that a frostWave clone exists on the client.
 */
using UnityEngine;
using Xunit;

public class Attack_Animals_Snow_Wolf_GuardianTests : Host
{
	[Fact]
	public void Fights_as_the_wild_wolf_while_the_client_copy_sends_a_frost_wave_at_the_jump()
	{
		Attack_Animals_Wild_Wolf_GuardianTests.Fight(typeof(Attack_Animals_Snow_Wolf_Guardian), (copy, until) =>
		{
			Assert.Equal(1, copy.GetComponent<Attack_Animals_Snow_Wolf_Guardian>().attack_type);
			Engine.client = 1;
			Assert.NotNull(GameObject.Find("frostWave(Clone)"));
			Engine.client = 0;
		});
	}
}

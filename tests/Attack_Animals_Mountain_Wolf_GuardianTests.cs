using UnityEngine;
using Xunit;

public class Attack_Animals_Mountain_Wolf_GuardianTests : Host
{
	[Fact]
	public void Fights_as_the_wild_wolf_while_the_client_copy_plays_its_sounds_and_shakes()
	{
		var heard = Attack_Animals_Wild_Wolf_GuardianTests.Fight(typeof(Attack_Animals_Mountain_Wolf_Guardian), (copy, until) =>
		{
			var copied = copy.GetComponent<Attack_Animals_Mountain_Wolf_Guardian>();
			Assert.Equal(1, copied.attack_type);
			// With the player's body left out of the list, the wolf walks on: the copy's walk shakes.
			GameObject.FindWithTag("Player").layer = LayerMask.NameToLayer("Ragdoll");
			until(() => copied.status == 1);
			Step();
		});
		Assert.Contains("1:sound_clip0", heard);
		Assert.Contains("1:shake", heard);
		Assert.Contains("2:sound_clip1", heard);
		Assert.Contains("3:sound_clip5", heard);
	}
}

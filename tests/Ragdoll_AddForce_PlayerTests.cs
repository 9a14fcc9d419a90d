/*
 * Checks that a player ragdoll spawned through PhotonNetwork is pushed by the hit force stored in
 * ObscuredPrefs under DAMAGE_FORCE, and that the stored force is then cleared so a later ragdoll
 * stays at rest.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class Ragdoll_AddForce_PlayerTests : Host
{
	[Fact]
	public void The_players_ragdoll_is_pushed_by_the_stored_hit_force_once()
	{
		var prefab = Engine.Asset("Player_Ragdoll");
		prefab.AddComponent<PhotonView>();
		prefab.AddComponent<Rigidbody>();
		prefab.AddComponent<Ragdoll_AddForce_Player>();
		// Registering the prefab under this name lets PhotonNetwork.Instantiate find it by the
		// same name.
		Resources.Add("Player_Ragdoll", prefab);
		ObscuredPrefs.SetInt("DAMAGE_FORCE", 100);

		GameObject ragdoll = PhotonNetwork.Instantiate("Player_Ragdoll", Vector3.zero, Quaternion.identity, 0);
		Step();
		// 500 up and 500 back over one 0.02 s step of a 1 kg body.
		Assert.Equal(new Vector3(0, 10, -10), ragdoll.GetComponent<Rigidbody>().velocity);
		// The stored force is reset to 0 after use, so the second spawn below gets no push.
		Assert.Equal(0, ObscuredPrefs.GetInt("DAMAGE_FORCE"));
		GameObject next = PhotonNetwork.Instantiate("Player_Ragdoll", Vector3.zero, Quaternion.identity, 0);
		Step();
		Assert.Equal(Vector3.zero, next.GetComponent<Rigidbody>().velocity);
		NoErrors();
	}
}

/*
 * Checks that Ragdoll_AddForce pushes a ragdoll up and along its forward when this client created
 * it over the network. A copy with the same viewID on client 1 gets no push.
 */
using UnityEngine;
using Xunit;

public class Ragdoll_AddForceTests : Host
{
	[Fact]
	public void The_owner_pushes_a_new_ragdoll_up_and_forward()
	{
		var prefab = Engine.Asset("ragdoll");
		prefab.AddComponent<PhotonView>();
		prefab.AddComponent<Rigidbody>();
		prefab.AddComponent<Ragdoll_AddForce>();
		// Registered under this path so PhotonNetwork.Instantiate can find the prefab.
		Resources.Add("Animals/ragdoll", prefab);
		GameObject ragdoll = PhotonNetwork.Instantiate("Animals/ragdoll", Vector3.zero, Quaternion.identity, 0);
		// The 90 degree turn about y points forward along +x.
		ragdoll.transform.Rotate(0, 90, 0);
		Engine.client = 1;
		// The copy comes from a plain Instantiate on client 1 and is then given the master's
		// viewID.
		GameObject copy = (GameObject)Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);
		Engine.client = 0;
		copy.GetComponent<PhotonView>().viewID = ragdoll.GetComponent<PhotonView>().viewID;

		Step();
		// 5000 up and 5000 forward (x once turned) over one 0.02 s step of a 1 kg body.
		Assert.InRange((ragdoll.GetComponent<Rigidbody>().velocity - new Vector3(100, 100, 0)).magnitude, 0, 1e-3f);
		Assert.Equal(Vector3.zero, copy.GetComponent<Rigidbody>().velocity);
		NoErrors();
	}
}

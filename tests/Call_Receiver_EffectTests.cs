/*
 * Creates networked effects under chosen clients and checks that only the owner's effect, along
 * with the copy sharing its viewID, is removed after 5 s.
 */
using UnityEngine;
using Xunit;

public class Call_Receiver_EffectTests : Host
{
	static GameObject Effect(int client)
	{
		Engine.client = client;
		var go = new GameObject("effect");
		go.AddComponent<PhotonView>();
		go.AddComponent<Call_Receiver_Effect>();
		Engine.client = 0;
		return go;
	}

	[Fact]
	public void The_owner_removes_a_networked_effect_after_5_seconds_and_a_non_owner_does_not()
	{
		GameObject effect = Effect(0), copy = Effect(1), notMine = Effect(1);
		// Sharing the viewID ties the copy to the owner's effect; notMine keeps its own.
		copy.GetComponent<PhotonView>().viewID = effect.GetComponent<PhotonView>().viewID;

		Run(4.9f);
		Assert.True(effect && copy);
		Run(0.12f);
		Assert.True(effect == null && copy == null);
		Run(6);
		Assert.True(notMine);
		NoErrors();
	}
}

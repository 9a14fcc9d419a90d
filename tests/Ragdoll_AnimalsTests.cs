/*
 * Builds Ragdoll_Animals bodies as chosen Photon clients and runs them on the host clock, checking
 * that eating a body over the network empties it and dissolves it on both clients, and that its
 * countdown pauses while a hunter drags it.
 */
using UnityEngine;
using Xunit;

public class Ragdoll_AnimalsTests : Host
{
	static Ragdoll_Animals Body(int client)
	{
		Engine.client = client;
		var go = new GameObject("ragdoll") { layer = LayerMask.NameToLayer("Ragdoll") };
		// Kept inactive until Prefab.Fill has run, so the component's start-up code sees the
		// filled references.
		go.SetActive(false);
		go.AddComponent<PhotonView>();
		go.AddComponent<Ragdoll_Animals>();
		Prefab.Fill(go);
		go.SetActive(true);
		Engine.client = 0;
		return go.GetComponent<Ragdoll_Animals>();
	}

	[Fact]
	public void An_eaten_body_dissolves_away_on_every_client()
	{
		Ragdoll_Animals body = Body(0), copy = Body(1);
		// With a shared view ID the two objects act as one networked body, so a call sent through
		// one reaches the other.
		copy.GetComponent<PhotonView>().viewID = body.GetComponent<PhotonView>().viewID;
		Run(1);
		Assert.True(body.GetComponent<Rigidbody>().maxAngularVelocity > 0);
		Assert.Equal(body.check_time, copy.check_time);
		Assert.True(copy.GetComponent<AudioSource>().isPlaying);

		copy.Send_Eat(60);
		// The other client's body is updated at once, while the sender's own copy catches up only
		// after a step.
		Assert.Equal((40, 0), (body.eat, body.check_time));
		Step();
		Assert.Equal(40, copy.eat);
		copy.Send_Eat(40);
		Step();
		Assert.Equal(LayerMask.NameToLayer("Ragdoll_No_Eat"), copy.gameObject.layer);
		Assert.True(copy.dissolve[0].enabled);
		RunUntil(() => body == null, 1);
		Assert.InRange(body.dissolve[0].m_fTime, 0.9f, 0.95f);
		Assert.True(copy == null);
		NoErrors();
	}

	[Fact]
	public void Its_time_runs_out_only_while_nobody_drags_it()
	{
		Ragdoll_Animals body = Body(0);
		var hunter = new GameObject("hunter");
		hunter.AddComponent<PhotonView>();
		Run(10);
		body.Set_Hunter(hunter);
		Run(40);
		// Forty seconds with a hunter leave the body alive with check_time held at 0.
		Assert.True(body && body.check_time == 0);
		body.Reset_Hunter();
		// After release it still has just under thirty seconds, then it is gone within another one
		// and a half.
		Run(29.9f);
		Assert.False(body.dissolve[0].enabled);
		RunUntil(() => body == null, 1.5f);
		NoErrors();
	}
}

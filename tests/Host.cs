using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh scene for each test: the engine, the network and the player list start empty.</summary>
public abstract class Host
{
	protected Host()
	{
		Engine.Reset(1);
		PhotonNetwork.Reset();
		Player_Info.users_info.Clear();
		Prefab.clipLength = 1;
	}

	/// <summary>Runs frames, each followed by a network tick, until the condition holds.</summary>
	protected static void RunUntil(Func<bool> condition, float seconds = 60)
	{
		for (float t = 0; t < seconds && !condition(); t += Engine.step)
			Step();
		Assert.True(condition(), "not reached within " + seconds + " s");
	}

	protected static void Run(float seconds)
	{
		for (float t = 0; t < seconds; t += Engine.step)
			Step();
	}

	protected static void Step()
	{
		Engine.Step();
		PhotonNetwork.Serialize();
	}

	/// <summary>The monster's copy in a second client's scene, with the master's viewID.</summary>
	protected static GameObject ClientCopy(GameObject master, Type type)
	{
		Engine.client = 1;
		try
		{
			Scene.Build();
			var copy = Scene.Monster(type, Vector3.zero);
			copy.GetComponent<PhotonView>().viewID = master.GetComponent<PhotonView>().viewID;
			return copy;
		}
		finally
		{
			Engine.client = 0;
		}
	}

	protected static void NoErrors() => Assert.DoesNotContain(Engine.logs, l => l.StartsWith("Error"));
}

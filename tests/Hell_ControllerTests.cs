/*
 * Checks Hell_Controller's waves. It stays in state 0 until the room holds play_player_count
 * players, then starts EnemyWolf waves of 3, 6 and 10 hounds, each after the previous wave is
 * gone. After the last wave it re-tags the boss as EnemyWolf, wakes it and reaches state 99. A
 * copy on client 1 follows its state.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Hell_ControllerTests : Host
{
	static int Hounds() => GameObject.FindGameObjectsWithTag("EnemyWolf").Length;

	/// <summary>
	/// Destroys every EnemyWolf through PhotonNetwork, then steps so they are gone before the next
	/// count.
	/// </summary>
	static void KillWave()
	{
		foreach (var hound in GameObject.FindGameObjectsWithTag("EnemyWolf"))
			PhotonNetwork.Destroy(hound);
		Step();
	}

	[Fact]
	public void Waits_for_the_players_then_sends_waves_of_3_6_and_10_and_wakes_the_boss_seen_by_the_client()
	{
		Scene.Build();
		// 19 waiting hounds, exactly 3 + 6 + 10 for the three waves.
		var waiting = Enumerable.Range(0, 19).Select(i => Scene.Monster(typeof(Attack_Animals_Hellhound), new Vector3(i, 0, 30)).GetComponent<Attack_Animals_Hellhound>()).ToList();
		GameObject boss = Scene.Monster(typeof(Attack_Animals_Hellhound_Boss), new Vector3(0, 0, 40));
		boss.tag = "Fantasy_AttackAnimal";
		var master = new GameObject("Hell_Controller");
		master.AddComponent<PhotonView>();
		var hell = master.AddComponent<Hell_Controller>();
		hell.play_player_count = 2;
		Prefab.Fill(master);
		// The copy is made in client 1's scene with the master's viewID, so serialization reaches
		// it.
		Engine.client = 1;
		var copy = new GameObject("Hell_Controller");
		copy.AddComponent<PhotonView>().viewID = master.GetComponent<PhotonView>().viewID;
		var copied = copy.AddComponent<Hell_Controller>();
		Engine.client = 0;

		Run(3);
		Assert.Equal(0, hell.state);
		PhotonNetwork.room.playerCount = 2;
		RunUntil(() => Hounds() == 3);
		Assert.Equal(1, hell.state);
		Assert.Equal(3, waiting.Count(h => h.start_flag));
		Assert.Equal((hell.state, hell.create_state, hell.create_count), (copied.state, copied.create_state, copied.create_count));
		// While a wave is alive, no more hounds arrive.
		Run(3);
		Assert.Equal(3, Hounds());
		KillWave();
		RunUntil(() => Hounds() == 6);
		Run(3);
		Assert.Equal(6, Hounds());
		KillWave();
		RunUntil(() => Hounds() == 10, 5);
		Assert.Equal(19, waiting.Count(h => h.start_flag));
		// A status of -1 means the boss is still held back during the waves.
		Assert.Equal(-1, boss.GetComponent<Attack_Animals_Hellhound_Boss>().status);
		KillWave();
		// Only after the third wave dies does the state reach 99, with the boss's status at 0 or
		// more.
		RunUntil(() => hell.state == 99);
		Assert.Equal("EnemyWolf", boss.tag);
		Assert.True(boss.GetComponent<Attack_Animals_Hellhound_Boss>().status >= 0);
		Assert.Equal(99, copied.state);
		NoErrors();
	}
}

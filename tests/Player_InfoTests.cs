/*
 * Checks that Player_Info, on the master, rebuilds the static users_info about once a second. The
 * list holds the player and OurWolf and EnemyWolf objects, skipping the Ragdoll layer and other
 * tags. Other clients keep no list unless test_flag is set.
 */
using UnityEngine;
using Xunit;

public class Player_InfoTests : Host
{
	[Fact]
	public void Master_lists_live_players_and_wolves_every_search_time()
	{
		GameObject player = Scene.Build();
		var ours = new GameObject("Pet") { tag = "OurWolf" };
		var enemy = new GameObject("Hound") { tag = "EnemyWolf" };
		new GameObject("Dead") { tag = "EnemyWolf", layer = LayerMask.NameToLayer("Ragdoll") };
		new GameObject("Troll") { tag = "AttackAnimal" };

		// The first list is in place after two steps.
		Step();
		Step();
		Assert.Equal(new[] { player, ours, enemy }, Player_Info.users_info);
		var late = new GameObject("Late") { tag = "EnemyWolf" };
		Object.Destroy(ours);
		// For 0.9 s the list keeps its old contents. Within the next 0.2 s it is rebuilt without
		// the destroyed pet and with the late hound at the end.
		Run(0.9f);
		Assert.Equal(3, Player_Info.users_info.Count);
		RunUntil(() => Player_Info.users_info.Contains(late), 0.2f);
		Assert.Equal(new[] { player, enemy, late }, Player_Info.users_info);
	}

	[Fact]
	public void Other_clients_keep_no_list_unless_testing_and_the_master_waits_to_join()
	{
		// A disconnected master lists nothing.
		PhotonNetwork.connectionStateDetailed = ClientState.Disconnected;
		GameObject player = Scene.Build();
		Run(2);
		Assert.Empty(Player_Info.users_info);
		PhotonNetwork.isMasterClient = false;
		PhotonNetwork.connectionStateDetailed = ClientState.Joined;
		Run(2);
		Assert.Empty(Player_Info.users_info);
		((Player_Info)Object.FindObjectOfType(typeof(Player_Info))).test_flag = true;
		RunUntil(() => Player_Info.users_info.Contains(player), 1.1f);
	}
}

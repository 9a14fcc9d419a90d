/*
 * Exercises the golem's three parts: a controller that places a heap of pieces, pieces that gather
 * into a golem when a player touches them, and a golem that fights, dies and leaves a new heap
 * where it fell. The spawned heap and golem each get a client copy, and the long test checks that
 * each copy follows the host's states, clips, sounds, health and pose. Smaller tests check how the
 * number of distinct swings in a combo picks the next move, and which colliders can start the
 * gathering.
 */
using System;
using UnityEngine;
using Xunit;

public class Attack_Animals_GolemTests : Host
{
	/// <summary>A prefab of the game's Resources folder under "Raid Monsters/", playing its first clip by default.</summary>
	static GameObject Asset(string name, string clip, params Type[] scripts)
	{
		// Tag, layer and scripts are set on the prefab itself, so every instance made from it
		// starts with them.
		GameObject go = Engine.Asset(name);
		go.tag = "AttackAnimal";
		go.layer = LayerMask.NameToLayer("Animal");
		foreach (Type script in scripts)
			go.AddComponent(script);
		Prefab.Fill(go);
		go.GetComponent<Animation>().clip = go.GetComponent<Animation>().GetClip(clip);
		Resources.Add("Raid Monsters/" + name, go);
		return go;
	}

	[Fact]
	public void Pieces_gather_into_a_golem_that_charges_stomps_strikes_and_breaks_into_pieces_mirrored_by_the_client()
	{
		GameObject player = Scene.Build();
		var status = player.GetComponent<Characters_Status>();
		GameObject golemPrefab = Asset("Golem", "idleAnimation0", typeof(PhotonView), typeof(Animation), typeof(Attack_Animals_Golem),
			typeof(Attack_Animals_Golem_Remote), typeof(Effect_Sound), typeof(Attack_Damage));
		golemPrefab.GetComponent<Attack_Animals_Golem>().running_attack_time = 1;
		GameObject piecesPrefab = Asset("Golem_Pieces", "idleAnimation", typeof(PhotonView), typeof(Animation), typeof(Attack_Animals_Golem_Pieces), typeof(Effect_Sound));
		// A trigger sphere lets the heap receive OnTriggerEnter from the player.
		piecesPrefab.AddComponent<SphereCollider>().isTrigger = true;
		// ClampForever holds the gathering clip on its last frame rather than looping or stopping
		// it.
		piecesPrefab.GetComponent<Animation>()["intoGolemAnimation"].wrapMode = WrapMode.ClampForever;
		var controllerObject = new GameObject("Golem_Controller") { transform = { position = new Vector3(0, 0, 12) } };
		controllerObject.AddComponent<PhotonView>();
		var controller = controllerObject.AddComponent<Attack_Animals_Golem_Controller>();
		controller.Golem = golemPrefab;
		controller.Golem_Pieces = piecesPrefab;
		// Starting in Create_Golem_Pieces makes the first Step spawn the heap at the controller's
		// own position, z 12, after which the controller waits.
		controller.monster_States = Monster_States_Golem_Controller.Create_Golem_Pieces;

		Step();
		GameObject pieces = GameObject.Find("Golem_Pieces(Clone)");
		Assert.Equal(new Vector3(0, 0, 12), pieces.transform.position);
		Assert.Equal(Monster_States_Golem_Controller.Wait, controller.monster_States);
		Engine.client = 1;
		// Made while Engine.client is 1 and given the heap's viewID, this instance stands for the
		// same heap on the other client; the client is set back to 0 before stepping.
		var piecesCopy = (GameObject)UnityEngine.Object.Instantiate(piecesPrefab);
		piecesCopy.GetComponent<PhotonView>().viewID = pieces.GetComponent<PhotonView>().viewID;
		Engine.client = 0;
		Step();
		Assert.True(Playing("idleAnimation", pieces));
		// The player walks into the heap.
		player.transform.position = new Vector3(0, 0, 10);
		// The player's collider entering the trigger starts the gathering on the host at once,
		// with sound 0, and the copy follows on the next Step.
		pieces.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		Assert.Equal(Monster_States_Golem_Pieces.IntoGolem, pieces.GetComponent<Attack_Animals_Golem_Pieces>().monster_States);
		Assert.Equal("sound_clip0", Sound(pieces));
		Step();
		Assert.Equal(Monster_States_Golem_Pieces.IntoGolem, piecesCopy.GetComponent<Attack_Animals_Golem_Pieces>().monster_States);
		Assert.True(Playing("intoGolemAnimation", piecesCopy));
		Assert.Equal("sound_clip0", Sound(piecesCopy));
		// Once the gathering ends, both heaps are destroyed and the controller has moved on to
		// Create_Golem, having spawned Golem(Clone).
		RunUntil(() => pieces == null, 1.1f);
		Assert.True(piecesCopy == null);
		Assert.Equal(Monster_States_Golem_Controller.Create_Golem, controller.monster_States);

		GameObject golem = GameObject.Find("Golem(Clone)");
		var attack = golem.GetComponent<Attack_Animals_Golem>();
		var animation = golem.GetComponent<Animation>();
		GameObject copy = ClientCopy(golem, typeof(Attack_Animals_Golem));
		var copied = copy.GetComponent<Attack_Animals_Golem>();
		var shake = OnClient(CameraShake);
		var heard = golem.AddComponent<Heard>();

		RunUntil(() => attack.monster_States == Monster_States_Golem.Running_Attack);
		RunUntil(() => animation.IsPlaying("running_AttackAnimation"), 0.05f);
		Assert.True(attack.isControll);
		Assert.False(copied.isControll);
		Assert.Equal(Monster_States_Golem.Running_Attack, copied.monster_States);
		Assert.True(Playing("running_AttackAnimation", copy));
		RunUntil(() => attack.monster_States == Monster_States_Golem.Stomp_Attack_Ready);
		// The charge's hit has already taken the player from 100 to 90 before the stomp is
		// readied.
		Assert.Equal(90, status.hp);
		Step();
		Assert.True(animation.IsPlaying("stomp_Attack_ReadyAnimation"));
		Assert.Equal("sound_clip0", Sound(copy));
		RunUntil(() => attack.monster_States == Monster_States_Golem.Stomp_Attack);
		RunUntil(() => shake.log.Count > 0, 1.1f);
		Assert.True(Playing("stomp_AttackAnimation", copy));
		Assert.Equal("sound_clip1", Sound(copy));
		// Each move costs the player 10: the charge leaves 90, the stomp 80, the strike 70.
		Assert.Equal(80, status.hp);
		RunUntil(() => attack.monster_States == Monster_States_Golem.Attack);
		RunUntil(() => animation.IsPlaying("attackAnimation" + attack.attack_type), 0.05f);
		RunUntil(() => status.hp < 80);
		Assert.Equal(70, status.hp);
		Assert.True((copy.transform.position - golem.transform.position).magnitude < 0.5f);
		Assert.True((copy.transform.forward - golem.transform.forward).magnitude < 0.1f);

		// 40 is capped at 27, so 100 becomes 73, and the next Step brings the copy to the same
		// value.
		golem.SendMessage("Damage", 40);
		Assert.Equal(73, attack.health);
		Step();
		Assert.Equal(73, copied.health);
		Assert.NotNull(OnClient(() => GameObject.Find("BloodEffect(Clone)")));
		// The fall point is kept to check that the new heap is spawned exactly there.
		Vector3 fell = golem.transform.position;
		for (int hit = 0; hit < 3; hit++)
			golem.SendMessage("Damage", 27);
		Assert.Equal(new[] { "Death_Boss" }, heard.log);
		Assert.Equal(Monster_States_Golem.Death, attack.monster_States);
		Step();
		// Destroyed Unity objects compare equal to null, so after one Step both the golem and its
		// copy are gone.
		Assert.True(golem == null);
		Assert.True(copy == null);
		pieces = GameObject.Find("Golem_Pieces(Clone)");
		Assert.Equal(fell, pieces.transform.position);
		Assert.Equal(Monster_States_Golem_Pieces.IntoPices, pieces.GetComponent<Attack_Animals_Golem_Pieces>().monster_States);
		Assert.Equal("sound_clip1", Sound(pieces));
		Assert.True(Playing("intoPiecesAnimation", pieces));
		NoErrors();
	}

	[Fact]
	public void A_combo_of_one_clip_ends_in_a_stomp_a_longer_one_in_rest()
	{
		Scene.Build();
		var golem = Scene.Monster(typeof(Attack_Animals_Golem), new Vector3(0, 0, 1)).GetComponent<Attack_Animals_Golem>();
		// Rounds repeat until at least one has ended in a stomp and at least one in rest.
		for (bool stomped = false, rested = false; !stomped || !rested;)
		{
			var combo = new System.Collections.Generic.List<int>();
			RunUntil(() =>
			{
				// combo collects the distinct attack_type values seen in Attack; a round ends on
				// the first frame after some swing was seen when the state is no longer Attack.
				if (golem.monster_States == Monster_States_Golem.Attack && !combo.Contains(golem.attack_type))
					combo.Add(golem.attack_type);
				return combo.Count > 0 && golem.monster_States != Monster_States_Golem.Attack;
			});
			bool stomp = golem.monster_States == Monster_States_Golem.Stomp_Attack_Ready;
			// For example, a round seeing only type 2 must go to Stomp_Attack_Ready, while one
			// seeing types 0 and 1 must go to Idle.
			Assert.Equal(combo.Count == 1, stomp);
			Assert.Equal(stomp ? Monster_States_Golem.Stomp_Attack_Ready : Monster_States_Golem.Idle, golem.monster_States);
			stomped |= stomp;
			rested |= !stomp;
		}
	}

	[Fact]
	public void Pieces_gather_only_for_a_player_body_while_they_lie_idle()
	{
		GameObject player = Scene.Build();
		var go = new GameObject("Golem_Pieces");
		go.AddComponent<Attack_Animals_Golem_Pieces>();
		go.AddComponent<Effect_Sound>();
		var pieces = Prefab.Fill(go).GetComponent<Attack_Animals_Golem_Pieces>();
		// The hand collider sits on a child of the player, not on the player object itself.
		var hand = new GameObject("Hand") { transform = { parent = player.transform } }.AddComponent<SphereCollider>();
		var animal = new GameObject("Wolf") { layer = LayerMask.NameToLayer("Animal") }.AddComponent<SphereCollider>();

		pieces.monster_States = Monster_States_Golem_Pieces.IntoPices;
		// While breaking apart (IntoPices), the pieces ignore even the player's hand.
		pieces.OnTriggerEnter(hand);
		Assert.Equal(Monster_States_Golem_Pieces.IntoPices, pieces.monster_States);
		pieces.monster_States = Monster_States_Golem_Pieces.Idle;
		// An Animal-layer collider leaves the pieces Idle; the hand, from Idle, starts the
		// gathering.
		pieces.OnTriggerEnter(animal);
		Assert.Equal(Monster_States_Golem_Pieces.Idle, pieces.monster_States);
		pieces.OnTriggerEnter(hand);
		Assert.Equal(Monster_States_Golem_Pieces.IntoGolem, pieces.monster_States);
	}

	[Fact]
	public void Faces_a_target_on_its_left_as_the_chase_ends_and_as_each_swing_begins() => FacesOnItsLeft(typeof(Attack_Animals_Golem), 1);
}

/*
 * Checks Pet_Wolf. Its grade is read from PET_GRADE_ with START_CHARACTER minus one as the suffix,
 * and the grade sets its scale and bite damage. It follows the player, bites what the controller
 * attacks, and a copy on client 1 mirrors it. Set_EXP passes several grades at once and stores the
 * rest.
 */
using UnityEngine;
using Xunit;

public class Pet_WolfTests : Host
{
	[Fact]
	public void Grows_with_its_grade_follows_the_player_and_bites_what_it_attacks_mirrored_by_the_client()
	{
		// START_CHARACTER 2 reads PET_GRADE_1; the second test's 1 writes PET_GRADE_0.
		PlayerPrefs.SetInt("START_CHARACTER", 2);
		PlayerPrefs.SetInt("PET_GRADE_1", 10);
		GameObject player = Scene.Build();
		var controller = player.GetComponent<ThirdPersonController>();
		GameObject wolf = Scene.Monster(typeof(Pet_Wolf), new Vector3(0, 0, 12));
		var pet = wolf.GetComponent<Pet_Wolf>();
		// The copy shares the master's viewID and is checked after serialization.
		GameObject copy = ClientCopy(wolf, typeof(Pet_Wolf));
		var prey = new GameObject("Prey");
		prey.transform.position = new Vector3(4, 0, 0);
		var preyStatus = prey.AddComponent<Characters_Status>();
		Prefab.Fill(prey);

		RunUntil(() => pet.pet_state == PET_WOLF.Chasing_Player);
		// Scale follows 1 + 0.018 per grade: grade 10 gives 1.18, grade 2 gives 1.036 and grade 3
		// gives 1.054.
		Assert.Equal(1.18f, wolf.transform.localScale.x, 3);
		Assert.Equal(6, wolf.GetComponent<Attack_Damage>().damage);
		RunUntil(() => pet.pet_state == PET_WOLF.Idle);
		// In Idle the pet stands between 4 and 5.3 units from the origin.
		Assert.InRange(wolf.transform.position.magnitude, 4, 5.3f);

		// Setting the controller to Attack with a target makes the pet go for that target.
		controller._characterState = CharacterState.Attack;
		controller.attackAnimal = prey;
		RunUntil(() => preyStatus.hp < 100);
		// One bite at grade 10 damage 6 takes the prey from 100 to 94.
		Assert.Equal(94, preyStatus.hp);
		Assert.Equal(PET_WOLF.Attack, pet.pet_state);
		Step();
		Assert.Equal(PET_WOLF.Attack, copy.GetComponent<Pet_Wolf>().pet_state);
		Assert.Equal(1.18f, copy.transform.localScale.x, 3);
		// The copy is not under control on client 1, yet matches state, scale and position within
		// 1 unit.
		Assert.False(copy.GetComponent<Pet_Wolf>().isControll);
		Assert.True((copy.transform.position - wolf.transform.position).magnitude < 1);
		NoErrors();
	}

	[Fact]
	public void Experience_passes_several_grades_at_once_carrying_the_rest()
	{
		PlayerPrefs.SetInt("START_CHARACTER", 1);
		Scene.Build();
		GameObject wolf = Scene.Monster(typeof(Pet_Wolf), Vector3.zero);
		Step();
		Assert.Equal(3, wolf.GetComponent<Attack_Damage>().damage);

		// 800 points end at grade 2 with 60 carried.
		wolf.SendMessage("Set_EXP", 800f);
		Assert.Equal(2, PlayerPrefs.GetInt("PET_GRADE_0"));
		Assert.Equal(60, PlayerPrefs.GetFloat("PET_EXP_0"));
		Assert.Equal(2, wolf.GetComponent<Pet_Wolf>().grade);
		Assert.Equal(1.036f, wolf.transform.localScale.x, 3);
		// 60 + 1109 = 1169 stays short of the next grade. One more point reaches it exactly,
		// leaving 0 experience.
		wolf.SendMessage("Set_EXP", 1109f);
		Assert.Equal(2, PlayerPrefs.GetInt("PET_GRADE_0"));
		wolf.SendMessage("Set_EXP", 1f);
		Assert.Equal(3, PlayerPrefs.GetInt("PET_GRADE_0"));
		Assert.Equal(0, PlayerPrefs.GetFloat("PET_EXP_0"));
		Assert.Equal(1.054f, wolf.transform.localScale.x, 3);
	}
}

/*
 * Drives one Attack_Animals monster from spawn to death, checking that the master chases, bites
 * and takes hits while a client copy follows its position, clip and health without taking control.
 */
using UnityEngine;
using Xunit;

public class Attack_AnimalsTests : Host
{
	[Fact]
	public void Master_chases_bites_and_dies_while_the_client_copy_mirrors_it()
	{
		GameObject player = Scene.Build();
		GameObject monster = Scene.Monster(typeof(Attack_Animals), new Vector3(0, 0, 12));
		var animal = monster.GetComponent<Attack_Animals>();
		GameObject copy = ClientCopy(monster, typeof(Attack_Animals));
		var copied = copy.GetComponent<Attack_Animals>();
		var status = player.GetComponent<Characters_Status>();

		RunUntil(() => animal.status == 2);
		RunUntil(() => Playing("attackAnimation", monster));
		// The bite takes 10, so the player's 100 falls to 90.
		RunUntil(() => status.hp < 100);
		Assert.Equal(90, status.hp);
		Assert.True((monster.transform.position - new Vector3(0, 0, 12)).magnitude > 1);

		Run(0.5f);
		Assert.True(animal.isControll);
		Assert.False(copied.isControll);
		Assert.True((copy.transform.position - monster.transform.position).magnitude < 0.5f);
		Assert.Equal(monster.GetComponent<Animation>().clip.name, copy.GetComponent<Animation>().clip.name);

		monster.SendMessage("Damage", 25);
		Step();
		Assert.Equal(75, copied.health);
		Assert.NotNull(OnClient(() => GameObject.Find("BloodEffect(Clone)")));
		// The first hit left 75, so three more of 25 bring health to exactly 0 and status to -99.
		for (int hit = 0; hit < 3; hit++)
			monster.SendMessage("Damage", 25);
		Assert.Equal(-99, animal.status);
		Assert.Equal(0, animal.health);
		Assert.NotNull(GameObject.Find("ragdoll(Clone)"));
		Step();
		// Unity's overloaded == treats a destroyed object as null, so this shows the master and
		// the copy are both gone one frame after death.
		Assert.True(monster == null);
		Assert.True(copy == null);
		NoErrors();
	}
}

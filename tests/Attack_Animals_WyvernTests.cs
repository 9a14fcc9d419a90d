/*
 * Fights a wyvern against a player placed off the origin. It bites, takes off after 30 hits, flies
 * above the player firing AirProjectile clones, lands and dies. Health checks along the way show
 * that hits during takeoff, flight and landing are ignored. The facing check is the shared one.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class Attack_Animals_WyvernTests : Host
{
	[Fact]
	public void Bites_takes_off_after_its_damage_count_shoots_from_the_air_lands_and_dies()
	{
		GameObject player = Scene.Build();
		// Off the origin, which the wyvern takes for "no player".
		player.transform.position = new Vector3(2, 0, 0);
		GameObject monster = Scene.Monster(typeof(Attack_Animals_Wyvern), new Vector3(0, 0, 12));
		// Registers the AirProjectile asset at Particles/AirProjectile before the fight.
		Resources.Add("Particles/AirProjectile", Engine.Asset("AirProjectile"));
		var wyvern = monster.GetComponent<Attack_Animals_Wyvern>();
		var status = player.GetComponent<Characters_Status>();
		var animation = monster.GetComponent<Animation>();
		// Counts live shots by their clone name.
		int Shots() => Object.FindObjectsOfType(typeof(Transform)).Count(t => t.name == "AirProjectile(Clone)");

		RunUntil(() => wyvern.monster_States == Monster_States_Wyvern.Chasing);
		RunUntil(() => wyvern.monster_States == Monster_States_Wyvern.Attack);
		RunUntil(() => status.hp < 100);
		Assert.Equal(90, status.hp);
		Assert.StartsWith("attackAnimation", animation.clip.name);

		// The 30th hit (damage_count) sends it up; taking off and flying to a target it takes none.
		for (int hit = 0; hit < 29; hit++)
			monster.SendMessage("Damage", 1);
		// 29 hits are not enough; the 30th starts Legs_to_Air.
		Assert.NotEqual(Monster_States_Wyvern.Legs_to_Air, wyvern.monster_States);
		monster.SendMessage("Damage", 1);
		Assert.Equal(Monster_States_Wyvern.Legs_to_Air, wyvern.monster_States);
		monster.SendMessage("Damage", 1);
		Step();
		Assert.True(animation.IsPlaying("jump_to_water_Animation"));
		RunUntil(() => wyvern.monster_States == Monster_States_Wyvern.Flying_Target);
		monster.SendMessage("Damage", 1);
		// 70 = 100 - 30 one-point hits, so the hits during takeoff and in Flying_Target are
		// ignored.
		Assert.Equal(70, wyvern.health);

		// 30 above the player it shoots an air ball a second, ten or more, then comes down and lands.
		RunUntil(() => wyvern.monster_States == Monster_States_Wyvern.Flying_Attack, 30);
		// Above 25 shows it climbed toward 30 over the player.
		Assert.True(monster.transform.position.y > 25);
		Assert.True(animation.IsPlaying("flying_Animation"));
		RunUntil(() => wyvern.monster_States == Monster_States_Wyvern.Flying_Target, 20);
		// At a shot a second, between 10 and 19 clones are counted.
		Assert.InRange(Shots(), 10, 19);
		RunUntil(() => wyvern.monster_States == Monster_States_Wyvern.Legs_to_Landing, 31);
		// Below 5 by the time it lands.
		Assert.True(monster.transform.position.y < 5);
		Step();
		Assert.True(animation.IsPlaying("water_Get_Out_Animation"));

		monster.SendMessage("Damage", 50);
		// A hit while landing leaves 70.
		Assert.Equal(70, wyvern.health);

		// Landed, 50 is capped to 27 a hit.
		RunUntil(() => wyvern.monster_States != Monster_States_Wyvern.Legs_to_Landing);
		monster.SendMessage("Damage", 50);
		// 70 - 27 = 43.
		Assert.Equal(43, wyvern.health);
		monster.SendMessage("Damage", 50);
		monster.SendMessage("Damage", 50);
		// 43 - 27 = 16, then 16 - 27 ends at 0.
		Assert.Equal(0, wyvern.health);
		Assert.Equal(Monster_States_Wyvern.Death, wyvern.monster_States);
		Step();
		Assert.True(animation.IsPlaying("deathAnimation"));
		Assert.Equal("Ragdoll", monster.tag);
		NoErrors();
	}

	[Fact]
	public void Faces_a_target_on_its_left_as_the_chase_ends_and_as_its_bite_begins() => FacesOnItsLeft(typeof(Attack_Animals_Wyvern));
}

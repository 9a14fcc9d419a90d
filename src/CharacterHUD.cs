/*
 * Draws a small bar texture under this object's screen position on each GUI pass, based on
 * whichever linked status component is set, and removes this component once that value reaches
 * zero. OnGUI first points target at the object tagged "Player". It searches again whenever target
 * is missing or no longer tagged "Player". It then draws nothing if onOff_Flag is false, if the
 * object lies outside a cone around the camera's view direction, or, unless AlwayShow is set, if
 * it is farther than DistanceShow from the player. The linked fields are tested in declaration
 * order, and only the first non-null one produces a bar.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterHUD : MonoBehaviour
{
 	/// <summary>
 	/// Skips only the distance test; the camera-facing test still applies.
 	/// </summary>
 	public bool AlwayShow = false;
 	/// <summary>
 	/// Maximum world distance between this object and target at which the bar is shown.
 	/// </summary>
 	public float DistanceShow = 10 ;
 	/// <summary>
 	/// Full bar width in GUI pixels at maximum value. Several branches below use a literal 40
 	/// instead, so changing this affects only the branches that read bar_Length.
 	/// </summary>
 	public float bar_Length = 40 ;
 	/// <summary>
 	/// Bar_hp is the default bar texture, and Bar_hp_red is used for the tag-dependent and Fishman
 	/// branches.
 	/// </summary>
 	public Texture2D Bar_hp ;
 	public Texture2D Bar_hp_red ;
 	/// <summary>
 	/// Texture for the thinner eat bar drawn in the character3 branch.
 	/// </summary>
 	public Texture2D Bar_sp ;
 	public Texture2D Bar_st ;

 	/// <summary>
 	/// Assign one of these in the inspector. If several are set, only the earliest in this order is
 	/// drawn and checked for zero.
 	/// </summary>
 	public Weak_Animals character;
 	public Attack_Animals character2;
 	public ThirdPersonController character3;
 	public Ragdoll_Animals ragdoll_Animals;
 	public  Attack_Animals_Wild_Wolf_Guardian character_Wild_Wolf_Guardian;
 	public  Attack_Animals_Mountain_Wolf_Guardian character_Mountain_Wolf_Guardian;
 	public  Attack_Animals_Snow_Wolf_Guardian character_Snow_Wolf_Guardian;
 	public  Attack_Animals_Hellhound_Boss character_Hellhound_Boss;
 	public  Attack_Animals_Hellhound character_Hellhound;
 	public  Attack_Animals_Fishman character_Fishman;
 	public  Attack_Animals_Bullhound character_Bullhound;
 	public  Attack_Animals_Wyvern character_Wyvern;
 	public  Attack_Animals_Gargoyle character_Gargoyle;
 	public  Attack_Animals_Cerberus character_Cerberus;
 	public  Attack_Animals_Ogre character_Ogre;
 	public  Attack_Animals_Dragonide character_Dragonide;
 	public  Attack_Animals_Chimera character_Chimera;
 	public  Attack_Animals_Barghest character_Barghest;
 	public  Attack_Animals_Vampire character_Vampire;
 	public  Attack_Animals_Skeleton character_Skeleton;
 	public  Attack_Animals_Mummy character_Mummy;
 	public  Attack_Animals_Demon character_Demon;
 	public  Attack_Animals_Evil_Watcher character_Evil_Watcher;
 	public  Attack_Animals_Golem character_Evil_Golem;
 	public  Attack_Animals_Tree_Ent character_Tree_Ent;
 	public  Attack_Animals_Cyclop character_Cyclop;
 	public  Attack_Animals_Troll character_Troll;
 	public  Attack_Animals_Werewolf character_Werewolf;
 	public  Attack_Animals_Gorilla_KingKong character_Gorilla_KingKong;
 	public  Attack_Animals_Gorilla character_Gorilla;
 	public  Attack_Animals_Mammoth character_Mammoth;

 	/// <summary>
 	/// Used only as the reference point for the distance test.
 	/// </summary>
 	public  Transform target;

	/// <summary>
	/// When false, OnGUI draws nothing, but the player search at its start still runs.
	/// </summary>
	public bool onOff_Flag = true;
	
	public virtual void Start ()
	{
		Search_Player ();
	}
	public virtual void OnGUI (){
		// Searching every pass lets the HUD recover when the player object is replaced or
		// retagged. If the search finds nothing, target keeps its old value and drawing continues
		// against it.
		if(target == null)Search_Player ();
		else if(target.tag != "Player")Search_Player ();

		if (target == null || !onOff_Flag)
			return;

		// WorldToScreenPoint measures y from the bottom of the screen while GUI measures from the
		// top, hence Screen.height - pos.y below.
		Vector3 pos = Camera.main.WorldToScreenPoint(gameObject.transform.position);
		Vector3 dir = (transform.position - Camera.main.transform.position).normalized;
		// Both vectors are unit length, so this is the cosine of the angle off the camera's
		// forward axis. A threshold of 0.6 is about 53 degrees, so objects beyond that angle or
		// behind the camera get no bar.
		float direction =Vector3.Dot (dir, Camera.main.transform.forward);

		if(direction >=0.6f)
		{
			// The magnitude of this vector is the world distance to the player.
			Vector3 relativePosition = transform.position - target.position;
			
			if(AlwayShow || relativePosition.magnitude <= DistanceShow) 
			{
				// The group's corner sits 21 px left of and 20 px below the projected point; it is
				// bar_Length+2 wide and 28 tall. Rects inside are relative to that corner and
				// clipped to it.
				GUI.BeginGroup( new Rect ((pos.x-21),(Screen.height - pos.y+20) ,bar_Length+2,28) );
				if(character)
				{
					// Width scales health into 40 px, e.g. health 25 of health_Max 100 gives
					// 40/100*25 = 10 px.
					GUI.DrawTexture(new Rect(0, 0, 40/character.health_Max *character.health, 5), Bar_hp);
					if(character.health <= 0)
					{	
						// Removes only this HUD component, not the character. Unity defers the
						// destruction to the end of the frame, so this pass still draws its bar.
						Destroy( this );
					}
				}
				else
				if(character2)
				{
					// Same scaling as above but using bar_Length, e.g. 40/80*60 = 30 px.
					GUI.DrawTexture(new Rect(0, 0, bar_Length/character2.health_Max *character2.health, 5), Bar_hp);
					if(character2.health <=0)
					{	
						Destroy( this );
					}
				}else
				if(character3)
				{
					// Uses the red texture when this object is tagged "EnemyWolf".
					if(gameObject.tag == "EnemyWolf")GUI.DrawTexture(new Rect(0, 0, 40/character3.hpmax *character3.hp, 5), Bar_hp_red);
					else GUI.DrawTexture(new Rect(0, 0, 40/character3.hpmax *character3.hp, 5), Bar_hp);
					// Second bar at y 6, 3 px tall, shown only while eat is strictly between 0 and
					// eatmax, so it is hidden when empty or full. For example, eat 30 of 60 gives
					// 20 px.
					if(character3.eat > 0 && character3.eat<character3.eatmax)GUI.DrawTexture(new Rect(0, 6, 40/character3.eatmax *character3.eat, 3), Bar_sp);
					if(character3.hp <=0)
					{	
						Destroy( this );
					}
				}else
				if(ragdoll_Animals)
				{
					// This branch shows eat against eat_max and removes the HUD when eat reaches
					// zero.
					GUI.DrawTexture(new Rect(0, 0, bar_Length/ragdoll_Animals.eat_max *ragdoll_Animals.eat, 5), Bar_hp);
					if(ragdoll_Animals.eat <=0)
					{	
						Destroy( this );
					}
				}else
				if(character_Wild_Wolf_Guardian)
				{
					// Normal texture when this object is tagged "OurWolf", red otherwise; the same
					// rule applies to the other two guardian branches.
					if(this.tag.Equals("OurWolf"))GUI.DrawTexture(new Rect(0, 0, bar_Length/character_Wild_Wolf_Guardian.health_Max *character_Wild_Wolf_Guardian.health, 5), Bar_hp);
					else GUI.DrawTexture(new Rect(0, 0, bar_Length/character_Wild_Wolf_Guardian.health_Max *character_Wild_Wolf_Guardian.health, 5), Bar_hp_red);
					if(character_Wild_Wolf_Guardian.health <=0)
					{	
						Destroy( this );
					}
				}else
				if(character_Mountain_Wolf_Guardian)
				{
					if(this.tag.Equals("OurWolf"))GUI.DrawTexture(new Rect(0, 0, bar_Length/character_Mountain_Wolf_Guardian.health_Max *character_Mountain_Wolf_Guardian.health, 5), Bar_hp);
					else GUI.DrawTexture(new Rect(0, 0, bar_Length/character_Mountain_Wolf_Guardian.health_Max *character_Mountain_Wolf_Guardian.health, 5), Bar_hp_red);
					if(character_Mountain_Wolf_Guardian.health <=0)
					{	
						Destroy( this );
					}
				}else
				if(character_Snow_Wolf_Guardian)
				{
					// While other_self_flag is true, nothing is drawn and the zero check is
					// skipped.
					if(!character_Snow_Wolf_Guardian.other_self_flag)
					{
						if(this.tag.Equals("OurWolf"))GUI.DrawTexture(new Rect(0, 0, bar_Length/character_Snow_Wolf_Guardian.health_Max *character_Snow_Wolf_Guardian.health, 5), Bar_hp);
						else GUI.DrawTexture(new Rect(0, 0, bar_Length/character_Snow_Wolf_Guardian.health_Max *character_Snow_Wolf_Guardian.health, 5), Bar_hp_red);
						if(character_Snow_Wolf_Guardian.health <=0)
						{	
							Destroy( this );
						}
					}
				}else
				if(character_Hellhound_Boss)
				{
					GUI.DrawTexture(new Rect(0, 0, bar_Length/character_Hellhound_Boss.health_Max *character_Hellhound_Boss.health, 5), Bar_hp);
					if(character_Hellhound_Boss.health <=0)
					{	
						Destroy( this );
					}
				}else
				if(character_Hellhound)
				{
					GUI.DrawTexture(new Rect(0, 0, bar_Length/character_Hellhound.health_Max *character_Hellhound.health, 5), Bar_hp);
					if(character_Hellhound.health <=0)
					{	
						Destroy( this );
					}
				}else
				if(character_Fishman)
				{
					// Always uses the red texture.
					GUI.DrawTexture(new Rect(0, 0, bar_Length/character_Fishman.health_Max *character_Fishman.health, 5), Bar_hp_red);
					if(character_Fishman.health <=0)
					{	
						Destroy( this );
					}
				}
				else
				if(character_Bullhound)
				{
					GUI.DrawTexture(new Rect(0, 0, bar_Length/character_Bullhound.health_Max *character_Bullhound.health, 5), Bar_hp);
					if(character_Bullhound.health <=0)
					{	
						Destroy( this );
					}
				}
				else
				if(character_Wyvern)
				{
					GUI.DrawTexture(new Rect(0, 0, bar_Length/character_Wyvern.health_Max *character_Wyvern.health, 5), Bar_hp);
					if(character_Wyvern.health <=0)
					{	
						Destroy( this );
					}
				}else
				if(character_Gargoyle)
				{
					GUI.DrawTexture(new Rect(0, 0, bar_Length/character_Gargoyle.health_Max *character_Gargoyle.health, 5), Bar_hp);
					if(character_Gargoyle.health <=0)
					{	
						Destroy( this );
					}
				}else
				if(character_Cerberus)
				{
					GUI.DrawTexture(new Rect(0, 0, bar_Length/character_Cerberus.health_Max *character_Cerberus.health, 5), Bar_hp);
					if(character_Cerberus.health <=0)
					{	
						Destroy( this );
					}
				}else
				if(character_Ogre)
				{
					GUI.DrawTexture(new Rect(0, 0, bar_Length/character_Ogre.health_Max *character_Ogre.health, 5), Bar_hp);
					if(character_Ogre.health <=0)
					{	
						Destroy( this );
					}
				}else
				if(character_Dragonide)
				{
					GUI.DrawTexture(new Rect(0, 0, bar_Length/character_Dragonide.health_Max *character_Dragonide.health, 5), Bar_hp);
					if(character_Dragonide.health <=0)
					{	
						Destroy( this );
					}
				}else
				if(character_Chimera)
				{
					GUI.DrawTexture(new Rect(0, 0, bar_Length/character_Chimera.health_Max *character_Chimera.health, 5), Bar_hp);
					if(character_Chimera.health <=0)
					{	
						Destroy( this );
					}
				}else
				if(character_Barghest)
				{
					GUI.DrawTexture(new Rect(0, 0, bar_Length/character_Barghest.health_Max *character_Barghest.health, 5), Bar_hp);
					if(character_Barghest.health <=0)
					{	
						Destroy( this );
					}
				}else
				if(character_Vampire)
				{
					GUI.DrawTexture(new Rect(0, 0, bar_Length/character_Vampire.health_Max *character_Vampire.health, 5), Bar_hp);
					if(character_Vampire.health <=0)
					{	
						Destroy( this );
					}
				}else
				if(character_Skeleton)
				{
					GUI.DrawTexture(new Rect(0, 0, bar_Length/character_Skeleton.health_Max *character_Skeleton.health, 5), Bar_hp);
					if(character_Skeleton.health <=0)
					{	
						Destroy( this );
					}
				}else
				if(character_Mummy)
				{
					GUI.DrawTexture(new Rect(0, 0, bar_Length/character_Mummy.health_Max *character_Mummy.health, 5), Bar_hp);
					if(character_Mummy.health <=0)
					{	
						Destroy( this );
					}
				}else
				if(character_Demon)
				{
					GUI.DrawTexture(new Rect(0, 0, bar_Length/character_Demon.health_Max *character_Demon.health, 5), Bar_hp);
					if(character_Demon.health <=0)
					{	
						Destroy( this );
					}
				}else
				if(character_Evil_Watcher)
				{
					GUI.DrawTexture(new Rect(0, 0, bar_Length/character_Evil_Watcher.health_Max *character_Evil_Watcher.health, 5), Bar_hp);
					if(character_Evil_Watcher.health <=0)
					{	
						Destroy( this );
					}
				}else
				if(character_Evil_Golem)
				{
					GUI.DrawTexture(new Rect(0, 0, bar_Length/character_Evil_Golem.health_Max *character_Evil_Golem.health, 5), Bar_hp);
					if(character_Evil_Golem.health <=0)
					{	
						Destroy( this );
					}
				}else
				if(character_Tree_Ent)
				{
					GUI.DrawTexture(new Rect(0, 0, bar_Length/character_Tree_Ent.health_Max *character_Tree_Ent.health, 5), Bar_hp);
					if(character_Tree_Ent.health <=0)
					{	
						Destroy( this );
					}
				}else
				if(character_Cyclop)
				{
					GUI.DrawTexture(new Rect(0, 0, bar_Length/character_Cyclop.health_Max *character_Cyclop.health, 5), Bar_hp);
					if(character_Cyclop.health <=0)
					{	
						Destroy( this );
					}
				}
				else
				if(character_Troll)
				{
					GUI.DrawTexture(new Rect(0, 0, bar_Length/character_Troll.health_Max *character_Troll.health, 5), Bar_hp);
					if(character_Troll.health <=0)
					{	
						Destroy( this );
					}
				}
				else
				if(character_Werewolf)
				{
					GUI.DrawTexture(new Rect(0, 0, bar_Length/character_Werewolf.health_Max *character_Werewolf.health, 5), Bar_hp);
					if(character_Werewolf.health <=0)
					{	
						Destroy( this );
					}
				}
				else
				if(character_Gorilla_KingKong)
				{
					GUI.DrawTexture(new Rect(0, 0, bar_Length/character_Gorilla_KingKong.health_Max *character_Gorilla_KingKong.health, 5), Bar_hp);
					if(character_Gorilla_KingKong.health <=0)
					{	
						Destroy( this );
					}
				}else
				if(character_Gorilla)
				{
					GUI.DrawTexture(new Rect(0, 0, bar_Length/character_Gorilla.health_Max *character_Gorilla.health, 5), Bar_hp);
					if(character_Gorilla.health <=0)
					{	
						Destroy( this );
					}
				}else
				if(character_Mammoth)
				{
					GUI.DrawTexture(new Rect(0, 0, bar_Length/character_Mammoth.health_Max *character_Mammoth.health, 5), Bar_hp);
					if(character_Mammoth.health <=0)
					{	
						Destroy( this );
					}
				}
				// Pairs with BeginGroup above and runs even when no linked field is set.
				GUI.EndGroup ();
			}
		}
	}

	/// <summary>
	/// Affects only this instance; aa.CharacterHUD_OnOff writes onOff_Flag on every instance
	/// directly.
	/// </summary>
	public virtual void CharacterHUD_SetOnOff ( bool flag){
		onOff_Flag = flag;
	}

	public virtual void Search_Player ()
	{
		// When several objects carry the tag, one of them is returned. If none exists, target is
		// left unchanged.
		GameObject go = GameObject.FindGameObjectWithTag("Player");
		if(go)target = (Transform)go.GetComponent(typeof(Transform));
	}
	public virtual void Main (){}
}

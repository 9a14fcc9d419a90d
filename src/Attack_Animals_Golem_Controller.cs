/*
 * Spawns golem and golem-pieces scene objects at this transform and keeps a state value that only
 * the master client acts on. Update calls Check_State on the master client, where the
 * Create_Golem_Pieces state spawns pieces once and drops to Wait. Create_Golem and Destroy_Golem
 * are called from outside, and Destroy_Golem sends the new pieces into IntoPices.
 * OnPhotonSerializeView copies the state to other clients.
 */
using UnityEngine;

public enum Monster_States_Golem_Controller
{
	Wait,
	Create_Golem_Pieces,
	Create_Golem,
	Destroy_Golem
}

[System.Serializable]
public class Attack_Animals_Golem_Controller : MonoBehaviour
{
	public GameObject	Golem;
	public GameObject	Golem_Pieces;

	public Monster_States_Golem_Controller	monster_States;


	public virtual void Start ()
	{
	
	}
	
	public virtual void Update ()
	{
		if(!PhotonNetwork.isMasterClient)
			return;

		Check_State();
	}

	public virtual void Check_State (){
		if(monster_States == Monster_States_Golem_Controller.Create_Golem_Pieces)
			Create_Golem_Pieces(transform);
		else if(monster_States == Monster_States_Golem_Controller.Create_Golem)
			return;
		else if(monster_States == Monster_States_Golem_Controller.Destroy_Golem)
			return;
		else if(monster_States == Monster_States_Golem_Controller.Wait){
		}
	}

	//조각난 몸체 생성

	public virtual void Create_Golem_Pieces (Transform	_transform)
	{
		// Setting Wait first makes Check_State spawn pieces just once per entry into
		// Create_Golem_Pieces.
		monster_States = Monster_States_Golem_Controller.Wait;

		// The path comes from the assigned prefab's name, so that prefab must load from a Raid
		// Monsters folder.
		PhotonNetwork.InstantiateSceneObject	("Raid Monsters/"+(Golem_Pieces.name), _transform.position, _transform.rotation, 0, null);
	}

	public virtual void Create_Golem (Transform	_transform)
	{
		monster_States = Monster_States_Golem_Controller.Create_Golem;
		
		PhotonNetwork.InstantiateSceneObject	("Raid Monsters/"+(Golem.name), _transform.position, _transform.rotation, 0, null);
	}

	public virtual void Destroy_Golem (Transform	_transform)
	{
		monster_States = Monster_States_Golem_Controller.Wait;
		
		GameObject	GolemPieces		= PhotonNetwork.InstantiateSceneObject	("Raid Monsters/"+(Golem_Pieces.name), _transform.position, _transform.rotation, 0, null) as GameObject;

		if(GolemPieces)
			GolemPieces.SendMessage("Set_monster_States", Monster_States_Golem_Pieces.IntoPices, SendMessageOptions.DontRequireReceiver);
	}

		//서버

	public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
		if (stream.isWriting) {
			stream.SendNext (monster_States);
		} else {
			monster_States		= (Monster_States_Golem_Controller)stream.ReceiveNext ();
		}
	}
}

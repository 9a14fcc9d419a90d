using UnityEngine;

public enum CharacterState
{
	Idle,
	Attack,
	Eating
}

/// <summary>
/// The player's controller, as the health bar, the pet wolf and the human bodies read it.
/// </summary>
[System.Serializable]
public class ThirdPersonController : MonoBehaviour
{
	public float hp = 100;
	public float hpmax = 100;
	public float eat;
	public float eatmax = 100;

	public CharacterState _characterState;

	public GameObject catch_animal;
	public GameObject attackAnimal;
}

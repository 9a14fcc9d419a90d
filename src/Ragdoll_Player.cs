using UnityEngine;

/// <summary>
/// Marks the player's ragdoll, the body that the apes and the gargoyle look for to eat.
/// </summary>
[System.Serializable]
public class Ragdoll_Player : MonoBehaviour
{
}

using UnityEngine;

/// <summary>
/// The radar arrows of the game UI, switched on and off with the health bars by aa.
/// </summary>
[System.Serializable]
public class RadarArrows : MonoBehaviour
{
}

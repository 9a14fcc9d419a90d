using UnityEngine;

/// <summary>
/// Marks the part of a body where a hunter's HingeJoint holds it while dragging.
/// </summary>
[System.Serializable]
public class CatchPoint : MonoBehaviour
{
}

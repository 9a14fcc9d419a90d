/*
 * A weak animal's health and its maximum, both starting at 100.
 */
using UnityEngine;

[System.Serializable]
public class Weak_Animals : MonoBehaviour
{
	public float health = 100;
	public float health_Max = 100;
}

/*
 * Empty Start and Update hooks; attaching it adds no behaviour.
 */
using UnityEngine;

[System.Serializable]
public class MainActivity : MonoBehaviour {
	public virtual void Start () {
	}

	public virtual void Update () {
	}
}

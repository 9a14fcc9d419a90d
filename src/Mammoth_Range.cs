/*
 * Fires once, on the first tagged object that is not an AttackAnimal: it sends Set_WakeUp to its
 * own root, then removes its sphere collider and itself.
 */
using UnityEngine;

[System.Serializable]
public class Mammoth_Range : MonoBehaviour {
	public GameObject mammoth;
	private bool enter_flag;

	public virtual void Start () {
	}

	public virtual void Update () {
	}

	public virtual void OnTriggerEnter (Collider other) {
		if(other.transform.root.tag == "AttackAnimal")
			return;

		if(other.transform.root.tag == "Untagged")
			return;

		if(enter_flag)
			return;

		enter_flag = true;

		transform.root.SendMessage("Set_WakeUp",SendMessageOptions.DontRequireReceiver);	
		Destroy(GetComponent(typeof(SphereCollider)) as SphereCollider);
		Destroy (this);
	}
}

/*
 * Only on the owning client, waits five seconds after start and then destroys this networked
 * object on every client through PhotonNetwork.Destroy.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class Call_Receiver_Effect : MonoBehaviour {
	
	PhotonView _PhotonView;
	public virtual IEnumerator  Start (){
		_PhotonView = (PhotonView) GetComponent(typeof(PhotonView));
		if (_PhotonView.isMine) {
			yield return new WaitForSeconds(5);
			
			PhotonNetwork.Destroy(gameObject);
		}
	}
	
}

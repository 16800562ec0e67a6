/*
 * Logs the name of each collider tagged "deliverable" that leaves this object's trigger.
 */
using UnityEngine;

public class delCollider : MonoBehaviour {
	void Start () {
	
	}
	
	void Update () {
	
	}
	void OnTriggerExit(Collider other){
		if(other.tag=="deliverable"){
			Debug.Log(other.name);
		}
	}
}

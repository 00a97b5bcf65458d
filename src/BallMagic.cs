/*
 * Moves an unheld Grabbable object to the target's x and z, keeping its own height, both when it
 * enters this trigger and when it leaves it.
 */
using UnityEngine;

public class BallMagic : MonoBehaviour {
	public Transform target;
	void OnTriggerEnter(Collider c) {
		if(c.CompareTag("Grabbable")) {
				// The object must carry a HeldObject component, and objects with an owner are left
				// where they are.
				if(c.GetComponent<HeldObject>().owner == null) {
						c.transform.position = new Vector3(target.position.x,c.transform.position.y,target.position.z);
				}
		}
	}
	
	void OnTriggerExit(Collider c) {
		if(c.CompareTag("Grabbable")) {
			if(c.GetComponent<HeldObject>().owner == null) {
				c.transform.position = new Vector3(target.position.x,c.transform.position.y,target.position.z);
			}
		}
	}
}

/*
 * Slows down tagged balls inside this trigger: any ball moving faster than 1 gets drag 10, and its
 * drag goes back to 0 once it slows down.
 */
using UnityEngine;
using System.Collections.Generic;

public class DragControl : MonoBehaviour {
	public List<Rigidbody> balls = new List<Rigidbody>();

	void OnTriggerEnter(Collider c) {
		if(c.CompareTag("Grabbable")) {
			balls.Add(c.rigidbody);
		}
	}

	void OnTriggerExit(Collider c) {
		balls.Remove(c.rigidbody);
	}

	void Update () {
		foreach(Rigidbody b in balls) {
			if(b.velocity.magnitude > 1f) {
				b.drag = 10f;
			} else if(b.drag > 0f) {
				b.drag = 0f;
			}
		}
	}
}

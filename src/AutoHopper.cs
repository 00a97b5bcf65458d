/*
 * Tracks Grabbable rigidbodies while they are inside this trigger, and every frame gives each one
 * an impulse along directionForce.
 */
using UnityEngine;
using System.Collections.Generic;

public class AutoHopper : MonoBehaviour {
	public Vector3 directionForce;
	public List<Rigidbody> balls = new List<Rigidbody>();
	
	void OnTriggerEnter(Collider c) {
		if(c.CompareTag("Grabbable")) {
			balls.Add(c.rigidbody);
		}
	}
	
	void OnTriggerExit(Collider c) {
		if(c.CompareTag("Grabbable")) {
			balls.Remove(c.rigidbody);
		}
	}

	void Update () {
		foreach (Rigidbody b in balls) {
			int randomizer = Random.Range(0,2);
			if(randomizer == 0) {
				// The flip is written back to the shared field, so it carries over to later balls
				// and frames; the else branch leaves the sign as it is.
				directionForce.z *= -1f;
			} else {
				directionForce.z *= 1f;
			}
			b.AddForce(directionForce, ForceMode.Impulse);
		}
	}
}

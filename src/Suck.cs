/*
 * Plays its particle system while an object tagged b is inside the trigger and stops it when the
 * object leaves.
 */
using UnityEngine;

public class Suck : MonoBehaviour {

	private ParticleSystem suck;

	void Start () {
		suck = particleSystem;
		suck.Clear ();
	}

	void OnTriggerEnter (Collider o) {
		if (o.tag == "b") {
			suck.Play ();
		}
	}

	void OnTriggerExit (Collider o) {
		if (o.tag == "b") {
			suck.Stop ();
		}
	}
}

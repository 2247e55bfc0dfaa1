/*
 * Launches the ball: when the ball enters the trigger, DoSpring snaps it to point, plays the
 * animation and sound and sets its velocity along the spring's local up axis. Burst plays an idle
 * effect on a loop.
 */
using UnityEngine;
using System.Collections;

public class Spring : MonoBehaviour {

	public GameObject point;
	public tk2dAnimatedSprite burst, anim;
	public float speed = 10f;
	public AudioClip sound;

	private AudioSource aud;
	private bool springing;
	private Transform t;
	
	void Start () {
		t = transform;

		aud = audio;

		aud.clip = sound;
			
		StartCoroutine ("Burst");
	}

	private void OnTriggerEnter (Collider collision) {
		if (!springing) {
			if (collision.gameObject.tag == "b") {
				springing = true;
				
				StartCoroutine("DoSpring", collision.rigidbody);
			}
		}
	}

	private IEnumerator Burst () {
		// The random start delay keeps several springs from bursting in step.
		yield return new WaitForSeconds (Random.Range (0.5f, 2.5f));

		while (true){
			burst.Play ();

			while (burst.Playing) {
				yield return null;
			}

			yield return new WaitForSeconds (1f);
		}
	}

	private IEnumerator DoSpring (Rigidbody r) {
		r.transform.position = new Vector3(point.transform.position.x, point.transform.position.y, r.transform.position.z);

		anim.Play ("V1");
		aud.Play ();

		// Local up is scaled by speed and turned into world space: a spring rotated 90° about z
		// with speed 10 gives a velocity of (-10, 0, 0).
		r.velocity = t.TransformDirection (new Vector3 (0f, speed, 0f));

		r.GetComponentInChildren<Rigidbody> ().velocity = r.velocity;

		yield return new WaitForSeconds (0.2f);

		springing = false;
	}
}

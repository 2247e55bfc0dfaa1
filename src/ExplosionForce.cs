/*
 * Gives a spawned pooled piece a random launch velocity and, after CheckRot picks a direction, a
 * steady spin.
 */
using UnityEngine;
using System.Collections;

public class ExplosionForce : MonoBehaviour {

	public float xTop = 4;
	public float xBot = -4;
	public float yTop = 8;
	public float yBot = 2;
	public bool isTutorial;
	public bool isMeat;

	Rigidbody r;
	Transform t;

	float rot;
	
	/// <summary>
	/// The transform and rigidbody are cached here, so Update relies on a spawn having run first.
	/// </summary>
	IEnumerator OnSpawned() {

		t = transform;

		r = rigidbody;

		float yFire = Random.Range(yBot, yTop);
		float xFire = Random.Range(xBot, xTop);

		r.velocity = new Vector3(xFire, yFire, 0);

		// The tutorial depth change waits one frame after the velocity is set.
		yield return null;

		if(isTutorial) {

			t.position = new Vector3(t.position.x, t.position.y, -15);

		}

	}

	/// <summary>
	/// n of 1 spins clockwise and -1 anticlockwise; the integer Random.Range excludes its top
	/// bound, so 1 gives -500 to -301 degrees per second, and any other n keeps the previous spin.
	/// </summary>
	public void CheckRot(int n) {

		if(n == 1) {

			rot = Random.Range(-500, -300);

		}

		else if(n == -1) {

			rot = Random.Range(300, 500);

		}

	}

	void Update() {

		t.Rotate(new Vector3(0, 0, 1f) * rot * Time.deltaTime);

	}

}

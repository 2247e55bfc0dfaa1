/*
 * Drives one pooled leaf. Each time it is spawned, it picks a random sideways speed and fall-speed
 * target and restarts its drift and despawn coroutines. Every frame it then eases toward those
 * values.
 */
using UnityEngine;
using System.Collections;

public class Leaves : MonoBehaviour {

	float newX;
	float yTarg;
	Transform t;
	public float ySpeed = 1;
	public float xSpeed = 1;
	public float yTarget = 1;
	float minX = -1;
	float maxX = 1;
	float changeSpeed = 1f;
	float rot = 1f;
	
	// Use this for initialization
	void Start () {
		t = transform;
	}
	
	void OnSpawned () {
		xSpeed = Random.Range (minX, maxX);
		yTarg = Random.Range(0.2f, 2f);
		StartCoroutine("ChangeX");
		StartCoroutine("Despawn");
	}
	void Update () {
		ySpeed = Mathf.Lerp(ySpeed, yTarg, 2*Time.deltaTime);

		// Lerping toward y minus ySpeed by deltaTime moves that fraction of the gap, so the leaf
		// falls about ySpeed units per second.
		t.position = new Vector3(t.position.x, Mathf.Lerp(t.position.y, t.position.y - ySpeed, 1*Time.deltaTime), t.position.z);
		t.position += Vector3.right*xSpeed*Time.deltaTime;
		xSpeed = Mathf.Lerp (xSpeed, newX, changeSpeed*Time.deltaTime);
		if (xSpeed < 0) {
			// Spin rate eases toward -45 or 45 degrees per second depending on the drift
			// direction, so the leaf turns the way it drifts.
			rot  = Mathf.Lerp(rot, -45, changeSpeed*Time.deltaTime);
		} else {
			rot  = Mathf.Lerp(rot, 45, changeSpeed*Time.deltaTime);
		}
		t.Rotate(new Vector3(0,0,1)*rot*Time.deltaTime);
	}
	IEnumerator ChangeX() {
		while (true) {
			newX = Random.Range(minX, maxX);
			yield return new WaitForSeconds(Random.Range (0.2f,0.5f));
		}
	}
	IEnumerator Despawn() {
		// The leaf goes back to the pool 14 seconds after it was spawned.
		yield return new WaitForSeconds(14f);
		PoolManager.Pools["GameStuff"].Despawn (t);
	}
}

/*
 * Breaks a block under sustained contact. While it touches a collider tagged "b", count rises 0.1
 * per physics step, and Check, polling every 0.2 s, asks Lurch to destroy the parent once count
 * reaches 3, after about 30 such steps.
 */
using UnityEngine;
using System.Collections;

public class Wood : MonoBehaviour {

	public float count;
	public Lurch lurch;
	public GameObject tpg;
	public bool isTutorial;

	void Start() {
		// In a tutorial, lurch is not looked up and must already be assigned.
		if (!isTutorial)
			lurch = GameObject.FindGameObjectWithTag ("b").GetComponent<Lurch> ();
		StartCoroutine ("Check");
	}

	void OnCollisionStay (Collision c) {
		if (c.collider.tag == "b") {
				count += .1f;
		} 

	}
	
	IEnumerator Check() {
		while (count < 3)
			yield return new WaitForSeconds(0.2f);

			lurch.DestroyWood(transform.parent.gameObject);
	}
}

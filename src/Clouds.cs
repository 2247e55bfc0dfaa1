/*
 * Drifts a cloud left at a random 0.02 to 0.2 units per second at z 8; every two seconds, once it
 * is past x −3.33 it jumps back to x 3.33.
 */
using UnityEngine;
using System.Collections;

public class Clouds : MonoBehaviour {
	
	Transform t;
	
	float _speed;
	
	// Use this for initialization
	void Start () {
		t = transform;
		t.position = new Vector3(t.position.x, t.position.y, 8);
		
		_speed = Random.Range(0.02f, 0.2f);
		
		StartCoroutine("CloudsCheck");
	}
	
	// Update is called once per frame
	void Update () {
		t.position = new Vector3(Mathf.MoveTowards(t.position.x, t.position.x - 1, _speed * Time.deltaTime), t.position.y, t.position.z);
	}
	
	IEnumerator CloudsCheck () {
		while(true)
		{
		if(t.position.x < -3.33f)
			t.position = new Vector3(3.33f, t.position.y, t.position.z);
		
		yield return new WaitForSeconds(2);
		}
	}
}

/*
 * Bobs a menu object around its starting local position with two sine waves: 0.05 units up and
 * down and 0.03 sideways.
 */
using UnityEngine;

public class MenuLetters : MonoBehaviour {
	public bool changeSpeed;
	public float speed1 = 1;
	public float speed2 = 1;
	
	private Transform t;
	
	private float timingOffset;
	private float timingOffsetX;
	
	private float origY;
	private float origX;
	
	private float speed;
	private float speedX;
	
	void Start() {
		t = transform;
		
		origY = t.localPosition.y;
		origX = t.localPosition.x;
		
		speed = Random.Range(0.4f, 0.8f);
		speedX = Random.Range(0.4f, 0.8f);
		
		if (changeSpeed) {
			speed = speed1;
			speedX = speed2;
		}
		
		// A random phase in [0, π/2] keeps the letters out of step; speeds of 0.4 to 0.8 give
		// periods of about 15.7 to 7.9 s.
		timingOffset = Random.value * Mathf.PI/2.0f;
		timingOffsetX = Random.value * Mathf.PI/2.0f;
	}
	
	void Update() {
		t.localPosition = new Vector3(origX + Mathf.Sin((Time.time + timingOffsetX) * speedX) * 0.03f, origY + Mathf.Sin((Time.time + timingOffset) * speed) * 0.05f, t.localPosition.z);
	}
}

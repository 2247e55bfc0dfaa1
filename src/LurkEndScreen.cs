/*
 * Plays this object's audio and starts the hearts the first time the assigned transform collides
 * with it, then starts WobbleExpand 1.5 s later. Each Update restores the hearts' rotation
 * captured in Start.
 */
using UnityEngine;
using System.Collections;

public class LurkEndScreen : MonoBehaviour {
	
	public Transform _lurkBitch;
	public ParticleSystem _hearts;
	public EndScreen _endScreen;
	
	private Transform _heartT;
	private bool done = false;
	private Vector3 _rot;
	
	void Start () {
		_heartT = _hearts.transform;
		_rot = _heartT.eulerAngles;
	}
	
	void Update () {
		_heartT.eulerAngles = _rot;
	}
	
	IEnumerator OnCollisionEnter (Collision _col) {
		
		if (!done && _col.transform == _lurkBitch) {
			done = true;
			audio.Play();
			_hearts.enableEmission = true;
			_hearts.Play();
			yield return new WaitForSeconds(1.5f);
			_endScreen.StartCoroutine("WobbleExpand");
		}
		
	}
}

/*
 * Links two portals: an object tagged "b" that enters an open one closes both, shrinks to zero,
 * moves to the partner's x and y, and is grown back by the partner's SizeUp, which then reopens
 * the partner.
 */
using UnityEngine;
using System.Collections;

public class Vortex : MonoBehaviour
{
	public GameObject otherVortex;
	public ParticleSystem smokeIn;
	public ParticleSystem smokeOut;
	public AudioClip vorIn;
	public AudioClip vorOut;
	public bool open = true;
	
	private AudioSource aud;
	private Vortex otherScript;
	
	void Start ()
	{
		aud = audio;
		otherScript = otherVortex.GetComponent<Vortex>();
		smokeIn.Clear();
		smokeOut.Clear();
	}
	
	IEnumerator OnTriggerEnter(Collider other)
	{
		// Closing both ends stops the partner from catching the object while it is being moved.
		if(open && other.tag == "b")
		{
			open = false;
			otherScript.open = false;
			Transform bT = other.transform;
			
			smokeIn.Play();
			aud.clip = vorIn;
			aud.Play();
			
			// Shrinks 0.2 per frame, so a scale of 0.8 takes about 4 frames.
			while(bT.localScale.x > 0)
			{
				bT.localScale = new Vector3(bT.localScale.x - 0.2f, bT.localScale.y - 0.2f, bT.localScale.z);
				yield return null;
			}
			Vector3 otherPos = otherVortex.transform.position;
			bT.position = new Vector3(otherPos.x, otherPos.y, bT.position.z);
			otherScript.StartCoroutine("SizeUp", bT);
			open = true;
		}
	}
	
	IEnumerator SizeUp(Transform bT)
	{
		// The rigidbody is kept kinematic while growing so physics doesn't move it during the
		// 0.1-per-frame growth up to 0.8.
		bT.rigidbody.isKinematic = true;
		aud.clip = vorOut;
		aud.Play();
		
		Rigidbody bTC = bT.GetComponent<Rigidbody>();
		bTC.isKinematic = true;
		smokeOut.Play();
		
		while(bT.localScale.x < 0.8f)
		{
			bT.localScale = new Vector3(bT.localScale.x + 0.1f, bT.localScale.y + 0.1f, bT.localScale.z);
			yield return null;
		}
		bT.rigidbody.isKinematic = false;
		
		bTC.isKinematic = false;
		bTC.WakeUp();
		
		open = true;
	}
}

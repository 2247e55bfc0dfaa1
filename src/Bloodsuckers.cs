/*
 * Animates a bobbing creature that blinks at random, waits for the player's ball to touch it, then
 * swallows it. Start fills the splat, splat-sound and chew arrays and picks one of each at random;
 * GetL then caches the ball's rigidbody, transform and Lurch component, which Suck relies on. A
 * collision with a "b"-tagged object runs Suck once: it freezes the ball, shrinks it into the
 * creature, despawns it, plays a splat sound and spawns a splat, then either advances the tutorial
 * or starts the camera Control's Fail coroutine.
 */
using UnityEngine;
using System.Collections;

public class Bloodsuckers : MonoBehaviour {

	public bool mainMenu;
	public bool isTutorial;
	public Tutorial tutorialScript;

	public Rigidbody l;
	public AudioClip spl1;
	public AudioClip spl2;
	public AudioClip spl3;
	public AudioClip suckIn;
	AudioClip[] spl;
	AudioClip rSpl;
	
	public AudioClip chew1;
	public AudioClip chew2;
	public AudioClip chew3;
	AudioClip[] chews;
	AudioClip rChew;
	
	public AudioSource childAud;
	
	//list of splats in parent scene folder
	public GameObject s9;
	public GameObject s10;
	public GameObject s11;
	public GameObject s12;
	public GameObject s13;
	public GameObject s14;
	public GameObject s15;
	public GameObject s16;
	
	GameObject[] s;
	GameObject rS;
	
	public ParticleSystem suckInP;
	public ParticleSystem burstParticle;
	
	float origY;
	float offset;
	Transform t;
	
	bool done;
	
	public tk2dAnimatedSprite frontAnim;
	
	bool blinking = true;
	
	Control cScript;
	
	AudioSource aud;
	
	void Start () {
		t = transform;
		aud = audio;
		if(!isTutorial)
		cScript = Camera.main.GetComponent<Control>();
		
		GetComponent<tk2dSprite>().scale = new Vector3(1, 1, 1);
		
		frontAnim.scale = new Vector3(1, 1, 1);
		// Random phase between 0 and π/2 for the sine bob in Update.
		offset = Random.value * Mathf.PI/2;
		
		s = new GameObject[8];
		s[0] = s9;
		s[1]= s10;
		s[2] = s11;
		s[3] = s12;
		s[4] = s13;
		s[5] = s14;
		s[6] = s15;
		s[7] = s16;
		
		rS = s[Random.Range(0, s.Length)];
		
		spl = new AudioClip[3];
		spl[0] = spl1;
		spl[1] = spl2;
		spl[2] = spl3;
		rSpl = spl[Random.Range(0, spl.Length)];
		
		chews = new AudioClip[3];
		chews[0] = chew1;
		chews[1] = chew2;
		chews[2] = chew3;
		rChew = chews[Random.Range(0, chews.Length)];
		
		origY = t.localPosition.y;
		
		childAud.clip = rChew;
		
		StartCoroutine("Blinks");
		
		aud.clip = suckIn;
		
		suckInP.Clear();
		
		if(!mainMenu)
		StartCoroutine("GetL");
	}
	
	IEnumerator GetL () {
		// Waits two frames before reading cScript.ball; in the tutorial, l must already be set in
		// the Inspector.
		yield return null;
		yield return null;
		if(!isTutorial)
		  l = cScript.ball;
		cL = l.GetComponentInChildren<Rigidbody>();
		lT = l.transform;
		lurchScript = l.GetComponent<Lurch>();
	}
	
	Lurch lurchScript;
	
	Rigidbody cL;
	
	Transform lT;
	
	void Update () {
		t.rotation = new Quaternion(t.rotation.x, t.rotation.y, 0, t.rotation.w);
		// Bobs ±0.05 units around origY at one radian per second.
		t.localPosition = new Vector3(t.localPosition.x, origY + Mathf.Sin(Time.time + offset) * 0.05f, t.localPosition.z);
		
		if(Input.GetMouseButtonDown(0))
			burstParticle.Play();
	}
	
	void OnCollisionEnter (Collision collision) {
		// done lets Suck start at most once per creature.
		if(!done)
		if(collision.gameObject.tag == "b")
		{
			done = true;
			StartCoroutine("Suck");
		}
	}
	
	void OnTriggerEnter (Collider c) {
		if(c.tag == "b")
		suckInP.Play();
	}
	
	void OnTriggerExit (Collider c) {
		if(c.tag == "b")
		suckInP.Stop();
	}
	
	IEnumerator Blinks () {
		while(blinking)
		{
			frontAnim.Play("V2");
			
			float waitTime = Random.Range(0.5f, 3);
			
			float n = 0;
			while(n < waitTime)
			{
				if(!blinking)
					break;
				yield return new WaitForSeconds(0.1f);
				n += 0.1f;
			}
		}
		
		frontAnim.Play("V3");
	}
	
	IEnumerator Suck () {
		// A won level skips the swallow entirely, but done stays set.
		if(!isTutorial)
			if(cScript.won)
				yield break;
		
		blinking = false;
		
		suckInP.Play();
		
		l.isKinematic = true;
		cL.isKinematic = true;
		
		if(!isTutorial)
		cScript.lurchDead = true;
		
		aud.Play();
		childAud.Play();
		
		// Scale drops 3 units per second, so a ball at scale 1 vanishes in about a third of a
		// second while easing toward the creature's x and y.
		while(lT.localScale.x > 0)
		{
			lT.localScale = Vector3.MoveTowards(lT.localScale, new Vector3(0, 0, 0), 3 * Time.deltaTime);
			lT.position = Vector3.Lerp(lT.position, new Vector3(t.position.x, t.position.y, l.position.z), 5 * Time.deltaTime);
			yield return null;
		}
		
		lurchScript.StartCoroutine("Unparent");
		PoolManager.Pools["LevelPool"].Despawn(lT);
		
		// The suck-in clip must finish before the same source switches to the splat clip.
		while(aud.isPlaying)
			yield return new WaitForSeconds(0.1f);
		
		aud.clip = rSpl;
		aud.Play();
		
		blinking = true;
		
		suckInP.Stop();
		
		StartCoroutine("Blinks");
		
		Transform newS = PoolManager.Pools["GameStuff"].Spawn(rS.transform, t.position + new Vector3(0, 0, -9), Quaternion.identity);
		
		// The tutorial path gives the splat a FadeSplats and moves the tutorial on instead of
		// calling Fail.
		if(isTutorial)
		{
		FadeSplats newFade = newS.gameObject.AddComponent<FadeSplats>();
		newFade.tutorial = true;
		newFade.StartCoroutine("OnSpawned");
		tutorialScript.StartCoroutine("NextPage", 1);
		yield break;
		}
		
		yield return new WaitForSeconds(1.2f);
		cScript.StartCoroutine("Fail");
	}
}

/*
 * Animates a goal portal made of three swirl sprites that spin and pulse in scale, and swallows
 * the ball when it enters the trigger. Start caches the sprites and derives the scale bounds and
 * spin speeds; Update applies them each frame while three coroutines switch the scale targets.
 * OnTriggerEnter sets hasGlob, which ends the pulsing loops, and starts SuckIn. SuckIn shrinks and
 * centres the ball and starts Rot to spin up and shrink the portal. It then despawns the ball,
 * starts Control's Win or the tutorial's next page, and spawns a smoke puff.
 */
using UnityEngine;
using System.Collections;

public class Portal : MonoBehaviour {

	public Transform swirl, swirl2, swirl3, smokePuff;
	public Rigidbody glob;
	public AudioClip portSound;
	public ParticleSystem part, childPart;
	public bool isTutorial, isMainMenu;
	public Tutorial tutorialScript;
	public bool tutStopTime;

	private AudioSource aud;
	
	private Transform t;
	private Control cScript;
	private bool hasGlob;
	private Rigidbody chGlob;
	private Transform globT;
	private float maxSpeed = 250f;
	private float speed1, speed2, speed3;
	private tk2dSprite s1, s2, s3;
	private float startScale1, startScale2, startScale3;

	private float s1Max, s1Min, s2Max, s2Min, s3Max, s3Min;

	private float s1Target, s2Target, s3Target;
	
	void Start () {
		s1 = swirl.GetComponent<tk2dSprite>();
		s2 = swirl2.GetComponent<tk2dSprite>();
		s3 = swirl3.GetComponent<tk2dSprite>();

		startScale1 = s1.scale.x;
		startScale2 = s2.scale.x;
		startScale3 = s3.scale.x;

		// Bounds are 120% and 60% of the starting scale, e.g. a start of 1 pulses between 1.2 and
		// 0.6.
		s1Max = startScale1 / 100f * 120f;
		s2Max = startScale2 / 100f * 120f;
		s3Max = startScale3 / 100f * 120f;

		s1Min = startScale1 / 100f * 60f;
		s2Min = startScale2 / 100f * 60f;
		s3Min = startScale3 / 100f * 60f;

		// Degrees per second: about 227, 125 and 147, each below maxSpeed so Rot has room to spin
		// them up.
		speed1 = maxSpeed / 1.1f;
		speed2 = maxSpeed / 2f;
		speed3 = maxSpeed / 1.7f;

		// On the main menu only the swirl animation runs; the audio, particles and ball references
		// stay unset.
		if (!isMainMenu) {
			t = transform;
			aud = audio;
			aud.clip = portSound;

			part.Stop();
			part.Clear();
			childPart.Stop();
			childPart.Clear();

			// Reparenting keeps the particles from shrinking and spinning with the portal when Rot
			// scales it toward zero.
			part.transform.parent = t.parent;
			
			if (!isTutorial) {
				cScript = Camera.main.GetComponent<Control>();
				glob = cScript.ball;
			}
			
			chGlob = glob.GetComponentInChildren<Rigidbody>();
			globT = glob.transform;
		}
		
		StartCoroutine("S1Breathe");
		StartCoroutine("S2Breathe");
		StartCoroutine("S3Breathe");
	}

	void Update () {
		swirl.Rotate(new Vector3(0,0,-1)*speed1*Time.deltaTime);
		swirl2.Rotate(new Vector3(0,0,-1)*speed2*Time.deltaTime);
		swirl3.Rotate(new Vector3(0,0,-1)*speed3*Time.deltaTime);

		// Each sprite eases toward its current target at its own rate, so the three never pulse in
		// step.
		s1.scale = Vector3.Lerp(s1.scale, new Vector3(s1Target, s1Target, 1f), 0.5f*Time.deltaTime);
		s2.scale = Vector3.Lerp(s2.scale, new Vector3(s2Target, s2Target, 1f), 0.2f*Time.deltaTime);
		s3.scale = Vector3.Lerp(s3.scale, new Vector3(s3Target, s3Target, 1f), 0.8f*Time.deltaTime);
	}
	
	private IEnumerator S1Breathe () {
		while(!hasGlob) {
			s1Target = s1Max;

			yield return new WaitForSeconds(Random.Range(1f, 4f));

			s1Target = s1Min;

			yield return new WaitForSeconds(Random.Range(1f, 4f));

			yield return null;
		}
	}
	
	private IEnumerator S2Breathe () {
		while(!hasGlob) {
			s2Target = s2Max;

			yield return new WaitForSeconds(Random.Range(1f, 4f));

			s2Target = s2Min;
			
			yield return new WaitForSeconds(Random.Range(1f, 4f));

			yield return null;
		}
	}

	private IEnumerator S3Breathe () {
		while(!hasGlob) {
			s3Target = s3Max;

			yield return new WaitForSeconds(Random.Range(1f, 4f));

			s3Target = s3Min;
			
			yield return new WaitForSeconds(Random.Range(1f, 4f));

			yield return null;
		}
	}

	private void OnTriggerEnter (Collider o) {
		if (!hasGlob) {
			if (o.tag == "b") {
				if (!isTutorial) {
					if (cScript.lurchDead) {	
						return;
					}
				}

				// Set first so later trigger hits are ignored and the pulsing loops end after
				// their current wait.
				hasGlob = true;

				StartCoroutine("SuckIn");
			}
		}
	}

	private IEnumerator SuckIn () {	
		if (!isTutorial) {
			cScript.won = true;
		}

		if (tutStopTime) {
			tutorialScript.p1 = false;
		}

		StartCoroutine("Rot");

		glob.isKinematic = true;
		chGlob.isKinematic = true;
		
		aud.Play();
		
		bool played = false;

		// At 3 units per second a ball of scale 1 reaches 0.5 after about 0.17 s, which starts the
		// particles, and vanishes after about 0.33 s; x and y ease to the portal centre while z is
		// kept.
		while (globT.localScale.x > 0f) {
			if (!played) {
				if (globT.localScale.x < 0.5f) {
					played = true;
					part.Play();
					childPart.Play();
				}
			}
			
			globT.localScale = Vector3.MoveTowards(globT.localScale, new Vector3( 0f, 0f, 0f), 3f*Time.deltaTime);
			globT.position = Vector3.Lerp(globT.position, new Vector3(t.position.x, t.position.y, globT.position.z), 5f*Time.deltaTime);
			
			yield return null;
		}
		
		PoolManager.Pools["LevelPool"].Despawn(globT);
		
		if (!isTutorial) {
			cScript.StartCoroutine("Win");
		}else if (isTutorial) {
			tutorialScript.StartCoroutine("NextPage", 1);
		}
		
		yield return new WaitForSeconds(0.1f);
		
		childPart.Stop();
		part.Stop();

		Transform newSmokePuff = PoolManager.Pools["GameStuff"].Spawn(smokePuff, t.position + new Vector3(0f, 0f, -0.1f), Quaternion.identity);
		if (!isTutorial) {
			newSmokePuff.parent = cScript.cage.transform;
		}
		ParticleSystem[] smokes = newSmokePuff.GetComponentsInChildren<ParticleSystem>();
		
		foreach (ParticleSystem s in smokes) {
			s.Play();
		}
	}

	private IEnumerator Rot () {
		float speed = 0f;
		
		while(true) {
			speed1 = Mathf.Lerp(speed1, maxSpeed, 5f*Time.deltaTime);
			speed2 = Mathf.Lerp(speed2, maxSpeed, 5f*Time.deltaTime);
			speed3 = Mathf.Lerp(speed3, maxSpeed, 5f*Time.deltaTime);

			speed = Mathf.Lerp (speed, 8f, 2f*Time.deltaTime);
			t.Rotate(new Vector3(0,0,1)*speed*Time.deltaTime);
			t.localScale = Vector3.Lerp(t.localScale ,new Vector3(0f, 0f, 1f), 2f*Time.deltaTime);
			yield return null;
		}
	}
}

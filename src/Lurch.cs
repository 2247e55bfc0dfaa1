/*
 * Runs one spiky creature body in a Unity scene. Start gathers the numbered inspector clips and
 * splat prefabs into arrays, hides the sprites outside the tutorial, and starts the blink loop and
 * a half-second delay on collision sounds. After that the collision and trigger callbacks drive
 * everything by the other object's tag: tag "c" spins the spikes up, grows the collider and sprays
 * particles until contact ends, and tag "bl" runs DestroySelf. The three expression coroutines
 * share the pissed, surprised and areyousure flags, and they pause Blink through blinking;
 * SpeedUp, SlowRotate and Update share rotateSpeed.
 */
using UnityEngine;
using System.Collections;

public class Lurch : MonoBehaviour {
	
	public Transform spikes;
	public Transform smokePuff;
	public Rigidbody eyes;
	public ParticleSystem woodSpray;
	public GameObject woodParts;
	/// <summary>
	/// Start copies these into s; DestroySelf and HitMeat each spawn one at random as a small
	/// splat.
	/// </summary>
	public GameObject s1; public GameObject s2; public GameObject s3; public GameObject s4; public GameObject s5; public GameObject s6;
	public GameObject s7; public GameObject s8; public GameObject s9; public GameObject s10; public GameObject s11; public GameObject s12;
	public GameObject s13; public GameObject s14; public GameObject s15; public GameObject s16; public GameObject s17; public GameObject s18;
	public GameObject s19; public GameObject s20; public GameObject s21; public GameObject s22; public GameObject s23; public GameObject s24;
	public GameObject s25; public GameObject s26; public GameObject s27; public GameObject s28;
	/// <summary>
	/// Start copies these into lS; DestroySelf spawns one at random as the large splat.
	/// </summary>
	public GameObject lS1; public GameObject lS2;
	public AudioClip col1; public AudioClip col2; public AudioClip col3; public AudioClip col4; public AudioClip col5; public AudioClip col6; public AudioClip col7; public AudioClip col8;
	public AudioClip spl1; public AudioClip spl2; public AudioClip spl3; public AudioClip spl4; public AudioClip spl5; public AudioClip spl6;
	public AudioClip whir; public AudioClip sawcut;
	public AudioClip squeal1; public AudioClip squeal2; public AudioClip squeal3; public AudioClip squeal4;
	public AudioSource childAud;
	public AudioSource whirAud;
	/// <summary>
	/// When true, Start skips the Control lookup and the alpha fade setup and uses smaller collider
	/// radii, and DestroySelf adds fading to its splat.
	/// </summary>
	public bool isTutorial;
	public Tutorial tutorialScript;
	public CapsuleCollider col;
	public float lParts = 2.5f;
	public float rParts = 2.5f;
	public float tParts = 2.5f;
	public float bParts = 2.5f;
	/// <summary>
	/// When it is 2, DestroySelf asks the tutorial for its next page after the body has shrunk
	/// away.
	/// </summary>
	public int tutMode = 1;
	
	private AudioClip rSpl;
	private AudioClip[] spl;
	private AudioClip[] squeals;
	private AudioClip[] cols; 
	private AudioSource aud;
	private bool speedUp;
	private bool touchingWood;
	/// <summary>
	/// Each of these three is set while its expression plays, and every expression checks all three
	/// first, so a new expression is dropped rather than overlapping one that is running.
	/// </summary>
	private bool pissed;
	private bool surprised;
	private bool areyousure;
	/// <summary>
	/// Stays false until CanPlayAudio's 0.5 s wait ends, so PlayCollision is silent just after
	/// Start.
	/// </summary>
	private bool canPlayCollision;
	/// <summary>
	/// Makes the switch to kinematic in OnCollisionEnter happen on the first qualifying contact
	/// only.
	/// </summary>
	private bool firstTouch;
	private bool blinking  = true;
	/// <summary>
	/// Cleared on a "bl" hit, so OnCollisionEnter ignores every later collision while DestroySelf
	/// runs.
	/// </summary>
	private bool alive = true;
	/// <summary>
	/// Degrees per second around z, applied in Update. SpeedUp adds 50 per frame and SlowRotate
	/// removes 80 per frame.
	/// </summary>
	private int rotateSpeed;
	/// <summary>
	/// Collider radius at rest and while touching "c". Start lowers them to .13 and .155 in the
	/// tutorial.
	/// </summary>
	private float colNormSize = .15f;
	private float colUpSize = .18f;
	private Transform t;
	private Transform eyeT;
	private Rigidbody r;
	private Rigidbody eyeR;
	private GameObject[] s;
	private GameObject[] lS;
	private tk2dAnimatedSprite eyeA;
	private tk2dSprite lurkA;
	private tk2dSprite spikeSprite;
	private Control cScript;
	private Monster monster;

	void Start () {
		
		t = transform;
		aud = audio;
		eyeT = eyes.transform;
		eyeA = eyeT.GetComponent<tk2dAnimatedSprite>();
		spikeSprite = spikes.GetComponent<tk2dSprite>();
		lurkA = GetComponent<tk2dSprite>();
		r = rigidbody;
		// Outside the tutorial all three sprites start at zero alpha so Appear can fade them in;
		// tutorial sprites stay visible.
		if (!isTutorial) {
			cScript = Camera.main.GetComponent<Control>();
			lurkA.color = new Color(lurkA.color.r, lurkA.color.g, lurkA.color.b, 0);
			spikeSprite.color = new Color(spikeSprite.color.r, spikeSprite.color.g, spikeSprite.color.b, 0);
			eyeA.color = new Color(eyeA.color.r, eyeA.color.g, eyeA.color.b, 0);
			
		} else {
			colNormSize = .13f;
			colUpSize = .155f;
		}


		// Start needs an object tagged "g" that carries Monster.
		monster = GameObject.FindGameObjectWithTag("g").GetComponent<Monster>();
		// Stopping and clearing resets the spray, because DestroySelf despawns this object into a
		// pool instead of destroying it.
		woodSpray.Stop();
		woodSpray.Clear();
		if (!col) {col = GetComponent<CapsuleCollider>();}
		col.radius = colNormSize;
		// Puts the spikes back to rest size, since ShowSpikes may have left them enlarged.
		spikes.localScale = new Vector3(1,1,1);
		spikes.GetComponent<tk2dSprite>().scale = new Vector3(.6f, .6f, 1f);
		// Moves the eyes' centre of mass 0.2 units down, which changes how they swing under the
		// torques added in ShowSpikes and OnCollisionEnter.
		eyes.centerOfMass = new Vector3(0, -.2f, 0);
		squeals = new AudioClip[4];
		squeals[0] = squeal1;
		squeals[1] = squeal2;
		squeals[2] = squeal3;
		squeals[3] = squeal4;
		// Later picks use Random.Range(0, Length), whose integer upper bound is exclusive, so
		// every index from 0 to 27 can be chosen.
		s = new GameObject[28];
		s[0] = s1;
		s[1] = s2;
		s[2] = s3;
		s[3] = s4;
		s[4] = s5;
		s[5] = s6;
		s[6] = s7;
		s[7] = s8;
		s[8] = s9;
		s[9] = s10;
		s[10] = s11;
		s[11] = s12;
		s[12] = s13;
		s[13] = s14;
		s[14] = s15;
		s[15] = s16;
		s[16] = s17;
		s[17] = s18;
		s[18] = s19;
		s[19] = s20;
		s[20] = s21;
		s[21] = s22;
		s[22] = s23;
		s[23] = s24;
		s[24] = s25;
		s[25] = s26;
		s[26] = s27;
		s[27] = s28;
		spl = new AudioClip[6];
		spl[0] = spl1;
		spl[1] = spl2;
		spl[2] = spl3;
		spl[3] = spl4;
		spl[4] = spl5;
		spl[5] = spl6;
		cols = new AudioClip[8];
		cols[0] = col1;
		cols[1] = col2;
		cols[2] = col3;
		cols[3] = col4;
		cols[4] = col5;
		cols[5] = col6;
		cols[6] = col7;
		cols[7] = col8;
		
		lS = new GameObject[2];
		lS[0] = lS1;
		lS[1] = lS2;
		 
		
		// Pissed, Surprise and AreYouSure each start Blink again by name after theirs has exited.
		StartCoroutine("Blink");
		eyeR = eyeT.rigidbody;
		StartCoroutine("CanPlayAudio");

		
	}
	
	
	/// <summary>
	/// Waits 0.2 s, spawns a smoke puff from the GameStuff pool 0.1 units in front, parents it to
	/// the cage and plays all of its particle systems. After another 0.2 s it adds 0.1 alpha per
	/// frame to all three sprites, which takes about ten frames from zero. Only then does it set
	/// lurchStarted. It uses cScript, which Start sets only outside the tutorial.
	/// </summary>
	IEnumerator Appear () {
		
		yield return new WaitForSeconds(.2f);
		Transform newSmokePuff = PoolManager.Pools["GameStuff"].Spawn(smokePuff, t.position + new Vector3(0, 0, -.1f), Quaternion.identity);
		newSmokePuff.parent = cScript.cage.transform;
		ParticleSystem[] smokes = newSmokePuff.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem s in smokes) {
			s.Play();
		}
		yield return new WaitForSeconds(.2f);
		while (lurkA.color.a < 1) {
			lurkA.color = new Color(lurkA.color.r, lurkA.color.g, lurkA.color.b, (lurkA.color.a + .1f));
			spikeSprite.color = new Color(spikeSprite.color.r, spikeSprite.color.g, spikeSprite.color.b, (spikeSprite.color.a + .1f));
			eyeA.color = new Color(eyeA.color.r, eyeA.color.g, eyeA.color.b, (eyeA.color.a + .1f));
			yield return null;
		}
		cScript.lurchStarted = true;
	}
	
	
	/// <summary>
	/// Plays Blinks, then waits a random 0.5 to 3 s in 0.1 s steps. Because it checks blinking at
	/// each step, clearing the flag ends the loop within about 0.1 s instead of after the whole
	/// interval.
	/// </summary>
	IEnumerator Blink () {
		while (blinking) {
			eyeA.Play("Blinks");
			float waitTime = Random.Range(.5f, 3);
			float m = 0;
			while (m < waitTime) {
				if (!blinking) {break;}
				yield return new WaitForSeconds(.1f);
				m+=.1f;
			}
		}
	}
	
	
	/// <summary>
	/// The 0.66 s wait is longer than Blink's 0.1 s polling step, so the old Blink has exited
	/// before blinking is set true again and a fresh Blink starts.
	/// </summary>
	IEnumerator Pissed() {
		
		
		if (pissed || surprised || areyousure) {
			yield break;
		}
		pissed = true;
		blinking = false;
		eyeA.Play("PissedOff");
		yield return new WaitForSeconds(0.66f);
		blinking = true;
		eyeA.Stop();
		StartCoroutine("Blink");
		pissed = false;
	}
	
	/// <summary>
	/// Same pattern as Pissed, using the Surprise clip and the surprised flag.
	/// </summary>
	IEnumerator Surprise() {
		if (pissed || surprised || areyousure) {
			yield break;
		}
		surprised = true;
		blinking = false;
		eyeA.Play("Surprise");
		yield return new WaitForSeconds(0.66f);
		blinking = true;
		eyeA.Stop();
		StartCoroutine("Blink");
		surprised = false;
	}
	
	
	/// <summary>
	/// Same pattern as Pissed, using the AreYouSure clip and the areyousure flag.
	/// </summary>
	IEnumerator AreYouSure() {
		if (pissed || surprised || areyousure) {
			yield break;
		}
		areyousure = true;
		blinking = false;
		eyeA.Play("AreYouSure");
		yield return new WaitForSeconds(0.66f);
		blinking = true;
		eyeA.Stop();
		StartCoroutine("Blink");
		areyousure = false;
	}
	
	/// <summary>
	/// Starting from the 1000 set on contact, 60 frames of this give 4000.
	/// </summary>
	IEnumerator SpeedUp () {
		while (speedUp) {
			rotateSpeed += 50;
			yield return null;
		}
	}
	
	/// <summary>
	/// Clearing speedUp ends SpeedUp. Speed then falls 80 per frame and is clamped at 0, so 4000
	/// reaches 0 in 50 frames.
	/// </summary>
	IEnumerator SlowRotate () {
		speedUp = false;
		while (rotateSpeed > 0) {
			rotateSpeed = Mathf.Max(rotateSpeed - 80, 0);
			yield return null;
		}
	}
	
	/// <summary>
	/// While touching, the spikes grow toward 1.35 at 2 units/s, the radius moves toward colUpSize
	/// at 5 units/s, and the eyes get torque.
	/// </summary>
	IEnumerator ShowSpikes () {
		
		while (touchingWood) {
			spikes.localScale = Vector3.MoveTowards(spikes.localScale, new Vector3(1.35f, 1.35f, 1), 2 * Time.deltaTime);
			col.radius = Mathf.MoveTowards(col.radius, colUpSize, 5 * Time.deltaTime);
			eyeR.AddTorque(new Vector3(0,0,-5)*100*Time.deltaTime);
			yield return null;
		}
		
		yield return new WaitForSeconds(1);
		// If contact came back during that second, this run stops here without shrinking anything.
		if (touchingWood) {yield break;}
		StartCoroutine("SlowRotate");
		// Shrinks at 1 unit/s, so 1.35 takes about 0.35 s. The radius moves at 0.2 units/s, so .18
		// takes 0.15 s to reach .15. MoveTowards lands exactly on the target, which ends the loop.
		while (spikes.localScale != new Vector3(1, 1, 1)) {
			spikes.localScale = Vector3.MoveTowards(spikes.localScale, new Vector3(1, 1, 1), 1 * Time.deltaTime);
			col.radius = Mathf.MoveTowards(col.radius, colNormSize, .2f * Time.deltaTime);
			yield return null;
		}
		
	}
	
	/// <summary>
	/// Detaches the spray so it stays where it is in the world, and stops it emitting.
	/// </summary>
	void Unparent () {
		woodSpray.transform.parent = null;
		woodSpray.enableEmission = false;
	}
	
	
	/// <summary>
	/// If c is active, spawns woodParts from LevelPool at c's position using its parent's rotation,
	/// which requires c to have a parent, then despawns c. Either way it stops the spray and clears
	/// touchingWood, so ShowSpikes starts winding down.
	/// </summary>
	public void DestroyWood (GameObject c) {
		if (c.activeInHierarchy) {
			Transform wood = c.transform;
			Vector3 rotation = c.transform.parent.eulerAngles;
			PoolManager.Pools["LevelPool"].Spawn(woodParts.transform, wood.position, Quaternion.Euler(rotation));
			PoolManager.Pools["LevelPool"].Despawn(wood);
			woodSpray.enableEmission = false;
			touchingWood = false;
		} else {
			woodSpray.enableEmission = false;
			touchingWood = false;
		}
		
	}
	
	
	/// <summary>
	/// When isNull is true, it skips marking Control dead, the saw sound, the three small splats
	/// and SawKill. The large splat goes to z −9 with its scale set to 2.2. After the splat sound,
	/// the body shrinks at 20 units/s, about three frames at 60 fps from scale 1, and is then
	/// despawned into LevelPool if it is still active.
	/// </summary>
	public IEnumerator DestroySelf (GameObject c, bool isNull) {
		if (!isNull && !isTutorial) { cScript.lurchDead = true;}
		int rn = Random.Range(0, lS.Length);
		GameObject rSplat = lS[rn];
		Transform newS = PoolManager.Pools["GameStuff"].Spawn(rSplat.transform, t.position + new Vector3(0, 0, -9), Quaternion.identity);
		newS.GetComponent<tk2dAnimatedSprite>().Play();
		// GetComponentInChildren also searches the object itself, so it can return the same sprite
		// as the line above.
		newS.GetComponentInChildren<tk2dAnimatedSprite>().Play();
		newS.GetComponent<tk2dSprite>().scale = new Vector3(2.2f, 2.2f, 1);
		// Detached so the spray does not shrink along with the body in the loop below.
		woodSpray.transform.parent = null;
		woodSpray.enableEmission = false;
		if (isTutorial) {
			FadeSplats newFade = newS.gameObject.AddComponent<FadeSplats>();
			newFade.tutorial = true;
			newFade.StartCoroutine("OnSpawned");
		}
		if (!isNull) {
			c.audio.clip = sawcut;
			c.audio.Play();
			yield return new WaitForSeconds(.05f);
			
			// Three small splats, 0.01 s apart, at random offsets within ±0.5. Outside the
			// tutorial each prefab in s must carry FadeSplats.
			int rn2 =  Random.Range(0, s.Length);
			GameObject rS = s[rn2];
			Transform _newSmallS = PoolManager.Pools["GameStuff"].Spawn(rS.transform, t.position + new Vector3(Random.Range(-.5f, .5f), Random.Range(-.5f, .5f), -9), Quaternion.identity);
			if (!isTutorial) {_newSmallS.GetComponent<FadeSplats>().dontFade = true;}
			yield return new WaitForSeconds(.01f);
			rn2 =  Random.Range(0, s.Length);
			rS = s[rn2];
			_newSmallS = PoolManager.Pools["GameStuff"].Spawn(rS.transform, t.position + new Vector3(Random.Range(-.5f, .5f), Random.Range(-.5f, .5f), -9), Quaternion.identity);
			if (!isTutorial) {_newSmallS.GetComponent<FadeSplats>().dontFade = true;}
			yield return new WaitForSeconds(.01f);
			rn2 =  Random.Range(0, s.Length);
			rS = s[rn2];
			_newSmallS = PoolManager.Pools["GameStuff"].Spawn(rS.transform, t.position + new Vector3(Random.Range(-.5f, .5f), Random.Range(-.5f, .5f), -9), Quaternion.identity);
			if (!isTutorial) {_newSmallS.GetComponent<FadeSplats>().dontFade = true;}
		}
		
		
		
		int n1 = Random.Range(0, spl.Length);
		rSpl = spl[n1];
		aud.clip = rSpl;
		aud.Play();
		while (t.localScale.x > 0) {
			t.localScale = Vector3.MoveTowards(t.localScale, new Vector3(0, 0, 0), 20 * Time.deltaTime);
			yield return null;
		}
		
		if (!isNull && !isTutorial) {
			cScript.StartCoroutine("SawKill");
		}
		if (tutMode == 2) {
			tutorialScript.StartCoroutine("NextPage", 1);
		}
		if (gameObject.activeInHierarchy) {PoolManager.Pools["LevelPool"].Despawn(t);}
	}
	
	void HitMeat (Vector3 n) {
		int rn =  Random.Range(0, s.Length);
		GameObject rS = s[rn];
		PoolManager.Pools["GameStuff"].Spawn(rS.transform, new Vector3(n.x, n.y, -9), Quaternion.identity);
		
	}
	
	
	void PlayCollision () {
		if (!canPlayCollision) {return;}
		int rn = Random.Range(0, cols.Length);
		AudioClip rAud = cols[rn];
		childAud.clip = rAud;
		childAud.Play();
	}
	
	
	IEnumerator CanPlayAudio () {
		yield return new WaitForSeconds(.5f);
		canPlayCollision = true;
	}
	
	void Update () {
		spikes.Rotate(new Vector3(0, 0, 1)*rotateSpeed*Time.deltaTime);
	}
	
	void FixedUpdate () {
		if (r.IsSleeping()) {
			r.WakeUp();
		}
	}
	
	IEnumerator OnCollisionEnter (Collision c) {
		
		if (alive) {
		string cTag = c.gameObject.tag;
	
		// Every tag except "mE" asks for a collision sound, which is still gated by
		// canPlayCollision.
		if (cTag != "mE") {StartCoroutine("PlayCollision");}
		if (cTag == "c") {
			
			StartCoroutine("Pissed");
			
			woodSpray.enableEmission = true;
			woodSpray.Play();
			touchingWood = true;
			whirAud.Play();
			// Contact jumps the rotation straight to 1000, and SpeedUp keeps raising it from
			// there.
			rotateSpeed = 1000;
			StartCoroutine("ShowSpikes");
			speedUp = true;
			StartCoroutine("SpeedUp");
			
			
		} if (cTag == "bl") {
			
			alive = false;
			StartCoroutine(DestroySelf(c.gameObject, false));
			
		} if (cTag == "cM" || cTag == "mE" || cTag == "sP") {
			
			// On the first such contact outside the tutorial, the body waits 0.1 s and then turns
			// kinematic, so physics no longer moves it.
			if (!firstTouch && !isTutorial) {
				firstTouch = true;
				yield return new WaitForSeconds(.1f);
				r.isKinematic = true;
			}
			
			StartCoroutine("Surprise");
			if (cTag == "mE") {
				int rn = Random.Range(0, spl.Length);
				rSpl = spl[rn];
				aud.clip = rSpl;
				aud.Play();
				// Spins the eyes every frame for as long as the "mE" object stays active.
				while (c.gameObject.activeInHierarchy){
					eyeR.AddTorque(new Vector3(0, 0, -1) * 20000 * Time.deltaTime);
					yield return null;
				}
			}
		}
		}
	}
	
	/// <summary>
	/// Each physics step of contact aims the spray at the other object and sets touchingWood again.
	/// This keeps ShowSpikes running even if leaving a different "c" object cleared the flag.
	/// </summary>
	void OnCollisionStay (Collision c) {
		if (c.gameObject.tag == "c") {
			woodSpray.transform.LookAt(c.transform.position);
			touchingWood = true;
		}
	}
	
	IEnumerator OnCollisionExit (Collision c) {
		if (c.gameObject.tag == "c") {
			yield return null;
			woodSpray.enableEmission = false;
			touchingWood = false;
		}
	}
	
	/// <summary>
	/// An "e2" trigger detaches the body, starts Monster's StartSeq, moves it to z −2.45, and
	/// outside the tutorial starts CageDown. After 0.3 s it plays a random squeal, and the 0.7
	/// volume then stays on aud for later clips.
	/// </summary>
	IEnumerator OnTriggerEnter (Collider other) {
		if (other.gameObject.tag == "e2") {
			t.parent = null;
			monster.StartCoroutine("StartSeq");
			t.position = new Vector3(t.position.x, t.position.y, -2.45f);
			if (!isTutorial) {
				cScript.StartCoroutine("CageDown");
			}
			yield return new WaitForSeconds(.3f);
			int rn = Random.Range(0, squeals.Length);
			AudioClip rSqueal = squeals[rn];
			aud.clip = rSqueal;
			aud.volume = .7f;
			aud.Play();
		}
		
		if (other.tag == "bS") {
			StartCoroutine("AreYouSure");
		}
	}
}

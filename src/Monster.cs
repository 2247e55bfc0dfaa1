/*
 * Drives the monster: it places itself for the screen's aspect ratio, rises to eat meat or the "b"
 * object, chews, belches and sinks back. OnTriggerEnter decides what was caught and starts Chew,
 * DespawnMeat, Lurch and MoveLegs. Chew, Die and Blowhole only write targets (nextPoint, nPL, nPU,
 * eTX, eBX, eIX). MoveMonsterY, which StartSeq starts, eases the body and the uT, lT and insert
 * transforms toward those targets each frame. meatNum counts pieces still being chewed and keeps
 * Chew looping. The endScreen and isTutorial flags skip the calls to the feelers, Control and the
 * tutorial that those modes don't use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Monster : MonoBehaviour {
	public bool endScreen;
	public bool isTutorial;
	
	public Tutorial tutorial;
	
	/// <summary>
	/// Fourteen leg segments filled from _leg1 to _leg14 in Start; MoveLegs and Die start a
	/// coroutine on every one.
	/// </summary>
	private GrunzelLegSegment[] _leg;
	
	public GrunzelLegSegment _leg1;
	public GrunzelLegSegment _leg2;
	public GrunzelLegSegment _leg3;
	public GrunzelLegSegment _leg4;
	public GrunzelLegSegment _leg5;
	public GrunzelLegSegment _leg6;
	public GrunzelLegSegment _leg7;
	public GrunzelLegSegment _leg8;
	public GrunzelLegSegment _leg9;
	public GrunzelLegSegment _leg10;
	public GrunzelLegSegment _leg11;
	public GrunzelLegSegment _leg12;
	public GrunzelLegSegment _leg13;
	public GrunzelLegSegment _leg14;
	
	private Eyes[] eyes;
	
	public Eyes p1;
	public Eyes p2;
	public Eyes p3;
	public Eyes p4;
	public Eyes p5;
	public Eyes p6;
	public Eyes p7;
	
	private Control _control;
	
	private GameObject lurch;
	
	public Transform uT;
	public Transform lT;
	public Transform insert;
	
	public Transform grass;
	
	private AudioClip[] chews;
	private AudioClip[] belches;
	private AudioClip[] screech;
	
	public AudioClip belch1;
	public AudioClip belch2;
	
	public AudioClip chew1;
	public AudioClip chew2;
	public AudioClip chew3;
	
	public AudioClip screech1;
	public AudioClip screech2;
	public AudioClip screech3;
	public AudioClip screech4;
	
	private AudioSource screechSource;
	
	public AudioSource childAud;
	
	private GameObject[] m;
	
	public GameObject m1;
	public GameObject m2;
	public GameObject m3;
	public GameObject m4;
	public GameObject m5;
	
	public FrontFeeler _left;
	public FrontFeeler _right;
	
	private AudioSource aud;
	
	private Transform t;
	
	public tk2dAnimatedSprite e1;
	public tk2dAnimatedSprite e2;
	public tk2dAnimatedSprite e3;
	public tk2dAnimatedSprite e4;
	
	public bool chewing;
	public bool isDead;
	
	private bool eaten;
	private bool eatingLurk;
	private bool playAud;
	
	/// <summary>
	/// Local y heights of the body: topPoint is where it rises to eat, and botPoint is its resting
	/// height, taken after the aspect placement in Start.
	/// </summary>
	private float topPoint;
	private float botPoint;
	
	/// <summary>
	/// Targets for the local y of lT and uT, which MoveMonsterY eases toward; Chew and Die change
	/// them to animate those parts.
	/// </summary>
	private float nPL;
	private float nPU;
	
	private float speed = 8.0f;
	private float nextPoint;
	
	/// <summary>
	/// sTX, sBX and sIX hold the starting x of uT and lT and the starting insert position; eTX, eBX
	/// and eIX are the targets eased toward.
	/// </summary>
	private float sTX;
	private float eTX;
	private float sBX;
	private float eBX;
	
	private float origGrassPos;
	
	private Vector3 sIX;
	private Vector3 eIX;
	
	private Vector3 camStart;
	
	/// <summary>
	/// Indices of screech clips already played in this round, so Blowhole repeats none until all
	/// four have played.
	/// </summary>
	private List<int> usedScreeches = new List<int>();
	
	private Camera cam;
	
	private bool canShake = true;
	
	/// <summary>
	/// DespawnMeat holds this count up for 0.3 s and Lurch for 0.5 s. Chew loops while it is above
	/// zero, and OnTriggerEnter starts a new Chew only when it is zero.
	/// </summary>
	private int meatNum;
	
	void Start() {
		t = transform;
		cam = Camera.mainCamera;
		camStart = cam.transform.position;
		
		aud = audio;
		screechSource = uT.audio;
		if (!isTutorial) {
			t.position = new Vector3(t.position.x, t.position.y, 1.927f);
		}
		
		if (!grass) {
			grass = GameObject.FindGameObjectWithTag("grass").transform;
		}
		 
		lurch = GameObject.FindGameObjectWithTag("b");
		
		_control = Camera.mainCamera.GetComponent<Control>();

		_leg = new GrunzelLegSegment[14];
		_leg[0] = _leg1;
		_leg[1] = _leg2;
		_leg[2] = _leg3;
		_leg[3] = _leg4;
		_leg[4] = _leg5;
		_leg[5] = _leg6;
		_leg[6] = _leg7;
		_leg[7] = _leg8;
		_leg[8] = _leg9;
		_leg[9] = _leg10;
		_leg[10] = _leg11;
		_leg[11] = _leg12; 
		_leg[12] = _leg13; 
		_leg[13] = _leg14; 
		
		m = new GameObject[5];
		
		m[0] = m1;
		m[1] = m2;
		m[2] = m3;
		m[3] = m4;
		m[4] = m5;
		
		belches = new AudioClip[2];
		belches[0] = belch1;
		belches[1] = belch2;
		
		chews = new AudioClip[3];
		chews[0] = chew1;
		chews[1] = chew2;
		chews[2] = chew3;
		
		eyes = new Eyes[7];
		eyes[0] = p1;
		eyes[1] = p2;
		eyes[2] = p3;
		eyes[3] = p4;
		eyes[4] = p5;
		eyes[5] = p6;
		eyes[6] = p7;
		
		screech = new AudioClip[4];
		screech[0] = screech1;
		screech[1] = screech2;
		screech[2] = screech3;
		screech[3] = screech4;
		
		if (!endScreen) {
			foreach (Eyes eye in eyes) {
				eye.lurch = lurch.transform;
			}
		}
		
		// Ratio checks pick a layout: 0.75 (3:4), about 0.667 (2:3), about 0.5625 (9:16), and 0.6
		// or 0.62 to 0.65. Each branch sets topPoint and the body's y separately for normal,
		// tutorial and end-screen modes, and grass moves only in normal mode. For any other ratio
		// nothing changes, and botPoint is the existing y.
		float ratio = cam.aspect;
		
		if (ratio == 0.75f) {
			if (!endScreen) {
				if (!isTutorial) {
					t.localPosition = new Vector3(t.localPosition.x, -2.83f, t.localPosition.z);
					topPoint = -0.98f;
					if (grass) {
						grass.position = new Vector3(grass.position.x, -0.82f, grass.position.z);
					}
				} else {
					topPoint = -7.33f;
					t.localPosition = new Vector3(t.localPosition.x, -9.2f, t.localPosition.z);
				}
			} else {
				topPoint = -2.23f;
				t.localPosition = new Vector3(t.localPosition.x, -4.22f, t.localPosition.z);
			}
		} else if (ratio > 0.66f && ratio < 0.67f) {
			if (!endScreen) {
				if (!isTutorial) {
					topPoint = -1.36f;
					t.localPosition = new Vector3(t.localPosition.x, -3.18f, t.localPosition.z);
					if (grass) {
						grass.position = new Vector3(grass.position.x, -1.2f, grass.position.z);
					}
				} else {
					topPoint = -7.37f;
					t.localPosition = new Vector3(t.localPosition.x, -9.49f, t.localPosition.z);
				}
			} else {
				topPoint = -2.57f;
				t.localPosition = new Vector3(t.localPosition.x, -4.6f, t.localPosition.z);
			}
		} else if (ratio > 0.56f && ratio < 0.57f) {
			if (!endScreen) {
				if (!isTutorial) {
					t.localPosition = new Vector3(t.localPosition.x, -3.5f, t.localPosition.z);
					topPoint = -1.7f;
					if (grass) {
						grass.position = new Vector3(grass.position.x, -1.58f, grass.position.z);
					}
				} else {
					topPoint = -8.23f;
					t.localPosition = new Vector3(t.localPosition.x, -10.1f, t.localPosition.z);
				}
			} else {
				topPoint = -2.59f;
				t.localPosition = new Vector3(t.localPosition.x, -4.57f, t.localPosition.z);
			}
		} else if (ratio == 0.6f || (ratio >= 0.62f && ratio < 0.65f)) {
			if (!endScreen) {
				if (!isTutorial) {
					t.localPosition = new Vector3(t.localPosition.x, -3.25f, t.localPosition.z);
					topPoint = -1.54f;
					if (grass) {
						grass.position = new Vector3(grass.position.x, -1.58f, grass.position.z);
					}
				} else {
					topPoint = -8.23f;
					t.localPosition = new Vector3(t.localPosition.x, -10.1f, t.localPosition.z);
				}
			} else {
				topPoint = -2.59f;
				t.localPosition = new Vector3(t.localPosition.x, -4.57f, t.localPosition.z);
			}
		}
		
		botPoint = t.localPosition.y;
		
		nextPoint = botPoint;
		
		uT.localPosition = new Vector3(uT.localPosition.x, 0.8f, uT.localPosition.z);
		lT.localPosition = new Vector3(lT.localPosition.x, lT.localPosition.y, -5.67f);
		
		nPL = 0.05f;
		nPU = 0.8f;

		sIX = insert.localPosition;
		eIX = sIX;
		
		sTX = uT.localPosition.x;
		eTX = sTX;
		
		sBX = lT.localPosition.x;
		eBX = sBX;
		
		// Read after the aspect placement, so GrassUp returns the grass to the adjusted height.
		origGrassPos = grass.position.y;
	}
	
	/// <summary>
	/// StartSeq raises the monster after 0.5 s, and Die sinks it 0.5 s later.
	/// </summary>
	public IEnumerator EndScreenRoutine() {
		yield return new WaitForSeconds(0.5f);
		StartCoroutine("StartSeq");
		yield return new WaitForSeconds(0.5f);
		StartCoroutine("Die");
	}
	
	public IEnumerator GrassDown() {
		float targ = -2.76f;
		
		// Eases 4 * deltaTime of the gap each frame until the grass is at or below -2.76.
		while (grass.position.y > targ) {
			grass.position = Vector3.Lerp(grass.position, new Vector3(grass.position.x, targ, grass.position.z), 4 * Time.deltaTime);
			yield return null;
		}
	}
	
	public IEnumerator GrassUp() {
		// Stops GrassDown so the two loops don't pull the grass in opposite directions.
		StopCoroutine("GrassDown");
		while (grass.position.y < origGrassPos) {
			grass.position = Vector3.Lerp(grass.position, new Vector3(grass.position.x, origGrassPos, grass.position.z), 4 * Time.deltaTime);
			yield return null;
		}
	}
	
	/// <summary>
	/// Keeps meatNum raised while the piece is in the mouth, then returns it to the pool unless it
	/// was already deactivated.
	/// </summary>
	IEnumerator DespawnMeat(Transform o) {
		meatNum++;
		yield return new WaitForSeconds(0.3f);
		meatNum--;
		if (o.gameObject.activeInHierarchy) {
			PoolManager.Pools["GameStuff"].Despawn(o);
		}
	}
	
	/// <summary>
	/// n == 1 is the meat case (legs EatMeat plus Blowhole); any other value makes every leg run
	/// EatLurch.
	/// </summary>
	public void MoveLegs(int n) {
		if (n == 1) {
			foreach (GrunzelLegSegment _l in _leg) {
				_l.StartCoroutine("EatMeat");
			}	
			StartCoroutine("Blowhole");
		} else {
			foreach (GrunzelLegSegment _l in _leg) {
				_l.StartCoroutine("EatLurch");
			}
		}
	}
	
	IEnumerator Chew() {
		nextPoint = topPoint;
		
		AudioClip rBurp = belches[Random.Range(0, belches.Length)];
		
		childAud.clip = rBurp;

		// This frame lets the DespawnMeat or Lurch started right after Chew raise meatNum first;
		// without it the loop would see zero and skip chewing.
		yield return null;
		
		// Each pass is four 0.2 s poses (0.8 s), and a chew clip starts whenever the last one has
		// ended. A single piece held for 0.3 s still gets one full pass, because the count is
		// checked only at the end of a pass.
		while (meatNum > 0) {
			if (!aud.isPlaying) {
				AudioClip rChew = chews[Random.Range(0, chews.Length)];
				aud.clip = rChew;
				aud.Play();
			}
			
			nPL = -0.35f;
			nPU = 0.85f;
			
			eTX = sTX + 0.02f;
			eBX = sBX - 0.02f;
			
			eIX.y = sIX.y - 0.2f;
			yield return new WaitForSeconds(0.2f);
			
			nPL = 0.05f;
			nPU = 0.8f;
			
			eIX.x = sIX.x + 0.2f;
			yield return new WaitForSeconds(0.2f);
			
			nPL = -0.2f;
			nPU = 0.82f;
			
			eTX = sTX - 0.02f;
			eBX = sBX + 0.02f;
			
			eIX.y = sIX.y + 0.1f;
			yield return new WaitForSeconds(0.2f);
			
			nPL = 0.05f;
			nPU = 0.8f;
			
			eIX.x = sIX.x - 0.05f;
			yield return new WaitForSeconds(0.2f);
		}

		if (aud.isPlaying) {
			aud.Stop();
		}

		// The belch plays only if childAud is idle; the shake lasts the clip's length and then
		// calls ResetCam.
		if (!childAud.isPlaying) {
			childAud.Play();
			if (canShake) {
				iTween.ShakePosition(cam.gameObject, iTween.Hash("x", 0.05f, "y", 0.05f, "time", rBurp.length, "oncomplete", "ResetCam"));
			}
		}

		nPL = -0.3f;
		nPU = 0.85f;

		eTX = sTX + 0.02f;
		eBX = sBX - 0.02f;

		eIX.x = sIX.x;
		eIX.y = sIX.y + 0.07f;
		// Holds the belch pose until 0.5 s before the clip ends, then rests for 1.5 s before
		// sinking back to botPoint.
		yield return new WaitForSeconds(rBurp.length - 0.5f);

		nPL = 0.05f;
		nPU = 0.8f;

		eTX = sTX;
		eBX = sBX;

		eIX.y = sIX.y;
		yield return new WaitForSeconds(1.5f);

		nextPoint = botPoint;

		if (!endScreen) {
			_left.StartCoroutine("ChildrenIn");
			_right.StartCoroutine("ChildrenIn");
		}

		if (!isTutorial) {
			_control.StartCoroutine("CageUp");
		}

		StartCoroutine("GrassUp");
	}
	
	/// <summary>
	/// iTween's oncomplete callback: puts the camera back at the position taken in Start, since a
	/// shake can leave it offset.
	/// </summary>
	void ResetCam() {
		cam.transform.position = camStart;
	}
	
	/// <summary>
	/// Plays screech1 with a stronger 0.1 shake and starts EatLurch on every leg. Half a second
	/// before the clip ends, it drops nextPoint 4 units below rest; isDead turns true 0.5 s later.
	/// </summary>
	IEnumerator Die() {
		screechSource.clip = screech1;
		
		if (canShake) {
			iTween.ShakePosition(cam.gameObject, iTween.Hash("x", 0.1f, "y", 0.1f, "time", screechSource.clip.length, "oncomplete", "ResetCam"));
		}
		
		screechSource.Play();
		

		nPL = -0.35f;
		nPU = 0.85f;
		
		foreach (GrunzelLegSegment _l in _leg) {
			_l.StartCoroutine("EatLurch");
		}

		yield return new WaitForSeconds(screechSource.clip.length - 0.5f);
		
		nextPoint = botPoint - 4f;

		yield return new WaitForSeconds(0.5f);
		
		isDead = true;
	}
	
	IEnumerator Blowhole() {
		// Only one eruption runs at a time; while playAud is true, OnTriggerEnter also ignores
		// meat.
		if (playAud) {
			yield break;
		}
		
		// Once all four clips have played, the history is emptied. Indices are then rerolled, one
		// per frame, until an unused one comes up; e.g. with 0, 2 and 3 used, only 1 ends the
		// loop.
		if (usedScreeches.Count >= screech.Length) {
			usedScreeches.RemoveRange(0, usedScreeches.Count);
		}
		
		int rScreech = Random.Range(0, screech.Length);
		
		while (usedScreeches.Contains(rScreech)) {
			rScreech = Random.Range(0, screech.Length);
			yield return null;
		}
		
		usedScreeches.Add(rScreech);
		
		screechSource.clip = screech[rScreech];
		
		playAud = true;
	
		yield return new WaitForSeconds(1.5f);
		
		if (canShake) {
			iTween.ShakePosition(cam.gameObject, iTween.Hash("x", 0.05f, "y", 0.05f, "time", screechSource.clip.length, "oncomplete", "ResetCam"));
		}		
		
		screechSource.Play();
		
		yield return new WaitForSeconds(1f);

		// The int overload excludes the top value, so 30 to 37 scraps spawn.
		int rNum = Random.Range(30, 38);
		
		for (int i = 0; i < rNum; i++) {
			GameObject rM = m[Random.Range(0, m.Length)];
		
			Transform newMeat = PoolManager.Pools["GameStuff"].Spawn(rM.transform, t.position + new Vector3(0f, 0, -1), Quaternion.identity);
			
			tk2dSprite meatSprite = newMeat.GetComponent<tk2dSprite>();
			
			// Scraps are tinted black and launched upward at 5 to 8 units/s with an x drift of -1
			// to 1. The drift's sign goes to CheckRot as the spin direction, with 0 counting as
			// positive.
			meatSprite.color = new Color(0, 0, 0, 1);
			float rScale = Random.Range(0.08f, 0.4f);
			meatSprite.scale = new Vector3(rScale, rScale, 1);
			
			float rX = Random.Range(-1f, 1f);
			
			newMeat.GetComponent<Rigidbody>().velocity = new Vector3(rX, Random.Range(5f, 8f), 0f);
			
			int rotDir = 0;
			if (rX >= 0) {
				rotDir = 1;
			} else {
				rotDir = -1;
			}
			
			newMeat.GetComponent<ExplosionForce>().StartCoroutine("CheckRot", rotDir);
		}

		while (screechSource.isPlaying) {
			yield return null;
		}
		
		playAud = false;
	}
	
	/// <summary>
	/// Holds meatNum above zero for 0.5 s so Chew runs at least one pass for the caught "b" object.
	/// </summary>
	IEnumerator Lurch() {
		meatNum++;
		yield return new WaitForSeconds(0.5f);
		meatNum--;
	}
	
	public void StartSeq() {
		if (!endScreen) {
			_left.StartCoroutine("ChildrenOut");
			_right.StartCoroutine("ChildrenOut");
		}
		StartCoroutine("GrassDown");
		// eatingLurk keeps MoveMonsterY's loop alive; the targets other methods write take effect
		// only while it runs.
		eatingLurk = true;
		StartCoroutine("MoveMonsterY");
		nextPoint = topPoint;
	}
	
	IEnumerator MoveMonsterY() {
		while (eatingLurk) {
			// The body moves at speed/3, lT's y at speed, uT's y at speed/2 and every x at
			// speed/4, each times deltaTime. At 60 fps, the body covers about 0.044 of its gap per
			// frame.
			t.localPosition = new Vector3(t.localPosition.x, Mathf.Lerp(t.localPosition.y, nextPoint, (speed/3) * Time.deltaTime), t.localPosition.z);
			lT.localPosition = new Vector3(Mathf.Lerp(lT.localPosition.x, eBX, (speed/4) * Time.deltaTime), Mathf.Lerp(lT.localPosition.y, nPL, (speed) * Time.deltaTime), lT.localPosition.z);	
			uT.localPosition = new Vector3(Mathf.Lerp(uT.localPosition.x, eTX, (speed/4) * Time.deltaTime), Mathf.Lerp(uT.localPosition.y, nPU, (speed/2) * Time.deltaTime), uT.localPosition.z);
			insert.localPosition = new Vector3(Mathf.Lerp(insert.localPosition.x, eIX.x, (speed/4) * Time.deltaTime), Mathf.Lerp(insert.localPosition.y, eIX.y, (speed/4) * Time.deltaTime), insert.localPosition.z);
			yield return null;
		}
	}
	
	IEnumerator OnTriggerEnter(Collider o) {
		// Once the "b" object has been caught, eaten blocks every later trigger.
		if (!eaten) {
			if (!playAud && o.tag == "mT") {
				// Only the first piece of a batch starts Chew; later pieces raise meatNum through
				// DespawnMeat and extend the running loop.
				if (meatNum == 0) {
					chewing = true;
					StartCoroutine("Chew");
				}
				StartCoroutine("DespawnMeat", o.transform);
			}
			
			if (o.gameObject == lurch) {
				
				eaten = true;
				
				if (isTutorial) {
					tutorial.StartCoroutine("NextPage", 2);
				}
				
				eatingLurk = true;
				StartCoroutine("Chew");
				StartCoroutine("Lurch");
				StartCoroutine("MoveLegs", 2);
				// The "b" object returns to the pool after 0.5 s; outside the tutorial, Control's
				// Fail follows 3.5 s after the catch.
				PoolManager.Pools["LevelPool"].Despawn(lurch.transform, 0.5f);
				if (isTutorial) {
					yield break;
				}
				yield return new WaitForSeconds(3.5f);
				_control.StartCoroutine("Fail");
			}
		}
	}
}

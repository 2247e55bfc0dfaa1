/*
 * Runs a paged tutorial scene. A click on the start collider scrolls to the next of eight cages,
 * and later clicks anywhere else turn the current cage in 45-degree steps. The menu and play
 * colliders squash their button, fade the screen out and load another scene. Start picks the
 * sounds, fits the camera and page heights to the screen aspect, and fades in. Update eases the
 * scrollable column, the background and the current cage toward targets that Rot and the
 * coroutines set.
 */
using UnityEngine;
using System.Collections;

public class Tutorial : MonoBehaviour
{
	public Collider menuCol;
	public Transform menuT;
	public tk2dSprite loadBlocker;
	public Transform scrollable;
	public TextMesh p1Time;
	public AudioSource menuAud;
	public Transform playT;
	public Collider playCol;
	public Transform bg;
	public Transform grass;
	public Transform playText;
	public Transform startT;
	public Transform startCol;
	public Transform p1Cage, p2Cage, p3Cage, p4Cage, p5Cage, p6Cage, p7Cage, p8Cage;
	/// <summary>
	/// Countdown value that Timer resets to 15 seconds and shows in p1Time.
	/// </summary>
	private float timeLeft = 15;
	public AudioClip creak1;
	public AudioClip creak2;
	public AudioClip creak3;
	public AudioClip creak4;
	public AudioClip creak5;
	public AudioClip creak6;
	public AudioClip creak7;
	public AudioClip creak8;
	public AudioClip creak9;
	public AudioClip creak10;
	public AudioClip creak11;
	public AudioClip creak12;
	public AudioClip creak13;
	public AudioClip creak14;
	public AudioClip creak15;
	public AudioClip bubble1;
	public AudioClip bubble2;
	
	private AudioClip[] bubbles;
	private AudioClip rBubble;
	private AudioSource cageAud;
	private AudioClip[] creaks;
	private AudioClip rCreak;

	/// <summary>
	/// Index from 0 to 7 of the current cage step; Rot turns it into newAngle as index times 45.
	/// </summary>
	private int cageRot;
	private int newAngle;
	/// <summary>
	/// Screen.width / 2 is integer division, so a width of 1125 gives 562. Clicks at or right of
	/// this x turn the cage one way, and clicks to the left turn it the other way.
	/// </summary>
	private float halfScreenPoint;
	/// <summary>
	/// Target y of scrollable for pages 0 to 8; Start replaces some of these for certain aspects.
	/// </summary>
	private float p0Pos = -13f;
	private float p1Pos = -1.53f;
	private float p2Pos = 8.42f;
	private float p3Pos = 18.35f;
	private float p4Pos = 28.22f;
	private float p5Pos = 36.35f;
	private float p6Pos = 46.22f;
	private float p7Pos = 56.8f;
	private float p8Pos = 66.86f;
	
	private float currentEuler;
	private float xVal;
	private float yVal;
	/// <summary>
	/// Target y for bg, which NextPage raises by a small random step on each page.
	/// </summary>
	private float bgNext;
	private float nextPPos = -1.53f;
	/// <summary>
	/// x targets that the play button and its text slide to on the last page.
	/// </summary>
	private float playTarg = -0.05f;
	private float playTextTarg = -1.88f;
	/// <summary>
	/// Page index from 0 to 8, which NextPage reads to choose the next page.
	/// </summary>
	private int currPPos;
	public bool p1;
	public bool p8;
	/// <summary>
	/// Once set, Update ignores every click, so the exit squash and fade can't be started twice.
	/// </summary>
	private bool menuLoaded;
	/// <summary>
	/// Chooses which scene FadeOut loads.
	/// </summary>
	private bool buttonIsPlay;
	
	private Ray ray;
	private RaycastHit hit;
	private DontDestroy dontDestroy;
	private Camera cam;
	private Transform curCage;

	void Start ()
	{
		dontDestroy = GameObject.FindGameObjectWithTag("GS").GetComponent<DontDestroy>();
		bgNext = bg.position.y;
		
		cageAud = audio;
		
		cam = camera;
		
		halfScreenPoint = Screen.width / 2;


		creaks = new AudioClip[15];
		creaks[0] = creak1;
		creaks[1] = creak2;
		creaks[2] = creak3;
		creaks[3] = creak4;
		creaks[4] = creak5;
		creaks[5] = creak6;
		creaks[6] = creak7;
		creaks[7] = creak8;
		creaks[8] = creak9;
		creaks[9] = creak10;
		creaks[10] = creak11;
		creaks[11] = creak12;
		creaks[12] = creak13;
		creaks[13] = creak14;
		creaks[14] = creak15;
		
		bubbles = new AudioClip[2];
		bubbles[0] = bubble1;
		bubbles[1] = bubble2;

		// One bubble clip is picked per scene load, and Wobble plays it on every button press.
		rBubble = bubbles[Random.Range(0, bubbles.Length)];
		menuAud.clip = rBubble;

		float camAspect = cam.aspect;
		// 0.75 and 0.60 are tested for exact equality, for example 768x1024 or 480x800. The other
		// aspects are matched by bands, and an aspect that falls in no branch keeps the field
		// defaults.
		if(camAspect == 0.75f)
		{
			cam.orthographicSize = 2.7f;
			menuT.position = new Vector3(menuT.position.x, 2.27f, menuT.position.z);
			grass.localPosition = new Vector3(grass.localPosition.x, -7.22f, grass.localPosition.z);
			p0Pos = -13;
			p1Pos = -1.8f;
			p2Pos = 8.47f;
			p3Pos = 18.44f;
			p4Pos = 28.1f;
			p5Pos = 36.05f;
			p6Pos = 46.12f;
			p7Pos = 56.8f;
			p8Pos = 66.76f;
			playT.localPosition = new Vector3(playT.localPosition.x, -6.4f, playT.localPosition.z);
		}
		else if(camAspect >= 0.66f && camAspect < 0.70f)
		{
			cam.orthographicSize = 3f;
			grass.localPosition = new Vector3(grass.localPosition.x, -7.22f, grass.localPosition.z);
		}
		else if(camAspect >= 0.56f && camAspect < 0.60f)
		{
			cam.orthographicSize = 3.56f;
			menuT.position = new Vector3(menuT.position.x, 2.96f, menuT.position.z);
			grass.localPosition = new Vector3(grass.localPosition.x, -8.1f, grass.localPosition.z);
		}
		else if(camAspect == 0.60f)
		{
			cam.orthographicSize = 3.35f;
			menuT.position = new Vector3(menuT.position.x, 2.87f, menuT.position.z);
			grass.localPosition = new Vector3(grass.localPosition.x, -8.1f, grass.localPosition.z);
			p8Pos = 67.28f;
		}
		else if(camAspect >= 0.62f && camAspect < 0.65f)
		{
			cam.orthographicSize = 3.17f;
			menuT.position = new Vector3(menuT.position.x, 2.66f, menuT.position.z);
			grass.localPosition = new Vector3(grass.localPosition.x, -8.1f, grass.localPosition.z);
			p8Pos = 67.28f;
		}
		
		// Page 0 is placed directly rather than eased, so the scene opens without a scroll.
		nextPPos = p0Pos;
		scrollable.position = new Vector3(scrollable.position.x, p0Pos, scrollable.position.z);
		
		StartCoroutine("FadeIn");
	}
	
	void Update ()
	{
		// Lerp with 2 times deltaTime covers that share of the remaining gap each frame, about
		// 3.3% at 60 fps, so the motion slows as it nears the target.
		scrollable.position = new Vector3(scrollable.position.x, Mathf.Lerp(scrollable.position.y, nextPPos, 2f * Time.deltaTime), scrollable.position.z);
		bg.position = new Vector3(bg.position.x, Mathf.Lerp(bg.position.y, bgNext, 2f * Time.deltaTime), bg.position.z);
		
		if(!menuLoaded)
		{
			if (Input.GetMouseButtonDown(0))
			{
				ray = cam.ScreenPointToRay(Input.mousePosition);

				// A miss, a hit with no collider, or a hit on any other collider all fall through
				// to Rot with the click's x.
				if(Physics.Raycast(ray, out hit, 20f))
				{
					if(hit.collider)
					{
						// Start doesn't set menuLoaded, so it can be pressed again, and each press
						// queues another NextPage one second later.
						if(hit.collider == startCol.collider)
						{
							StartCoroutine("Wobble", 3);
							StartCoroutine("NextPage", 1);
						}
						else if(hit.collider == menuCol)
						{
							menuLoaded = true;
							StartCoroutine("Wobble", 1);
						}
						else if(hit.collider == playCol)
						{
							menuLoaded = true;
							StartCoroutine("Wobble", 2);
						}
						else
						{
							StartCoroutine("Rot", Input.mousePosition.x);
						}
					}
					else
					{
						StartCoroutine("Rot", Input.mousePosition.x);
					}
				}
				else
				{
					StartCoroutine("Rot", Input.mousePosition.x);
				}
			}
		}
		
		// curCage stays null until the first NextPage, so no cage turns on page 0. LerpAngle takes
		// the short way, so going from 315 to 0 is a 45-degree turn.
		if(curCage)
		{
			currentEuler = Mathf.LerpAngle(currentEuler, newAngle, 2f * Time.deltaTime);
			curCage.eulerAngles = new Vector3(curCage.eulerAngles.x, curCage.eulerAngles.y, currentEuler);
		}
	}
	
	/// <summary>
	/// Steps cageRot once per click, wrapping 0 and 7: the right half lowers it and the left half
	/// raises it. For example, from 0 a right-half click gives 7 and newAngle 315. It does nothing
	/// before the first page or once p8 is set. A creak starts only when none is playing, so fast
	/// clicks don't cut one off.
	/// </summary>
	void Rot(float mousePos)
	{
		if(!curCage || p8)
		{
			return;
		}
		
		if(!cageAud.isPlaying)
		{
			rCreak = creaks[Random.Range(0, creaks.Length)];
			cageAud.clip = rCreak;
			cageAud.Play();
		}
		
		switch(cageRot)
		{
			case 0:
			if(mousePos >= halfScreenPoint)
			{
				cageRot = 7;
			}
			else
			{
				cageRot = 1;
			}
				break;

			case 1:
			if(mousePos >= halfScreenPoint)
			{
				cageRot = 0;
			}
			else
			{
				cageRot = 2;
			}
				break;
				
			case 2:
			if(mousePos >= halfScreenPoint)
			{
				cageRot = 1;
			}
			else
			{
				cageRot = 3;
			}
				break;
				
			case 3:
			if(mousePos >= halfScreenPoint)
			{
				cageRot = 2;
			}
			else
			{
				cageRot = 4;
			}
				break;
				
			case 4:
			if(mousePos >= halfScreenPoint)
			{
				cageRot = 3;
			}
			else
			{
				cageRot = 5;
			}
				break;
				
			case 5:
			if(mousePos >= halfScreenPoint)
			{
				cageRot = 4;
			}
			else
			{
				cageRot = 6;
			}
				break;
				
			case 6:
			if(mousePos >= halfScreenPoint)
			{
				cageRot = 5;
			}
			else
			{
				cageRot = 7;
			}
				break;
				
			case 7:
			if(mousePos >= halfScreenPoint)
			{
				cageRot = 6;
			}
			else
			{
				cageRot = 0;
			}
				break;
		}
		switch(cageRot)
		{
			case 0:
				newAngle = 0;
				break;
			case 1:
				newAngle = 45;
				break;
			case 2:
				newAngle = 90;
				break;
			case 3:
				newAngle = 135;
				break;
			case 4:
				newAngle = 180;
				break;
			case 5:
				newAngle = 225;
				break;
			case 6:
				newAngle = 270;
				break;
			case 7:
				newAngle = 315;
				break;
		}
	}
	
	/// <summary>
	/// n picks the button: 1 menuT, 2 playT, 3 startT. Only n 3 runs Change(2), which squashes
	/// without leaving; the others fade out. The loop never exits, and since xVal and yVal are
	/// shared, every running Wobble follows the same targets.
	/// </summary>
	IEnumerator Wobble(int n)
	{
		if(n != 3)
		{
			StartCoroutine("Change", 1);
		}
		else if(n == 3)
		{
			StartCoroutine("Change", 2);
		}
		menuAud.Play();
		
		Transform theTransform = menuT;
		if(n == 2)
		{
			theTransform = playT;
			buttonIsPlay = true;
		}
		if(n == 3)
		{
			theTransform = startT;
		}
		
		while(true)
		{
			theTransform.localScale = Vector3.Lerp(theTransform.localScale, new Vector3(xVal, yVal, 1), 8f * Time.deltaTime);
			yield return null;
		}
	}
	
	/// <summary>
	/// Alternates stretch and squash targets that shrink toward 1 over the twelve waits, about 0.40
	/// seconds. With n 1 it then starts FadeOut.
	/// </summary>
	IEnumerator Change(int n)
	{
		yVal = 1.45f;
		yield return new WaitForSeconds(0.03f);
		xVal = 1.55f;
		yield return new WaitForSeconds(0.03f);
		yVal = 0.5f;
		yield return new WaitForSeconds(0.02f);
		xVal = 0.6f;
		yield return new WaitForSeconds(0.04f);
		yVal = 1.4f;
		yield return new WaitForSeconds(0.03f);
		xVal = 1.35f;
		yield return new WaitForSeconds(0.05f);
		yVal = 0.65f;
		yield return new WaitForSeconds(0.02f);
		xVal = 0.75f;
		yield return new WaitForSeconds(0.03f);
		yVal = 1.18f;
		yield return new WaitForSeconds(0.04f);
		xVal = 1.15f;
		yield return new WaitForSeconds(0.02f);
		yVal = 1;
		yield return new WaitForSeconds(0.04f);
		xVal = 1;
		yield return new WaitForSeconds(0.05f);
		if(n == 1)
		{
			StartCoroutine("FadeOut");
		}
	}
	
	/// <summary>
	/// After waitTime seconds, moves to the next page: it sets the scroll target, makes that page's
	/// cage current, and resets its turn to 0. Page 1 also starts Timer. Going to page 8 sets p8,
	/// which stops Rot.
	/// </summary>
	public IEnumerator NextPage(int waitTime)
	{
		yield return new WaitForSeconds(waitTime);
	
		switch(currPPos)
		{
			case 0: 
			nextPPos = p1Pos;
			cageRot = 0;
			newAngle = 0;
			curCage = p1Cage;
			currPPos = 1;
			StartCoroutine("Timer");
			break;

			case 1: 
			nextPPos = p2Pos;
			cageRot = 0;
			newAngle = 0;
			curCage = p2Cage;
			currPPos = 2;
			break;
			
			case 2: 
			nextPPos = p3Pos;
			cageRot = 0;
			newAngle = 0;
			curCage = p3Cage;
			currPPos = 3;
			break;
			
			case 3: 
			nextPPos = p4Pos;
			cageRot = 0;
			newAngle = 0;
			curCage = p4Cage;
			currPPos = 4;
			break;
			
			case 4: 
			nextPPos = p5Pos;
			cageRot = 0;
			newAngle = 0;
			curCage = p5Cage;
			currPPos = 5;
			break;
			
			case 5: 
			nextPPos = p6Pos;
			cageRot = 0;
			newAngle = 0;
			curCage = p6Cage;
			currPPos = 6;
			break;
			
			case 6: 
			nextPPos = p7Pos;
			cageRot = 0;
			newAngle = 0;
			curCage = p7Cage;
			currPPos = 7;
			break;
			
			case 7: 
			p8 = true;
			nextPPos = p8Pos;
			cageRot = 0;
			newAngle = 0;
			curCage = p8Cage;
			currPPos = 8;
			break;
			
			case 8:
			// Marks the tutorial as seen. Case 8 then waits 4 seconds and slides the play button
			// in a loop with no exit, so the code after the switch isn't reached from here.
			int tut = PlayerPrefs.GetInt("Tut", 0);
			if(tut == 0)
			{
				PlayerPrefs.SetInt("Tut", 1);
			}
			yield return new WaitForSeconds(4f);
			
			while(true)
			{
				playT.localPosition = new Vector3(Mathf.Lerp(playT.localPosition.x, playTarg, 4f * Time.deltaTime), playT.localPosition.y, playT.localPosition.z);
				playText.localPosition = new Vector3(Mathf.Lerp(playText.localPosition.x, playTextTarg, 4f * Time.deltaTime), playText.localPosition.y, playText.localPosition.z);
				yield return null;
			}
		}
		
		
		// Random rise of 0.1 to 0.3 per page.
		bgNext += Random.Range(0.1f, 0.3f);
		
		// Restarts the easing from 0 so the new cage doesn't inherit the previous cage's angle.
		currentEuler = 0;
		curCage.localRotation = new Quaternion(curCage.localRotation.x, curCage.localRotation.y, 0, curCage.localRotation.w);
		// On the last page the cage is given a fixed -45 tilt that clicks can no longer change.
		if(p8)
		{
			newAngle = -45;
		}
	}
	
	/// <summary>
	/// Counts down from 15 seconds while p1 is true and starts again at 15 whenever it drops below
	/// 0. The "00.0" format shows 7.24 as "07.2". If p1 is false when it starts, nothing is shown.
	/// </summary>
	IEnumerator Timer()
	{
		float startTime = 15;
		timeLeft = 15;
		startTime = Time.time + startTime;
		
		while(p1)
		{
			timeLeft = startTime - Time.time;
			
			if(timeLeft < 0)
			{
				timeLeft = 15;
				startTime = 15;
				startTime = Time.time + startTime;
			}
			p1Time.text = timeLeft.ToString("00.0");
			yield return null;
		}
	}
	
	/// <summary>
	/// Alpha drops 0.1 per frame, so a fully opaque blocker clears in about 10 frames and is then
	/// deactivated.
	/// </summary>
	IEnumerator FadeIn()
	{
		while(loadBlocker.color.a > 0)
		{
			loadBlocker.color = new Color(loadBlocker.color.r, loadBlocker.color.g, loadBlocker.color.b, loadBlocker.color.a - 0.1f);
			yield return null;
		}
		loadBlocker.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Reactivates the blocker and raises its alpha 0.1 per frame until it reaches 1. It then asks
	/// dontDestroy to run DespawnAll before loading MainMenu, or LevSelect when the play button was
	/// pressed.
	/// </summary>
	IEnumerator FadeOut()
	{
		loadBlocker.gameObject.SetActive(true);

		while(loadBlocker.color.a < 1)
		{
			loadBlocker.color = new Color(loadBlocker.color.r, loadBlocker.color.g, loadBlocker.color.b, loadBlocker.color.a + 0.1f);
			yield return null;
		}
		dontDestroy.StartCoroutine("DespawnAll");
		if(!buttonIsPlay)
		{
			Application.LoadLevel("MainMenu");
		}
		else
		{
			Application.LoadLevel("LevSelect");
		}
	}
}

/*
 * Runs the title screen. Start picks one of two click sounds, fades the load blocker out, sizes
 * the camera, reads the tutorial and music settings, and starts the Check input loop. Each left
 * click in Check raycasts against the buttons, and a hit starts Wobble. Wobble runs Change's
 * squash-and-stretch timeline, which then starts FadeOut, and FadeOut loads a scene chosen by
 * button number. Clicks also push rigidbodies tagged "g". Only the play, tutorial and credits
 * buttons end the loop.
 */
using UnityEngine;
using System.Collections;

public class MainMenu : MonoBehaviour {

	public Transform play;
	public Transform bat;
	public Transform music;
	public Transform tut;
	public Transform credits;
	public tk2dSprite loadblocker;
	public tk2dAnimatedSprite blink;
	public AudioClip s1; 
	public AudioClip s2; 

	public Collider moreGames;
	public Collider creditsCol;
	public Collider gameMusic;
	public TextMesh musicText;
	
	private DontDestroy dontDestroy;
	private BGM bgm;
	private AudioClip[] s;
	private AudioClip rS;
	private bool clicked;
	private Camera cam;
	private float timingOffset;
	private int tutDone;
	private bool wobbling;
	private float xVal = 1;
	private float yVal = 1;
	private bool musicOn = true;
	private float origY = 1;
	
	
	void Start () {
		
		
		
		cam = camera;
		s = new AudioClip[2];
		s[0] = s1;
		s[1] = s2;
		rS = s[Random.Range(0, s.Length)];
		audio.clip = rS;
		StartCoroutine("FadeIn");
		dontDestroy = GameObject.FindGameObjectWithTag("GS").GetComponent<DontDestroy>();
		
		float aR = cam.aspect;
		// The first and last branches both give 3, so only an aspect exactly equal to 0.75 gets
		// 2.79.
		if (aR >= 0.66f && aR < 0.70f) {
			cam.orthographicSize = 3f;
		} else if (aR == 0.75f) {
			cam.orthographicSize = 2.79f;
		} else {
			cam.orthographicSize = 3f;
		}
		
		StartCoroutine("Check");
		StartCoroutine("Blink");
		// A random phase between 0 and π/2 so the bob does not always start at the same height.
		timingOffset = Random.value * Mathf.PI / 2;
		origY = bat.position.y;
		tutDone = PlayerPrefs.GetInt("Tut",0);
		bgm = GameObject.FindGameObjectWithTag("bgm").GetComponent<BGM>();
		
		// A stored 1 means on and 2 means off. Any other stored value leaves musicOn at true and
		// the text unchanged, and a missing key means on.
		if (PlayerPrefs.HasKey("GameMusic")) {
			int gameMusicMode = PlayerPrefs.GetInt("GameMusic", 1);
			if (gameMusicMode == 1) {
				musicOn = true;
				musicText.text = "On";
			} else if (gameMusicMode == 2) {
				musicOn = false;
				musicText.text = "Off";
			}
		} else if (!PlayerPrefs.HasKey("GameMusic")) {
			musicOn = true;
			musicText.text = "On";
		}
	}
	
	

	
	void Update () {
		// Bobs the bat up and down 0.1 units around its starting height.
		bat.position = new Vector3(bat.position.x, origY + Mathf.Sin(timingOffset + Time.time)*0.1f, bat.position.z);
	}
	
	IEnumerator Blink () {
		while (true) {
			blink.Play();
			yield return new WaitForSeconds(Random.Range(.5f, 3));
		}
	}
	
	
	/// <summary>
	/// Numbers 1 to 4 select play, tut, music and credits; any other number keeps play. Scale eases
	/// toward xVal and yVal at 8 × deltaTime per frame until Change clears wobbling, which it does
	/// only for 3. Other numbers end in a scene load.
	/// </summary>
	IEnumerator Wobble (int n)
	{
		wobbling = true;
		StartCoroutine("Change", n);
		
		Transform but = play;
		switch (n) {
		case 1: but = play; break;
		case 2: but = tut; break;
		case 3: but = music; break;
		case 4: but = credits; break;
		}
		
		
		while (wobbling) {
			
		but.localScale = Vector3.Lerp(but.localScale, new Vector3(xVal, yVal, 1f), 8*Time.deltaTime);
		yield return null;
		
		}
		
		
	}
	
	/// <summary>
	/// The twelve waits add up to 0.40 s and end on targets of 0.9 by 0.9.
	/// </summary>
	IEnumerator Change (int n) {
		yVal = 1.45f;
		yield return new WaitForSeconds(.03f);
		
		xVal = 1.55f;
		yield return new WaitForSeconds(.03f);
		
		yVal = .5f;
		yield return new WaitForSeconds(.02f);
		
		xVal = .6f;
		yield return new WaitForSeconds(.04f);
		
		yVal = 1.4f;
		yield return new WaitForSeconds(.03f);
		
		xVal = 1.35f;
		yield return new WaitForSeconds(.05f);
		
		yVal = .65f;
		yield return new WaitForSeconds(.02f);
		
		xVal = .75f;
		yield return new WaitForSeconds(.03f);
		
		yVal = 1.18f;
		yield return new WaitForSeconds(.04f);
		
		xVal = 1.15f;
		yield return new WaitForSeconds(.02f);
		
		yVal = .9f;
		yield return new WaitForSeconds(.04f);
		
		xVal = .9f;
		yield return new WaitForSeconds(.05f);
		
		// The music button leaves the menu open, so it clears wobbling after 0.03 s to let Check
		// accept clicks again.
		if (n != 3) {
			StartCoroutine("FadeOut", n);
			yield break;
		} else {
			yield return new WaitForSeconds(.03f);
			wobbling = false;
		}
		
	}
	
	
	/// <summary>
	/// Lowers alpha by 0.05 per frame, so a fully opaque blocker clears in 20 frames.
	/// </summary>
	IEnumerator FadeIn () {
		while (loadblocker.color.a > 0) {
			float colA = loadblocker.color.a;
			colA -= .05f;
			loadblocker.color = new Color (loadblocker.color.r, loadblocker.color.g, loadblocker.color.b, colA);
			yield return null;
		}
	}
	
	
	/// <summary>
	/// Once opaque, it tells DontDestroy to despawn everything. Then 1 loads LevSelect if the saved
	/// Tut value is 1 and Tutorial otherwise, 2 loads Tutorial, and 4 loads Credits.
	/// </summary>
	IEnumerator FadeOut (int n) {
		
		while (loadblocker.color.a < 1) {
			float colA = loadblocker.color.a;
			colA += .05f;
			loadblocker.color = new Color (loadblocker.color.r, loadblocker.color.g, loadblocker.color.b, colA);
			yield return null;
		}
		dontDestroy.StartCoroutine("DespawnAll");
		
		if (n == 1) {
			if (tutDone == 1) {
				Application.LoadLevel("LevSelect");
			} else {
				Application.LoadLevel("Tutorial");
			}
		} else if (n== 2) {
			Application.LoadLevel("Tutorial");
		} else if (n == 4) {
			Application.LoadLevel("Credits");
		}
	
	}
	
	/// <summary>
	/// Polls once per frame until a scene-changing button is clicked. Button hits are ignored while
	/// a wobble runs, and the raycast reaches 30 units.
	/// </summary>
	IEnumerator Check () {
		while (!clicked) {
		  
			if (Input.GetMouseButtonDown(0)) {
			Ray ray = camera.ScreenPointToRay(Input.mousePosition);
    		RaycastHit hit;
        	if (!wobbling) {
				if (Physics.Raycast(ray, out hit, 30) && hit.collider) 
				{
            		if(hit.collider.tag == "p") {
						
						StartCoroutine("Wobble", 1);
						audio.Play();
						clicked = true;
					
					} else if (hit.collider.tag == "sP") {
						
						StartCoroutine("Wobble", 2);
						audio.Play();
						clicked = true;
					
					} else if (hit.collider == gameMusic) {
						
						StartCoroutine("SwitchGameMusic");
						StartCoroutine("Wobble", 3);
						audio.Play();
					
					} else if (hit.collider == creditsCol) {
						
						StartCoroutine("Wobble", 4);
						audio.Play();
						clicked = true;
				
					} else if (hit.collider == moreGames) {
						// Opens an external store search and keeps the loop running.
						Application.OpenURL("market://search?q=Bluefin Studio");
					}
					
				} 
			}
			
			// On every left click, even during a wobble, every rigidbody tagged "g" within 100
			// units of the ray origin gets an explosion force of 1000.
			float radius = 100.0f;
    		float power = 1000f;
    		Vector3 explosionPos = ray.origin;
   			Collider[] colliders = Physics.OverlapSphere(explosionPos, radius);
    		foreach (Collider nearby in colliders) {
        		if (nearby.rigidbody && nearby.rigidbody.tag == "g") {
            		nearby.rigidbody.AddExplosionForce(power, explosionPos, radius, 0.0f);
				}
			}
			}
			
			yield return null;
			
		}
	}
	
	
	/// <summary>
	/// Flips musicOn, updates the label in lowercase, and asks BGM to start TurnOn or TurnOff.
	/// </summary>
	void SwitchGameMusic () {
		
		
		if (musicOn) {
			bgm.StartCoroutine("TurnOff");
			musicText.text = "off";
			musicOn = false;
		} else if (!musicOn) {
			bgm.StartCoroutine("TurnOn");
			musicText.text = "on";
			musicOn = true;
		}
	}
}

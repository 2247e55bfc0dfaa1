/*
 * Runs the level-select screen. It fades in from a blocker sprite and then polls for clicks. Arrow
 * clicks slide a row of four worlds, tint a full-screen filter for each world and move a web over
 * the current one. Clicking an unlocked level button or the menu button stops polling, squashes
 * the pressed object, fades the blocker back in and loads the chosen scene. Update does all the
 * smoothing, easing the web, world row and filter toward targets that the coroutines set.
 */
using UnityEngine;
using System.Collections;

public class LevelSelector : MonoBehaviour {

	public Transform worlds;
	public Transform menuButton;
	public Transform buttons;
	public Transform web1;
	public Transform web2;
	public Transform web3;
	public Transform web4;
	public Collider menuButtonCol;
	public string world;
	public tk2dSprite loadBlocker;
	public tk2dSprite colorFilter;
	public bool resetScores;
	Color targColorFilter = new Color(0,0,0,0);
	public Collider right;
	public Collider left;
	bool moving = true;
	float xVal = 1f;
	float yVal = 1f;
	float speedX = 5f;
	float speedY = 5f;
	public AudioClip finger1;
	public AudioClip finger2;
	AudioClip[] fingers;
	AudioClip rFinger;
	AudioSource aud;
	public TextMesh menuButtonText;
	Transform web;
	Camera cam;
	bool load;
	bool chosen;
	float worldPoint1 = 3.48f;
	float worldPoint2 = 0.149f;
	float worldPoint3 = -3.017f;
	float worldPoint4 = -6.219f;
	float worldPointNext = 3.48f;
	float rgbSpeed = 0.2f;
	float alphaSpeed = 1.5f;
	int intWorldPointNext = 1;
	float webTarg;
	int moveHits = 0;
	float webUp = 4.2f;
	float webDown = 2.78f;
	Wobble lW;
	Wobble rW;
	
	// Use this for initialization
	void Start () {
		
		// When the inspector flag is set, every PlayerPrefs key is deleted, so all buttons read
		// empty scores.
		if(resetScores){
			PlayerPrefs.DeleteAll();
		}
		web = web1;
		web.position = new Vector3(web.position.x, webDown, web.position.z);
		webTarg = webDown;
		aud = audio;
		cam = Camera.main;
		fingers = new AudioClip[2];
		fingers[0] = finger1;
		fingers[1] = finger2;
		// One of the two finger clips is picked once per scene load and then reused for every
		// click sound.
		rFinger = fingers[Random.Range (0, fingers.Length)];
		aud.clip = rFinger;
		// Starts on world 1, matching the initial values of worldPointNext and intWorldPointNext;
		// these three must stay in agreement.
		worlds.position = new Vector3(worldPoint1, worlds.position.y, worlds.position.z);
		// Wobble is taken from the arrow colliders' parents, which play their own squash when
		// clicked.
		lW = left.transform.parent.GetComponent<Wobble>();
		rW = right.transform.parent.GetComponent<Wobble>();
		StartCoroutine("FadeIn");
	}

	/// <summary>
	/// Sets the filter tint target for world index 0 to 3; Update fades RGB at 0.2 and alpha at 1.5
	/// per second toward it. Any other value leaves the target unchanged.
	/// </summary>
	void SetFilter(int n){
		switch(n){
		case 0:
			targColorFilter = new Color(0,0,0,0);
			break;
		case 1:
			targColorFilter = new Color32(81, 23, 80, 66);
			break;
		case 2:
			targColorFilter = new Color32(119, 74, 0, 61);
			break;
		case 3:
			targColorFilter = new Color32(50, 65, 80, 86);
			break;
		}
	}
	IEnumerator FadeIn () {
		StartCoroutine("SetFilter", 0);
		yield return new WaitForSeconds(0.2f);
		// Alpha drops 0.1 per frame, so the blocker clears in about ten frames; click polling
		// starts only after that.
		while (loadBlocker.color.a >0) {
			loadBlocker.color = new Color(loadBlocker.color.r, loadBlocker.color.g, loadBlocker.color.b, loadBlocker.color.a-0.1f);
			yield return null;
		}
		StartCoroutine("Check");
	}
	void Update () {
		web.position = new Vector3(web.position.x, Mathf.Lerp (web.position.y, webTarg, 5*Time.deltaTime), web.position.z);
		// Lerp by a deltaTime multiple closes a fixed fraction of the remaining gap each frame, so
		// the motion slows as it nears the target.
		worlds.position = new Vector3(Mathf.Lerp (worlds.position.x, worldPointNext, 2*Time.deltaTime), worlds.position.y, worlds.position.z);
		colorFilter.color = new Color(Mathf.MoveTowards(colorFilter.color.r, targColorFilter.r, rgbSpeed*Time.deltaTime),
		                              Mathf.MoveTowards(colorFilter.color.g, targColorFilter.g, rgbSpeed*Time.deltaTime),
		                              Mathf.MoveTowards(colorFilter.color.b, targColorFilter.b, rgbSpeed*Time.deltaTime),
		                              Mathf.MoveTowards(colorFilter.color.a, targColorFilter.a, alphaSpeed*Time.deltaTime));
	}
	IEnumerator Check () {
		while (!chosen) {
			if (Input.GetMouseButtonDown(0)) {
				
				Ray ray = cam.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				// The raycast reaches 40 units. Each check below is a separate if, so one hit can
				// match more than one branch.
				if (Physics.Raycast (ray, out hit, 40)) {
					if(hit.collider){
						if(hit.collider == right){
							StartCoroutine("ChangeWorldPoint", 2);
							rW.StartCoroutine("ChangeScale");
							aud.Play();
						}
						if(hit.collider == left){
							StartCoroutine("ChangeWorldPoint", 1);
							lW.StartCoroutine("ChangeScale");
							aud.Play();
						}
						// A button counts only when it is tagged "b" and its LevelSelectorButton
						// reports unlocked. Setting chosen ends the polling loop, so later clicks
						// are ignored.
						if (hit.collider.tag == "b" && hit.collider.GetComponent<LevelSelectorButton>().unlocked){
							chosen = true;
							StartCoroutine(HitButton(hit.collider.transform, false));
							
						}
						if (hit.collider == menuButtonCol){
							chosen = true;
							StartCoroutine(HitButton(menuButton, true));
						}
					}
				}
				
				float radius = 100.0F;
				float power = 5000.0F;
				// Every click, hit or not, pushes rigidbodies tagged "g" within 100 units of the
				// ray origin with an explosion force of 5000.
				Vector3 explosionPos = ray.origin;
				Collider[] colliders = Physics.OverlapSphere (explosionPos, radius);
				foreach (Collider nearby in colliders) {
					if (nearby.rigidbody && nearby.rigidbody.tag == "g")
						nearby.rigidbody.AddExplosionForce (power, explosionPos, radius, 0.0F); 
				}
			}
			yield return null;
		}
	}
	IEnumerator MenuLoad () {
		while (loadBlocker.color.a <1) {
			loadBlocker.color = new Color(loadBlocker.color.r, loadBlocker.color.g, loadBlocker.color.b, loadBlocker.color.a+0.1f);
			yield return null;
		}
		Application.LoadLevel("MainMenu");
	}
	/// <summary>
	/// Moves one world left (n 1) or right (n 2) from intWorldPointNext, and a move past either end
	/// changes nothing. moveHits counts moves still in flight. Only the first one raises the web
	/// and waits 0.3 s before the row moves. The web is swapped and lowered only when the last
	/// move's 1 s wait ends. Example: clicking right at 0 s and again at 0.5 s from world 1 reaches
	/// world 2 at 0.3 s and world 3 at 0.5 s, and web3 drops at about 1.5 s.
	/// </summary>
	IEnumerator ChangeWorldPoint (int n) {
		moveHits++;
		switch(intWorldPointNext){
		case 1:
			if(n == 2){
				if(moveHits == 1){
					webTarg = webUp;
					yield return new WaitForSeconds(0.3f);

				}
				StartCoroutine("SetFilter", 1);
				worldPointNext = worldPoint2;
				intWorldPointNext = 2;
				
			}
			break;
		case 2:
			if(n == 1){
				if(moveHits == 1){
					webTarg = webUp;
					yield return new WaitForSeconds(0.3f);

				}
				StartCoroutine("SetFilter", 0);
				worldPointNext = worldPoint1;
				intWorldPointNext = 1;
			}
			else if(n == 2){
				if(moveHits == 1){
					webTarg = webUp;
					yield return new WaitForSeconds(0.3f);

				}
				StartCoroutine("SetFilter", 2);
				worldPointNext = worldPoint3;
				intWorldPointNext = 3;
			}
			break;
		case 3:
			if(n == 1){
				if(moveHits == 1){
					webTarg = webUp;
					yield return new WaitForSeconds(0.3f);

				}
				StartCoroutine("SetFilter", 1);
				worldPointNext = worldPoint2;
				intWorldPointNext = 2;
			}
			else if(n == 2){
				if(moveHits == 1){
					webTarg = webUp;
					yield return new WaitForSeconds(0.3f);

				}
				StartCoroutine("SetFilter", 3);
				worldPointNext = worldPoint4;
				intWorldPointNext = 4;
			}
			break;
		case 4:
			if(n == 1){
				if(moveHits == 1){
					webTarg = webUp;
					yield return new WaitForSeconds(0.3f);

				}
				StartCoroutine("SetFilter", 2);
				worldPointNext = worldPoint3;
				intWorldPointNext = 3;
				
			}
			break;
		}
		yield return new WaitForSeconds(1f);
		moveHits--;
		if(moveHits == 0){
			// Exact float comparison works here because worldPointNext is only ever assigned from
			// these four fields.
			if(worldPointNext == worldPoint1){
				web = web1;
			}
			else if(worldPointNext == worldPoint2){
				web = web2;
			}
			else if(worldPointNext == worldPoint3){
				web = web3;
			}
			else if(worldPointNext == worldPoint4){
				web = web4;
			}
			webTarg = webDown;
		}
	}
	/// <summary>
	/// Plays the click and starts the squash timeline and the scene loader together. It then eases
	/// the pressed transform's scale toward xVal and yVal until ChangeScale clears moving.
	/// </summary>
	IEnumerator HitButton (Transform button, bool isMenu) {
		aud.Play ();
		
		moving = true;
		StartCoroutine("ChangeScale");
		StartCoroutine(GetLevel (button, isMenu));
		while (moving) {

			button.localScale = new Vector3(Mathf.Lerp(button.localScale.x, xVal, speedX*Time.deltaTime),Mathf.Lerp(button.localScale.y, yVal, speedY*Time.deltaTime),button.localScale.z);
			yield return null;
		}
	}
	/// <summary>
	/// Squash-and-stretch timeline: it alternates the y and x scale targets with overshoot that
	/// shrinks toward 1, taking about 0.45 s in total. Setting load at the end lets GetLevel
	/// proceed.
	/// </summary>
	IEnumerator ChangeScale () {
		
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
		yield return new WaitForSeconds(0.1f);
		moving = false;
		load = true;
	}
	/// <summary>
	/// The level number and world name are read from the pressed button; the menu path leaves lNum
	/// at 0 and does not use it.
	/// </summary>
	IEnumerator GetLevel (Transform b, bool isMenu) {
		int lNum = 0;
		if(!isMenu){
			LevelSelectorButton bScript = b.GetComponent<LevelSelectorButton>();
			lNum = bScript.lNum;
			world = bScript.world;
		}
		while (!load) {
			yield return null;
		}
		while (loadBlocker.color.a <1) {
			loadBlocker.color = new Color(loadBlocker.color.r, loadBlocker.color.g, loadBlocker.color.b, loadBlocker.color.a+0.1f);
			yield return null;
		}
		if(!isMenu){
			// The scene name is the world, a space and the number; for example, world "Meaty
			// Meadows" with lNum 3 gives "Meaty Meadows 3".
			Application.LoadLevel (world+" "+lNum.ToString());
		}
		else{
			Application.LoadLevel("MainMenu");
		}
	}
}

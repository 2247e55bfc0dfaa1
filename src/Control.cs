/*
 * Runs one level of a cage-tilting game in Unity: clicks on empty screen space turn the cage in
 * 45-degree steps, and clicks on tagged colliders trigger retry, pause and quit. The first turn
 * hands the ball to physics and starts a countdown, whose remaining time becomes the score on a
 * win. Running out of time, or a Fail call, spawns the lose menu instead. Win and Fail spawn a
 * pooled menu, poll clicks each frame until a button is chosen, then wait for
 * winLoseButtonContinue before FadeOut covers the screen and loads a scene. The flags won, failed,
 * paused, lurchDead and timerStopped are shared across these coroutines and gate one another.
 */
using UnityEngine;
using System.Collections;

public class Control : MonoBehaviour {
	public GameObject cage;
	public GameObject pauseMenu;
	public GameObject lWall;
	public GameObject rWall;
	public GameObject tWall;
	
	/// <summary>
	/// Seconds remaining on the countdown; Win multiplies it into the score, so it keeps its last
	/// value after the timer stops.
	/// </summary>
	public float timeLeft = 1.0f;
	Color targColorFilter = new Color(0f, 0f, 0f, 0f);
	/// <summary>
	/// Holds the countdown length until Timer starts, then the absolute Time.time deadline, so
	/// adding seconds while running pushes the deadline out.
	/// </summary>
	float startTime = 15f;
	
	public float speed = 5f;
	
	public Rigidbody ball;
	
	public GameObject winMenu;
	public GameObject loseMenu;
	TextMesh winMenuScore;
	
	/// <summary>
	/// Target cage roll in degrees, set by Rot; Update eases the cage toward it.
	/// </summary>
	public float newAngle = 0.0f;
	
	public float newCageSize = 1.0f;
	
	tk2dSprite playButton;
	
	float halfScreenPoint;
	
	public int thisLevelNumber = 10;
	
	public int filterColor = 0;
	
	AudioSource cageAudio;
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
	AudioClip[] creaks;
	
	public AudioClip finger1;
	public AudioClip finger2;
	AudioClip[] fingers;
	AudioClip rFinger;
	
	public GameObject l1;
	public GameObject l2;
	public GameObject l3;
	public GameObject l4;
	GameObject[] l;
	
	/// <summary>
	/// Win and Fail check both flags so that only one end menu spawns for a round.
	/// </summary>
	public bool won = false;
	public bool failed = false;
	
	float currScore;
	float finalScore;
	
	AudioSource[] allAudioSources;
	
	AudioSource aud;
	
	AudioSource bgmAudio;
	AudioSource ambience;
	
	GameObject bgm;
	
	/// <summary>
	/// Keeps the ScorePanel scaling loop alive until ScorePanelChange clears it.
	/// </summary>
	bool scorePanelDo = false;
	
	public bool lurchDead = false;
	
	/// <summary>
	/// Read by the end-menu loops as the go-ahead to start FadeOut after a button is chosen.
	/// </summary>
	public bool winLoseButtonContinue = false;
	
	bool paused = false;
	
	/// <summary>
	/// When true, Update ignores clicks, and so does Win's menu loop.
	/// </summary>
	public bool stopMouseClick = false;
	
	Transform cageT;
	Transform pauseMenT;
	
	Transform thisT;
	Transform scorePanelT;
	
	Transform _clouds;
	float origCagePos;
	float origCloudsPos;
	
	int pauseSlideSpeed = 5;
	
	Transform _pausePlayButton;
	
	/// <summary>
	/// Target x/y scale for the score panel, which ScorePanelChange steps through and ScorePanel
	/// eases toward.
	/// </summary>
	Vector3 scorePanelVal = new Vector3(0f, 0f, 0f);
	
	/// <summary>
	/// Smoothed roll angle kept apart from the cage transform, so LerpAngle works from a steady
	/// value each frame.
	/// </summary>
	Vector3 currentEuler = new Vector3(0f, 0f, 0f);
	
	/// <summary>
	/// Makes the first cage turn release the ball and start Timer just once.
	/// </summary>
	bool firstTouch = false;
	
	public bool isAct1L4 = false;
	
	/// <summary>
	/// True for the short shake window of CageDown; both the cage and the cloud motions check it.
	/// </summary>
	bool shakeEat = false;
	
	/// <summary>
	/// Set when Timer's loop ends; it changes how AddTime applies seconds and stops the score
	/// flashing.
	/// </summary>
	bool timerStopped = false;
	
	public bool lurchStarted = false;
	
	public tk2dSprite loadBlocker;
	
	public tk2dSprite paBu;
	
	public tk2dSprite colorFilter;
	
	/// <summary>
	/// Ends the button-polling loops in Win and Fail.
	/// </summary>
	bool chosenButton = false;
	
	public TextMesh scoreIndicator;

	Material scoreIndicMat;
	
	/// <summary>
	/// Scale target that FlashScoreTarg toggles and FlashScore eases toward.
	/// </summary>
	float flashScoreTarget = 1.0f;
	bool belowFiveLeft = false;
	
	Camera cam;
	
	bool loading = false;
	
	RaycastHit hit;

	/// <summary>
	/// Cage orientation as an index from 0 to 7, each step being 45 degrees (index 3 is 135).
	/// </summary>
	int cageRot = 0;

	Lurch ballScript;
	
	DontDestroy dontDestroy;
	
	/// <summary>
	/// Pause menu rest position, shown position, and the current slide target that Update eases
	/// toward.
	/// </summary>
	Vector3 pauseMenSt = new Vector3 (0f, 0f, 0f);
	Vector3 pauseMenEn = new Vector3 (0f, 0f, 0f);
	Vector3 pauseMenNew = new Vector3 (0f, 0f, 0f);
	
	/// <summary>
	/// A value of 1 means game music is enabled; it guards every fade and restart of the background
	/// music here.
	/// </summary>
	int gameMusicOn = 1;
	
	float camAspect;
	
	int clickCount = 0;
	
	void Start () {
		// Time.timeScale carries over between scene loads, so a level loaded from the paused state
		// would otherwise start frozen.
		Time.timeScale = 1f;
		cam = camera;
		camAspect = cam.aspect;
		cage.GetComponent<MeshRenderer>().enabled = false;
		thisT = transform;
		cageAudio = cage.GetComponent<AudioSource>();
		// Gathers the audio sources present at start; Pause and Unpause iterate this list, so
		// sources created later are not handled.
		allAudioSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
		
		_clouds = GameObject.FindGameObjectWithTag("cl").transform;
		origCloudsPos = _clouds.position.y;
		_pausePlayButton = paBu.transform;
		
		// Gives each source an AudioPaused marker, so Pause and Unpause can flag it and read it
		// back.
		foreach (AudioSource a in allAudioSources) {
			if (!a.GetComponent<AudioPaused>()) {
				a.gameObject.AddComponent<AudioPaused>();
			}
		}
		
		bgm = GameObject.FindGameObjectWithTag("bgm");
		ambience = GameObject.FindGameObjectWithTag("bgmC").audio;
		
		bgmAudio = bgm.audio;
		
		scorePanelT = scoreIndicator.transform.parent;

		// GetInt falls back to 0, but a missing key is then overridden to 1, so music defaults to
		// on and is off only when 0 was saved.
		gameMusicOn = PlayerPrefs.GetInt("GameMusic", 0);
		if (!PlayerPrefs.HasKey("GameMusic")) { gameMusicOn = 1; }

		aud = audio;
		
		// Collects the creak clips into an array so Rot can pick one at random.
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
		
		fingers = new AudioClip[2];
		fingers[0] = finger1;
		fingers[1] = finger2;

		pauseMenT = pauseMenu.transform;

		cageT = cage.transform;
		// Integer division: a screen 1081 pixels wide gives 540, and clicks at x 540 or more count
		// as right-hand.
		halfScreenPoint = Screen.width/2;

		ballScript = ball.GetComponent<Lurch>();

		// Shows the starting 15 seconds as "15.0" before the first touch.
		scoreIndicator.text = startTime.ToString("00.0");
		scoreIndicMat = scoreIndicator.renderer.material;
		// Forces the score text fully opaque, because ScoreIndicatorFade drives this alpha to zero
		// at the end of a round.
		scoreIndicMat.color = new Color(scoreIndicMat.color.r, scoreIndicMat.color.g, scoreIndicMat.color.b, 1f);
		
		dontDestroy = GameObject.FindGameObjectWithTag("GS").GetComponent<DontDestroy>();
		origCagePos = cageT.position.y;
		
		StartCoroutine("ScreenSetup");
		
		// The pause menu starts aimed at its rest position, which ScreenSetup sets per aspect
		// ratio.
		pauseMenNew = pauseMenSt;
		
		StartCoroutine("FadeIn");
	}
	
	/// <summary>
	/// Lays out the cage, walls, score panel, pause menu positions and camera size from hand-tuned
	/// values per aspect band; for example, 0.5625 for a 9:16 portrait screen falls into the
	/// 0.56–0.6 branch. An aspect outside every band keeps the scene's placement and leaves both
	/// pause menu positions at zero; 0.6 exactly has its own branch because the earlier range stops
	/// below it.
	/// </summary>
	void ScreenSetup() {
		cageT.localScale = new Vector3(newCageSize, newCageSize, newCageSize);
		if(camAspect == 0.75f) {
			scorePanelT.position = new Vector3(-1.13f, 3f, -15f);
			pauseMenSt = new Vector3(1.98f, -1f, -15f);
			pauseMenEn = new Vector3(1.06f, -1f, -15f);
			cageT.position = new Vector3(thisT.position.x, 1.58f, 3.45f);
			lWall.transform.localPosition = new Vector3(-1.9f, lWall.transform.localPosition.y, lWall.transform.localPosition.z);
			rWall.transform.localPosition = new Vector3(1.93f, rWall.transform.localPosition.y, rWall.transform.localPosition.z);
			tWall.transform.localPosition = new Vector3(tWall.transform.localPosition.x, 2.62f, tWall.transform.localPosition.z);
			cam.orthographicSize = 2.34f;
		} else if(camAspect >= 0.66f && camAspect < 0.7f) {
			scorePanelT.position = new Vector3(-1.24f, 3.37f, -15f);
			pauseMenSt = new Vector3(2.03f, -1.44f, -15f);
			pauseMenEn = new Vector3(1.12f, -1.13f, -15f);
			cageT.position = new Vector3(thisT.position.x, 1.76f, 3.45f);
			lWall.transform.localPosition = new Vector3(-1.95f, lWall.transform.localPosition.y, lWall.transform.localPosition.z);
			rWall.transform.localPosition = new Vector3(2.00f, rWall.transform.localPosition.y, rWall.transform.localPosition.z);
			tWall.transform.localPosition = new Vector3(tWall.transform.localPosition.x, 2.98f, tWall.transform.localPosition.z);
			cam.orthographicSize = 2.73f;
		} else if(camAspect >= 0.56f && camAspect < 0.6f) {
			scorePanelT.position = new Vector3(-1.15f, 3.77f, -15f);
			pauseMenSt = new Vector3(1.97f, -1.8f, -15f);
			pauseMenEn = new Vector3(1.03f, -1.8f, -15f);
			cageT.position = new Vector3(thisT.position.x, 2.05f, 3.45f);
			lWall.transform.localPosition = new Vector3(-1.9f, lWall.transform.localPosition.y, lWall.transform.localPosition.z);
			rWall.transform.localPosition = new Vector3(1.93f, rWall.transform.localPosition.y, rWall.transform.localPosition.z);
			tWall.transform.localPosition = new Vector3(tWall.transform.localPosition.x, 3.34f, tWall.transform.localPosition.z);
			cam.orthographicSize = 3.1f;
		} else if(camAspect == 0.6f) {
			scorePanelT.position = new Vector3(-1.15f, 3.64f, -15f);
			pauseMenSt = new Vector3(1.97f, -1.59f, -15f);
			pauseMenEn = new Vector3(1.03f, -1.598f, -15f);
			cageT.position = new Vector3(thisT.position.x, 2.05f, 3.45f);
			lWall.transform.localPosition = new Vector3(-1.9f, lWall.transform.localPosition.y, lWall.transform.localPosition.z);
			rWall.transform.localPosition = new Vector3(1.93f, rWall.transform.localPosition.y, rWall.transform.localPosition.z);
			tWall.transform.localPosition = new Vector3(tWall.transform.localPosition.x, 3.34f, tWall.transform.localPosition.z);
		} else if(camAspect >= 0.62f && camAspect < 0.65f) {
			scorePanelT.position = new Vector3(-1.15f, 3.57f, -15f);
			pauseMenSt = new Vector3(2.05f, -1.59f, -15f);
			pauseMenEn = new Vector3(1.16f, -1.598f, -15f);
			cageT.position = new Vector3(thisT.position.x, 2.05f, 3.45f);
			lWall.transform.localPosition = new Vector3(-1.9f, lWall.transform.localPosition.y, lWall.transform.localPosition.z);
			rWall.transform.localPosition = new Vector3(1.93f, rWall.transform.localPosition.y, rWall.transform.localPosition.z);
			tWall.transform.localPosition = new Vector3(tWall.transform.localPosition.x, 3.34f, tWall.transform.localPosition.z);
		}
		
		// Moves the object tagged "wl" to the cage's depth so both share the same z.
		Transform wl = GameObject.FindGameObjectWithTag("wl").transform;
		wl.position = new Vector3(wl.position.x, wl.position.y, cageT.position.z);
		pauseMenT.position = pauseMenSt;
	}
	
	IEnumerator StopMouseClick () {
		yield return null;
	}
	
	void Update () {
		if(Input.GetMouseButtonDown(0)) {
			if(!stopMouseClick) {
				Ray ray = cam.ScreenPointToRay(Input.mousePosition);
				// Hits within 20 units are treated as buttons by tag; a click that hits nothing
				// counts as a cage turn.
				if(Physics.Raycast (ray, out hit, 20.0f)) {
					if(hit.collider) {
						if(hit.collider.tag == "r") {
							StartCoroutine("Retry");
						} else if(hit.collider.tag == "p") {
							if(!paused) {
								// Caches the sprite under the first pause button clicked; Pause
								// and Unpause toggle its alpha.
								if(!playButton) {
									playButton = hit.collider.GetComponentInChildren<tk2dSprite>();
								}
								StartCoroutine("Pause");
							} else {
								StartCoroutine("Unpause");
							}
						} else if(hit.collider.tag == "m") {
							StartCoroutine("Quit");
						}
					}
				} else {
					// Turning is allowed only during live, unpaused play after the ball has
					// started.
					if(!won && !failed && !paused && lurchStarted) {
						StartCoroutine("Rot", Input.mousePosition.x);
					}
				}
			}
		}

		// Slides only the x of the pause menu; scaled deltaTime is zero while paused, which is why
		// Pause waits before freezing time.
		pauseMenT.position = new Vector3(Mathf.Lerp(pauseMenT.position.x, pauseMenNew.x, pauseSlideSpeed*Time.deltaTime), pauseMenT.position.y, pauseMenT.position.z);

		// LerpAngle takes the short way round, so going from 0 to 315 eases through -45 rather
		// than spinning 315 degrees.
		currentEuler = new Vector3(currentEuler.x, currentEuler.y, Mathf.LerpAngle(currentEuler.z, newAngle, speed*Time.deltaTime));
		cageT.eulerAngles = new Vector3(cageT.eulerAngles.x, cageT.eulerAngles.y, currentEuler.z);

	}
	
	/// <summary>
	/// Turns a click into a new cage angle: left-half clicks step cageRot up by one and right-half
	/// clicks step it down, wrapping between 0 and 7, and the second switch maps the index to
	/// degrees. From 0, a right click gives 7 (315 degrees) and a left click gives 1 (45 degrees).
	/// </summary>
	void Rot (float mousePos) {
		// The first turn of the round drops the ball into physics and starts the countdown.
		if(!firstTouch) {
			firstTouch = true;
			ball.isKinematic = false;
			StartCoroutine("Timer");
		}
		
		// A new creak starts only when the previous one has finished, so rapid clicks don't cut
		// sounds off.
		if(!cageAudio.isPlaying) {
			// Random.Range with ints excludes the upper bound, so indices 0 to 14 can be picked.
			AudioClip randCreak = creaks[Random.Range(0, creaks.Length)];
			cageAudio.clip = randCreak;
			cageAudio.Play();
		}
		
		switch (cageRot) {
			case 0:
				if(mousePos >= halfScreenPoint) {
					cageRot = 7;
				} else {
					cageRot = 1;
				}
			break;
			
			case 1:
				if(mousePos >= halfScreenPoint) {
					cageRot = 0;
				} else {
					cageRot = 2;
				}
			break;
			
			case 2:
				if(mousePos >= halfScreenPoint) {
					cageRot = 1;
				} else {
					cageRot = 3;
				}
			break;
			
			case 3:
				if(mousePos >= halfScreenPoint) {
					cageRot = 2;
				} else {
					cageRot = 4;
				}
			break;
			
			case 4:
				if(mousePos >= halfScreenPoint) {
					cageRot = 3;
				} else {
					cageRot = 5;
				}
			break;
			
			case 5:
				if(mousePos >= halfScreenPoint) {
					cageRot = 4;
				} else {
					cageRot = 6;
				}
			break;
			
			case 6:
				if(mousePos >= halfScreenPoint) {
					cageRot = 5;
				} else {
					cageRot = 7;
				}
			break;
			
			case 7:
				if(mousePos >= halfScreenPoint) {
					cageRot = 6;
				} else {
					cageRot = 0;
				}
			break;
		}
		
		switch (cageRot) {
			case 0:
				newAngle = 0.0f;
			break;
			
			case 1:
				newAngle = 45.0f;
			break;
			
			case 2:
				newAngle = 90.0f;
			break;
			
			case 3:
				newAngle = 135.0f;
			break;
			
			case 4:
				newAngle = 180.0f;
			break;
			
			case 5:
				newAngle = 225.0f;
			break;
			
			case 6:
				newAngle = 270.0f;
			break;
			
			case 7:
				newAngle = 315.0f;
			break;
		}
	}
	
	/// <summary>
	/// Case 0 keeps the fully transparent default, so no tint shows; the other values assign preset
	/// tints to the filter sprite.
	/// </summary>
	void SetFilter () {
		switch (filterColor) {
			case 0:
			break;
			
			case 1:
				targColorFilter = new Color32(81, 23, 80, 66);
			break;
			
			case 2:
				targColorFilter = new Color32(119, 74, 0, 73);
			break;
			
			case 3:
				targColorFilter =  new Color32(50, 65, 80, 86);
			break;
		}
		colorFilter.color = targColorFilter;
	}

	/// <summary>
	/// Waits 0.1 seconds, then lowers the load blocker alpha by 0.1 per frame (about ten frames
	/// from opaque), and only then tells the ball to run Appear.
	/// </summary>
	IEnumerator FadeIn () {
		SetFilter();
		yield return new WaitForSeconds(0.1f);
		while(loadBlocker.color.a > 0) {
			float colA = loadBlocker.color.a;
			colA -= 0.1f;
			loadBlocker.color = new Color(loadBlocker.color.r, loadBlocker.color.g, loadBlocker.color.b, colA);
			yield return null;
		}
		ballScript.StartCoroutine("Appear");
	}
	
	/// <summary>
	/// Covers the screen, then loads a scene chosen by n: 1 for the main menu, 2 for the current
	/// level again, 3 for the next level.
	/// </summary>
	IEnumerator FadeOut (int n) {
		loading = true;
		Time.timeScale = 1f;
		
		while(loadBlocker.color.a < 1) {
			float colA = loadBlocker.color.a;
			colA += 0.1f;
			loadBlocker.color = new Color(loadBlocker.color.r, loadBlocker.color.g, loadBlocker.color.b, colA);
			yield return null;
		}
		
		// Returns pooled objects before the load; one frame passes before music restarts and the
		// scene changes.
		dontDestroy.DespawnAll();
		yield return null;
		// Restarts background music if a pause had stopped it, so the next scene begins with music
		// when it is enabled.
		if(!bgmAudio.isPlaying && gameMusicOn == 1) {
			bgmAudio.Play();
			bgm.GetComponent<AudioPaused>().paused = false;
		}
		switch (n) {
			case 1:
				Application.LoadLevel("MainMenu");
			break;
			
			case 2:
				Application.LoadLevel(Application.loadedLevel);
			break;
			
			case 3:
				// From this level, the end screen loads when all three acts have a score key for
				// level 20; otherwise the level select loads. The break inside leaves the switch,
				// skipping the level select load.
				if(isAct1L4) {
					if(PlayerPrefs.HasKey("Act 1 20oldScore") || PlayerPrefs.HasKey("Act 1 20highScore")) {
						if(PlayerPrefs.HasKey("Act 2 20oldScore") || PlayerPrefs.HasKey("Act 2 20highScore")) {
							if(PlayerPrefs.HasKey("Act 3 20oldScore") || PlayerPrefs.HasKey("Act 3 20highScore")) {
								Application.LoadLevel("EndScreen");
								break;
							}
						}
					}
					Application.LoadLevel("LevSelect");
				} else {
					// Depends on build order: the next level is the scene at the following build
					// index.
					Application.LoadLevel(Application.loadedLevel+1);
				}
			break;
		}
	}
	
	/// <summary>
	/// Drops the countdown text alpha by 0.1 each frame until it is no longer above zero.
	/// </summary>
	IEnumerator ScoreIndicatorFade () {
		while(scoreIndicMat.color.a > 0) {
			float colA = scoreIndicMat.color.a;
			colA -= 0.1f;
			scoreIndicMat.color = new Color(scoreIndicMat.color.r, scoreIndicMat.color.g, scoreIndicMat.color.b, colA);
			yield return null;
		}
	}
	
	/// <summary>
	/// Counts the shown score up at 5000 points a second, so a final 11400 takes about 2.3 seconds.
	/// It writes to winMenuScore, which Win sets when it spawns the menu.
	/// </summary>
	public IEnumerator ScrollScore () {
		while(currScore < finalScore) {
			currScore = Mathf.MoveTowards(currScore, finalScore, 5000f*Time.deltaTime);
			winMenuScore.text = currScore.ToString("00000");
			yield return null;
		}
	}

	/// <summary>
	/// Eases the score panel scale toward scorePanelVal at rate 11 while ScorePanelChange steps
	/// that target through a squash-and-stretch sequence ending at zero, which hides the panel; the
	/// loop stops 0.5 seconds after the last step.
	/// </summary>
	IEnumerator ScorePanel () {
		scorePanelDo = true;
		StartCoroutine("ScorePanelChange");
		while(scorePanelDo) {
			scorePanelT.localScale = Vector3.Lerp(scorePanelT.localScale, new Vector3(scorePanelVal.x, scorePanelVal.y, 1f), 11f*Time.deltaTime);
			yield return null;
		}
	}

	IEnumerator ScorePanelChange () {
		scorePanelVal.x = 1.2f;
		yield return new WaitForSeconds(0.04f);
		scorePanelVal.y = 1.4f;
		yield return new WaitForSeconds(0.04f);
		scorePanelVal.x = 0.8f;
		yield return new WaitForSeconds(0.04f);
		scorePanelVal.y = 0.7f;
		yield return new WaitForSeconds(0.04f);
		scorePanelVal.x = 1.1f;
		yield return new WaitForSeconds(0.04f);
		scorePanelVal.y = 1f;
		yield return new WaitForSeconds(0.04f);
		scorePanelVal.x = 0f;
		yield return new WaitForSeconds(0.04f);
		scorePanelVal.y = 0f;
		yield return new WaitForSeconds(0.5f);
		scorePanelDo = false;
	}

	public IEnumerator Win () {
		// If the ball already died or Fail ran, no win is recorded; a dead ball with no lose menu
		// yet is sent to Fail instead.
		if(lurchDead || failed) {
			if(lurchDead && !failed) {
				StartCoroutine("Fail");
			}
			yield break;
		}
		won = true;
		StartCoroutine("StopMouseClick");
		yield return new WaitForSeconds(1f);
		// The score is 1200 points per second left, so 9.5 seconds gives 11400.
		finalScore = timeLeft*1000*1.2f;
		StartCoroutine("ScorePanel");
		string lName = Application.loadedLevelName;
		StartCoroutine("ScoreIndicatorFade");

		Transform menu = PoolManager.Pools["GameStuff"].Spawn(winMenu.transform, new Vector3(0.25f, 3f, -15f), Quaternion.identity);
		StartCoroutine("PlaySound");
		WinLoseMenu winMenuScript = menu.GetComponent<WinLoseMenu>();
		winMenuScore = winMenuScript.score;
		chosenButton = false;
		Collider qR = winMenuScript.quit.collider;
		Collider rR = winMenuScript.retry.collider;
		Collider nR = winMenuScript.next.collider;
		Collider fb = winMenuScript.fb.collider;
		Collider tw = winMenuScript.tw.collider;
		tk2dSprite st1 = winMenuScript.star1;
		tk2dSprite st2 = winMenuScript.star2;
		tk2dSprite st3 = winMenuScript.star3;
		
		// Compares against the stored oldScore value and writes the new score under the highScore
		// key when it is higher.
		float highScore = PlayerPrefs.GetFloat(lName+"oldScore", 0);
		
		if(finalScore > highScore) {
			PlayerPrefs.SetFloat(lName+"highScore", finalScore);
			PlayerPrefs.Save();
		}
		
		int fadeNo = 0;
		
		// Star thresholds of 7000, 11000 and 15000 points match about 5.83, 9.17 and 12.5 seconds
		// left; 11400 earns two stars.
		if(finalScore >= 7000f) {
			fadeNo = 1;
		}
		if(finalScore >= 11000f) {
			fadeNo = 2;
		}
		if(finalScore >= 15000f) {
			fadeNo = 3;
		}
		if(fadeNo > 0) {
			winMenuScript.StartCoroutine("FadeStars", fadeNo);
		}
		
		// Polls one click per frame until quit, retry or next is chosen; the two link buttons open
		// a page but keep the loop running.
		while(!chosenButton) {
			if(Input.GetMouseButtonDown(0) && !paused && !stopMouseClick) {
				Ray ray2 = cam.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit2;
				if(Physics.Raycast(ray2, out hit2, 20.0f)) {
					if(hit2.collider) {
						if(hit2.collider == qR) {
							chosenButton = true;
							winMenuScript.StartCoroutine("ChosenButton", 1);
							StartCoroutine("PlaySound");
							while(!winLoseButtonContinue) {
								yield return null;
							}
							StartCoroutine("FadeOut", 1);
							break;
						} else if(hit2.collider == rR) {
							chosenButton = true;
							winMenuScript.StartCoroutine("ChosenButton", 2);
							StartCoroutine("PlaySound");
							while(!winLoseButtonContinue) {
								yield return null;
							}
							StartCoroutine("FadeOut", 2);
							break;
						} else if(hit2.collider == nR) {
							chosenButton = true;
							winMenuScript.StartCoroutine("ChosenButton", 3);
							StartCoroutine("PlaySound");
							while(!winLoseButtonContinue) {
								yield return null;
							}
							StartCoroutine("FadeOut", 3);
							break;
						} else if(hit2.collider == fb) {
							Application.OpenURL("https://www.facebook.com/samplestudio");
						} else if(hit2.collider == tw) {
							Application.OpenURL("https://www.twitter.com/samplestudio");
						}
					}
				}
			}
			yield return null;
		}
		
		// After a choice, the stars and the score are set to their final state in case FadeStars
		// or ScrollScore had not finished.
		if(fadeNo >= 1) {
			st1.color = new Color(st1.color.r, st1.color.g, st1.color.b, 1f);
		}
		
		if(fadeNo >= 2) {
			st2.color = new Color(st2.color.r, st2.color.g, st2.color.b, 1f);
		}
		
		if(fadeNo == 3) {
			st3.color = new Color(st3.color.r, st3.color.g, st3.color.b, 1f);
		}
		
		currScore = finalScore;
		winMenuScore.text = currScore.ToString("00000");
	}
	
	/// <summary>
	/// Waits one second before showing the lose menu, and skips it once a scene load has begun.
	/// </summary>
	public IEnumerator SawKill () {
		yield return new WaitForSeconds(1f);
		if(!loading) {
			StartCoroutine("Fail");
		}
	}
	
	public IEnumerator Fail () {
		// Returns at once after a win or an earlier Fail, so a second call spawns nothing.
		if(failed || won) {
			yield break;
		}
		failed = true;
		StartCoroutine("ScorePanel");
		StartCoroutine("ScoreIndicatorFade");
		
		Transform menu = PoolManager.Pools["GameStuff"].Spawn(loseMenu.transform, new Vector3(0.25f, 2.67f, -15f), Quaternion.identity);
		StartCoroutine("PlaySound");
		WinLoseMenu winMenuScript = menu.GetComponent<WinLoseMenu>();
		chosenButton = false;
		Collider qR = winMenuScript.quit.collider;
		Collider rR = winMenuScript.retry.collider;
		// Same polling as in Win, but with only quit and retry, and without the stopMouseClick
		// check.
		while(!chosenButton) {
			if(!paused && Input.GetMouseButtonDown(0)) {
				Ray ray2 = cam.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit2;
				if(Physics.Raycast(ray2, out hit2, 20.0f)) {
					if(hit2.collider) {
						if(hit2.collider == qR) {
							chosenButton = true;
							winMenuScript.StartCoroutine("ChosenButton", 1);
							StartCoroutine("PlaySound");
							while(!winLoseButtonContinue) {
								yield return null;
							}
							StartCoroutine("FadeOut", 1);
							break;
						} else if(hit2.collider == rR) {
							chosenButton = true;
							winMenuScript.StartCoroutine("ChosenButton", 2);
							StartCoroutine("PlaySound");
							while(!winLoseButtonContinue) {
								yield return null;
							}
							StartCoroutine("FadeOut", 2);
							break;
						}
					}
				}
			}
			yield return null;
		}
	}
	
	/// <summary>
	/// Ends the shake window after 0.1 seconds plus one more frame.
	/// </summary>
	IEnumerator ShakeEat () {
		yield return new WaitForSeconds(0.1f);
		yield return null;
		shakeEat = false;
	}
	
	/// <summary>
	/// First eases the cage toward y 1.8 during the shake window, then lowers it toward 1.1 at rate
	/// 3; CloudsDown runs in parallel on the same flag.
	/// </summary>
	public IEnumerator CageDown () {
		shakeEat = true;
		StartCoroutine("CloudsDown");
		StartCoroutine("ShakeEat");
		
		float targ = 1.8f;
		while(shakeEat) {
			cageT.position = Vector3.Lerp(cageT.position, new Vector3(cageT.position.x, targ, cageT.position.z), 2f*Time.deltaTime);
			yield return null;
		}
		
		targ = 1.1f;
		while(cageT.position.y > targ) {
			cageT.position = Vector3.Lerp(cageT.position, new Vector3(cageT.position.x, targ, cageT.position.z), 3f*Time.deltaTime);
			yield return null;
		}
	}
	
	public IEnumerator CageUp () {
		StartCoroutine("CloudsUp");

		// Stops CageDown by name so the two don't pull the cage in opposite directions, then eases
		// it back to the height recorded in Start.
		StopCoroutine("CageDown");
		
		while(cageT.position.y < origCagePos) {
			cageT.position = Vector3.Lerp(cageT.position, new Vector3(cageT.position.x, origCagePos, cageT.position.z), 3f*Time.deltaTime);
			yield return null;
		}
	}
	
	/// <summary>
	/// Mirrors CageDown for the clouds: toward y 0.4 during the shake, then down toward -1.5.
	/// </summary>
	public IEnumerator CloudsDown () {
		float targ = 0.4f;
		while(shakeEat) {
			_clouds.position = Vector3.Lerp(_clouds.position, new Vector3(_clouds.position.x, targ, _clouds.position.z), 5f*Time.deltaTime);
			yield return null;
		}
		
		targ = -1.5f;
		while(_clouds.position.y > targ) {
			_clouds.position = Vector3.Lerp(_clouds.position, new Vector3(_clouds.position.x, targ, _clouds.position.z), 5f*Time.deltaTime);
			yield return null;
		}
	}
	
	public IEnumerator CloudsUp () {
		// Stops CloudsDown so that it can't keep lowering the clouds while they rise back to their
		// start height.
		StopCoroutine("CloudsDown");
		while(_clouds.position.y < origCloudsPos) {
			_clouds.position = Vector3.Lerp(_clouds.position, new Vector3(_clouds.position.x, origCloudsPos, _clouds.position.z), 5f*Time.deltaTime);
			yield return null;
		}
	}
	
	/// <summary>
	/// Music volume before FadeBGM lowered it; FadeInBGM raises the volume back to this value.
	/// </summary>
	float bgmVolume;
	
	IEnumerator FadeBGM () {
		bgmVolume = bgmAudio.volume;
		while(bgmAudio.volume > 0) {
			bgmAudio.volume -= 0.1f;
			yield return null;
		}
	}
	
	/// <summary>
	/// Restarts the music and steps its volume up 0.1 per frame until it reaches bgmVolume; if
	/// FadeBGM never ran, bgmVolume is 0 and the volume is left as it is.
	/// </summary>
	IEnumerator FadeInBGM () {
		bgmAudio.Play();
		bgm.GetComponent<AudioPaused>().paused = false;
		while(bgmAudio.volume < bgmVolume) {
			bgmAudio.volume += 0.1f;
			yield return null;
		}
	}
	
	IEnumerator Pause () {
		paused = true;
		StartCoroutine("PlaySound");
		playButton.color = new Color(1f, 1f, 1f, 1f);
		paBu.color = new Color(1f, 1f, 1f, 0f);
		
		_pausePlayButton.localScale = new Vector3(1.38f, 1.38f, 1f);
		
		pauseSlideSpeed = 10;
		pauseMenNew = pauseMenEn;
		ambience.Pause();
		if(gameMusicOn == 1) {
			StartCoroutine("FadeBGM");
		}
		// The quarter-second wait lets the pause menu slide in, since Update's slide uses scaled
		// time, which stops once timeScale is 0.
		yield return new WaitForSeconds(0.25f);
		Time.timeScale = 0f;
		iTween.Stop(cam.gameObject);
		foreach (AudioSource audioS in allAudioSources) {
			if(audioS) {
				AudioPaused audioPaused = audioS.GetComponent<AudioPaused>();
				if(audioS.isPlaying) {
					// aud is left running so the button click sound can play; only sources that
					// were playing get flagged, so Unpause resumes just those.
					if(audioS != aud) {
						audioS.Pause();
						audioPaused.paused = true;
					}
				}
			}
		}
	}
	
	void Unpause () {
		// Cancels a Pause still in its quarter-second wait, so time isn't frozen after unpausing.
		StopCoroutine("Pause");
		StartCoroutine("PlaySound");
		
		_pausePlayButton.localScale = new Vector3(1f, 1f, 1f);
		
		pauseMenNew = pauseMenSt;
		pauseSlideSpeed = 5;
		playButton.color = new Color(1f, 1f, 1f, 0f);
		paBu.color = new Color(1f, 1f, 1f, 1f);
		ambience.Play();
		if(gameMusicOn == 1) {
			StartCoroutine("FadeInBGM");
		}
		Time.timeScale = 1f;
		paused = false;
		foreach (AudioSource a in allAudioSources) {
			if(a) {
				AudioPaused ap = a.GetComponent<AudioPaused>();
				// Only sources flagged by Pause are restarted; inactive ones are skipped but keep
				// their flag.
				if(ap.paused) {
					if(ap.gameObject.activeInHierarchy) {
					ap.paused = false;
						a.Play();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Ambience and music are restarted before fading, so they are running again if a pause had
	/// stopped them.
	/// </summary>
	void Retry () {
		StartCoroutine("PlaySound");
		ambience.Play();
		if(gameMusicOn == 1) {
			StartCoroutine("FadeInBGM");
		}
		StartCoroutine("FadeOut", 2);
	}
	
	void Quit () {
		StartCoroutine("PlaySound");
		ambience.Play();
		if(gameMusicOn == 1) {
			StartCoroutine("FadeInBGM");
		}
		StartCoroutine("FadeOut", 1);
	}
	
	/// <summary>
	/// While the timer runs, raising startTime pushes the deadline back and Timer picks up the new
	/// time next frame. Once the timer has stopped, timeLeft and its text are recomputed at once,
	/// which changes the value Win scores.
	/// </summary>
	public void AddTime (int val) {
		if(!timerStopped) {
			startTime += val;
		} else {
			startTime += val;
			timeLeft = startTime - Time.time;
			scoreIndicator.text = timeLeft.ToString("00.0");
		}
	}
	
	/// <summary>
	/// Pulses the score panel between 1.1 and 0.9 scale every 0.3 seconds while under five seconds
	/// remain, then eases it back toward 1 once added time lifts it above five.
	/// </summary>
	IEnumerator FlashScore () {
		StartCoroutine("FlashScoreTarg");
		while(belowFiveLeft && !timerStopped) {
			scorePanelT.localScale = Vector3.Lerp(scorePanelT.localScale, new Vector3(flashScoreTarget, flashScoreTarget, 1f), 5f*Time.deltaTime);
			yield return null;
		}
		flashScoreTarget = 1f;
		while(!belowFiveLeft && !timerStopped && scorePanelT.localScale.x != flashScoreTarget) {
			flashScoreTarget = 1f;
			scorePanelT.localScale = Vector3.Lerp(scorePanelT.localScale, new Vector3(flashScoreTarget, flashScoreTarget, 1f), 5f*Time.deltaTime);
			yield return null;
		}
	}
	
	IEnumerator FlashScoreTarg () {
		while(belowFiveLeft && !timerStopped) {
			flashScoreTarget = 1.1f;
			yield return new WaitForSeconds(0.3f);
			flashScoreTarget = 0.9f;
			yield return new WaitForSeconds(0.3f);
		}
		flashScoreTarget = 1f;
	}
	
	public IEnumerator Timer () {
		startTime = 15f;
		// Converts the 15-second length into a deadline: started at Time.time 3.0, it ends at
		// 18.0.
		startTime = Time.time + startTime;
		while(timeLeft > 0 && !won && !failed && !lurchDead) {
			timeLeft = startTime - Time.time;
			// Clamping to 0 lets the equality check after the loop detect a timeout.
			if(timeLeft < 0) {timeLeft = 0f;}
			if(!belowFiveLeft) {
				if(timeLeft < 5f) {
					belowFiveLeft = true;
					StartCoroutine("FlashScore");
				}
			} else if(timeLeft > 5f) {
				belowFiveLeft = false;
			}
			scoreIndicator.text = timeLeft.ToString("00.0");
			yield return null;
		}
		timerStopped = true;
		if(won) {
			yield break;
		}
		// Only a timeout, not a death or a fail, tells the ball to destroy itself.
		if(timeLeft == 0) {
			ballScript.StartCoroutine(ballScript.DestroySelf(gameObject, true));
		}
		// Fail is skipped when the ball is dead; Win redirects a dead ball to Fail, and SawKill
		// calls it after a delay.
		if(!lurchDead) {
			StartCoroutine("Fail");
		}
	}

	/// <summary>
	/// Plays one of the two finger clips at random on this object's own source, which Pause leaves
	/// running.
	/// </summary>
	void PlaySound () {
		rFinger = fingers[Random.Range(0, fingers.Length)];
		aud.clip = rFinger;
		aud.Play();
	}
}

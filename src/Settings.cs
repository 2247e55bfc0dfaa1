/*
 * Runs the settings screen: it reads the music and purchase preferences into On/Off labels, fades
 * the load blocker away, then polls taps with a raycast from this camera. Tapping the music or
 * purchase collider flips that setting. Tapping the object tagged p plays a sound and wobbles the
 * menu through Change, then FadeOut covers the screen and loads the main menu. musicOn and _iapOn
 * mirror the labels and must stay in step with them.
 */
using UnityEngine;
using System.Collections;

public class Settings : MonoBehaviour {

	public Collider gameMusic, iap;
	public TextMesh gameMusicText, iapText, title, musicTitle, iapTitle;
	public tk2dSprite loadblocker;
	public Transform menuT, cloud1, cloud2, cloud3;

	private BGM bgm;
	private DontDestroy dontDestroy;
	private bool clicked, _iapOn = true, musicOn = true;

	private Camera cam;
	private float xVal = 1f, yVal = 1f;
	
	void Start () {
		cam = camera;
		bgm = GameObject.FindGameObjectWithTag("bgm").GetComponent<BGM>();
		dontDestroy = GameObject.FindGameObjectWithTag("GS").GetComponent<DontDestroy>();

		// GameMusic stores 1 for on and 2 for off; a missing key counts as on.
		if (PlayerPrefs.HasKey("GameMusic")) {
			int status = PlayerPrefs.GetInt("GameMusic", 1);

			if (status == 1) {
				musicOn = true;
				gameMusicText.text = "On";
			}else if (status == 2) {
				musicOn = false;
				gameMusicText.text = "Off";
			}
		}else{
			if (!PlayerPrefs.HasKey("GameMusic")) {
				musicOn = true;
				gameMusicText.text = "On";
			}
		}

		// IAPon is stored inverted: 0 shows On and 1 shows Off, and a missing key reads as 0.
		int i = PlayerPrefs.GetInt("IAPon", 0);

		if (i == 0) {
			_iapOn = true;
			iapText.text = "On";
		}else if (i == 1) {
			_iapOn = false;
			iapText.text = "Off";
		}

		StartCoroutine("FadeIn");
	}

	private IEnumerator FadeIn () {
		while (loadblocker.color.a > 0f) {
			// Alpha falls 0.05 per frame, so a fully opaque blocker clears in about 20 frames;
			// taps are only checked after that.
			loadblocker.color = new Color(loadblocker.color.r, loadblocker.color.g, loadblocker.color.b, loadblocker.color.a - 0.05f);
			yield return null;
		}

		StartCoroutine("CheckClicks");
	}

	private IEnumerator FadeOut () {
		while (loadblocker.color.a < 1f) {
			loadblocker.color = new Color(loadblocker.color.r, loadblocker.color.g, loadblocker.color.b, loadblocker.color.a + 0.05f);
			yield return null;
		}
		
		// Starts DespawnAll on the object found by tag GS just before MainMenu loads.
		dontDestroy.StartCoroutine("DespawnAll");
		Application.LoadLevel("MainMenu");
	}

	private IEnumerator CheckClicks () {
		while (!clicked) {
			if (Input.GetMouseButtonDown(0)) {
				Ray ray = cam.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;
				
				if (Physics.Raycast(ray, out hit, 20f) && hit.collider) {
					
					if (hit.collider == gameMusic) {
						StartCoroutine("SwitchGameMusic");
					}

					if (hit.collider == iap) {
						StartCoroutine("SwitchIap");
					}
					
					// Hitting an object tagged p starts the exit and sets clicked, which ends this
					// loop so later taps are ignored.
					if (hit.collider.tag == "p") {
						StartCoroutine("Wobble");
						audio.Play();
						clicked = true;
					}
				}
			}
			
			yield return null;
		}
	}

	private void SwitchIap () {	
		if (_iapOn) {
			_iapOn = false;
			iapText.text = "Off";
			PlayerPrefs.SetInt("IAPon", 1);
		}else if (!_iapOn){
			_iapOn = true;
			iapText.text = "On";
			PlayerPrefs.SetInt("IAPon", 0);
		}
	}

	private void SwitchGameMusic () {		
		if (musicOn) {
			bgm.StartCoroutine("TurnOff");
			gameMusicText.text = "off";
			musicOn = false;
		}else if (!musicOn){
			bgm.StartCoroutine("TurnOn");
			gameMusicText.text = "on";
			musicOn = true;
		}
	}	

	private IEnumerator Wobble () {
		StartCoroutine("Change");

		while(true) {
			menuT.localScale = Vector3.Lerp(menuT.localScale, new Vector3(xVal, yVal, 1f), 8f*Time.deltaTime);
			yield return null;
		}
	}

	/// <summary>
	/// Alternates squash and stretch targets over about 0.4 s and ends at 1, so Wobble settles the
	/// menu at normal size before FadeOut.
	/// </summary>
	private IEnumerator Change () {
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
		yVal = 1f;
		yield return new WaitForSeconds(0.04f);
		xVal = 1f;
		yield return new WaitForSeconds(0.05f);
		
		StartCoroutine("FadeOut");
	}
}

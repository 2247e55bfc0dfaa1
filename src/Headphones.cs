/*
 * Shows a splash: the black blocker fades out, holds three seconds, fades back in, then the
 * background music's FadeIn starts and MainMenu loads. An eye animation replays every 0.3 to 1.3 s
 * meanwhile.
 */
using UnityEngine;
using System.Collections;

public class Headphones : MonoBehaviour {

	public tk2dAnimatedSprite _lurchEyes;
	public tk2dSprite _loadBlocker;

	private BGM bgm;

	void Start() {

		// The music object is found by its "bgm" tag when the scene starts.
		bgm = GameObject.FindGameObjectWithTag("bgm").GetComponent<BGM>();
		StartCoroutine("Fade");
		StartCoroutine("LurchEyes");

	}

	IEnumerator LurchEyes() {

		while(true) {

			_lurchEyes.Play();
			float _wait = Random.Range(0.3f, 1.3f);

			yield return new WaitForSeconds(_wait);

		}

	}

	IEnumerator Fade() {

		while(_loadBlocker.color.a > 0) {

			float newAlpha = _loadBlocker.color.a - 0.1f;
			_loadBlocker.color = new Color(0f, 0f, 0f, newAlpha);

			yield return null;

		}

		yield return new WaitForSeconds(3f);

		while(_loadBlocker.color.a < 1) {

            float newAlpha = _loadBlocker.color.a + 0.1f;
			_loadBlocker.color = new Color(0f, 0f, 0f, newAlpha);

			yield return null;

		}

		// Music fade is started just before the scene change.
		bgm.StartCoroutine("FadeIn");

		Application.LoadLevel("MainMenu");

	}

}

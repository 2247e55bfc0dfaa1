/*
 * Starts the app: it quits if the install is not genuine, caps the frame rate at 30, sizes the
 * camera for known aspect ratios, seeds FreePass with 3 once and counts launches. Fade then shows
 * the splash for 2 s and loads Headphones.
 */
using UnityEngine;
using System.Collections;

public class Splash : MonoBehaviour {

	public tk2dSprite loadBlocker;

	void Start () {
		if(!Application.genuine)
		{
			Application.Quit();
		}

		float aspect = Camera.mainCamera.aspect;

		Application.targetFrameRate = 30;

		// Aspect is width over height, so these ranges match about 2:3, exactly 3:4 and about 9:16
		// portrait screens; other ratios keep the scene's size.
		if (aspect > 0.66f && aspect < 0.67f) {
			QualitySettings.SetQualityLevel(0);
			Camera.main.orthographicSize = 55.99911f;
		}else if (aspect == 0.75f) {
			Camera.main.orthographicSize = 50.94f;
		}else if (aspect > 0.56f && aspect < 0.57f) {
			Camera.main.orthographicSize = 56.18072f;
		}
		
		if (!PlayerPrefs.HasKey("FreePass")) {
			PlayerPrefs.SetInt("FreePass", 3);
		}

		int num = PlayerPrefs.GetInt("TimesOpened", 0);
		num++;
		PlayerPrefs.SetInt("TimesOpened", num);
		
		StartCoroutine("Fade");
	}

	private IEnumerator Fade () {
		while (loadBlocker.color.a > 0) {
			float colA = loadBlocker.color.a;
			colA -= 0.05f;
			loadBlocker.color = new Color(loadBlocker.color.r, loadBlocker.color.g, loadBlocker.color.b, colA);
			yield return null;
		}

		yield return new WaitForSeconds(2f);

		while (loadBlocker.color.a < 1) {
			float colA = loadBlocker.color.a;
			colA += 0.05f;
			loadBlocker.color = new Color(loadBlocker.color.r, loadBlocker.color.g, loadBlocker.color.b, colA);
			yield return null;
		}

		Application.LoadLevel("Headphones");
	}
}

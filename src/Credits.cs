/*
 * Runs the credits screen: a black load blocker fades out, then left clicks are raycast against
 * three colliders, where two open external links and the menu collider plays a squash-and-stretch
 * on its button before fading back to black and loading MainMenu. Start launches the fade and an
 * endless eye-blink loop side by side. ClickCheck only begins once the fade has finished, so
 * clicks during the fade are ignored. HitButton and ChangeScale share xVal, yVal and moving:
 * ChangeScale steps the targets and HitButton eases the button toward them until ChangeScale
 * clears moving.
 */
using UnityEngine;
using System.Collections;

public class Credits : MonoBehaviour {
        
	public Collider _menuCollider;
	public Collider _websiteCollider;
	public Collider _moreGamesCollider;
	public tk2dAnimatedSprite _lurchEyes;
	public tk2dSprite _loadBlocker;

	bool clicked = false;
	bool moving = false;
	
	/// <summary>
	/// Scale targets for the menu button, changed over time by ChangeScale and followed by
	/// HitButton.
	/// </summary>
	private float xVal = 1;
	private float yVal = 1;
	/// <summary>
	/// Lerp rates; at 5 and a 0.02 s frame the button covers a tenth of the remaining gap each
	/// frame.
	/// </summary>
	private float speedX = 5;
	private float speedY = 5;

	void Start() {

		StartCoroutine("FadeIn");

        StartCoroutine("LurchEyes");

    }

    IEnumerator ClickCheck() {

        Camera cam = camera;

        // Ends once the menu button is hit, so later clicks cannot start a second HitButton.
        while(!clicked) {

            if(Input.GetMouseButtonDown(0)) {

                Ray _ray = cam.ScreenPointToRay(Input.mousePosition);
				RaycastHit _hit;

				// Only colliders within 20 units of the camera along the ray count.
				if(Physics.Raycast(_ray, out _hit, 20)) {

					if(_hit.collider == _menuCollider) {

						clicked = true;
						StartCoroutine("HitButton");

					}
					else if(_hit.collider == _moreGamesCollider) {

						Application.OpenURL("market://search?q=Example Games");

					}
					else if(_hit.collider == _websiteCollider) {

						Application.OpenURL("http://www.examplegames.example");

					}

				}

			}

			yield return null;

		}

	}

    /// <summary>
    /// Replays the eye animation at a random gap of 0.3 to 1.3 s, forever.
    /// </summary>
    IEnumerator LurchEyes() {

        while(true) {

            _lurchEyes.Play();
            float _wait = Random.Range(0.3f, 1.3f);

            yield return new WaitForSeconds(_wait);

        } 

    }
    
	IEnumerator FadeIn() {

        while(_loadBlocker.color.a > 0) {

            // Takes about ten frames from full alpha; the colour is rewritten as black each step,
            // whatever RGB it had.
            float newAlpha = _loadBlocker.color.a - 0.1f;
            _loadBlocker.color = new Color(0f, 0f, 0f, newAlpha);

            yield return null;

        }

		StartCoroutine("ClickCheck");
	}

	IEnumerator FadeOut() {

		while(_loadBlocker.color.a < 1) {

			float newAlpha = _loadBlocker.color.a + 0.1f;
			_loadBlocker.color = new Color(0f, 0f, 0f, newAlpha);

			yield return null;

		}

		Application.LoadLevel("MainMenu");
	}

	IEnumerator HitButton() {

        // Scales the collider's grandparent, so the collider and its siblings grow and shrink
        // together.
        Transform button = _menuCollider.transform.parent.parent;

        audio.Play();

		moving = true;
		StartCoroutine("ChangeScale");

		// Keeps easing until ChangeScale clears moving after its last wait.
		while(moving) {

			button.localScale = new Vector3(Mathf.Lerp(button.localScale.x, xVal, (speedX * Time.deltaTime)), Mathf.Lerp(button.localScale.y, yVal, (speedY * Time.deltaTime)),
				button.localScale.z);

			yield return null;

		}

		StartCoroutine("FadeOut");

	}

	/// <summary>
	/// Sets the x and y targets alternately with short pauses, overshooting and undershooting by
	/// shrinking amounts (1.45 down to 0.5, up to 1.4, then 1.18) until both settle at 1.
	/// </summary>
	IEnumerator ChangeScale() {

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

	}

}

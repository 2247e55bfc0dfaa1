/*
 * Plays the end screen: Start fits the orthographic camera to the aspect ratio, hides four text
 * meshes, finds the persistent GS object and starts FadeIn. FadeIn reveals the scene, starts the
 * monster's EndScreenRoutine, fades in the top text, waits for the monster's isDead flag, frees
 * the two Lurch bodies and then fades in the bottom text. A separate chain, WobbleExpand then
 * CheckClick then Wobble and Change, animates the play button through the shared xVal and yVal
 * targets. A click on a collider tagged "p" sets clicked, which ends both ExpandPlay and
 * CheckClick, and the last wobble step starts FadeOut, which clears pooled objects and loads
 * Credits.
 */
using UnityEngine;
using System.Collections;

public class EndScreen : MonoBehaviour {

	public tk2dSprite loadblocker;
	public RateAppCheck _rate;
	public TextMesh _1;
	public TextMesh _2;
	public TextMesh _3;
	public TextMesh _4;
	public Transform play;
	public Monster _monster;
	public Rigidbody _lurch;
	public Rigidbody _lurchBitch;
	public tk2dAnimatedSprite _lurchEyes;
	public tk2dAnimatedSprite _lurchBitchEyes;

	TextMesh[] _topText;
	TextMesh[] _bottomText;
	DontDestroy dontDestroy;

	private bool clicked = false;

	private Camera cam;
	/// <summary>
	/// Scale targets for the play button, read by ExpandPlay and Wobble and set by WobbleExpand and
	/// Change.
	/// </summary>
	private float xVal = 1;
	private float yVal = 1;

	void Start() {

        cam = camera;

        float aspect = cam.aspect;

        // Only an exact 4:3 ratio gets the tighter 2.65 size; every other ratio uses 3.
        if(aspect == 0.75f) {

            cam.orthographicSize = 2.65f;

        }
        else {

            cam.orthographicSize = 3f;

        }

        _topText = new TextMesh[] {_1, _2};
		_bottomText = new TextMesh[] {_3, _4};

		foreach(TextMesh t in _topText) {

			// Starting fully transparent lets FadeIn ramp alpha from 0 to 1.
			t.renderer.material.color = new Color(0, 0, 0, 0);

		}

		foreach(TextMesh t in _bottomText) {

			t.renderer.material.color = new Color(0, 0, 0, 0);

		}

		dontDestroy = GameObject.FindGameObjectWithTag("GS").GetComponent<DontDestroy>();

		StartCoroutine("FadeIn");

	}

	IEnumerator Lurch() {

		// Turning off kinematic hands the body to physics, so it starts falling or moving.
		_lurch.isKinematic = false;
		_lurch.WakeUp();

		while(true) {

			_lurchEyes.Play();

			// Eyes replay at a random gap of 0.5 to 1.5 s, forever.
			yield return new WaitForSeconds(Random.Range(0.5f, 1.5f));

		}

	}

	IEnumerator LurchBitch() {

		_lurchBitch.isKinematic = false;
		_lurchBitch.WakeUp();

		while(true) {

			_lurchBitchEyes.Play();

			yield return new WaitForSeconds(Random.Range(0.5f, 1.5f));

		}

	}

	IEnumerator FadeIn() {

		while(loadblocker.color.a > 0) {

			// Drops alpha 0.05 per frame, so about 20 frames from opaque to clear.
			loadblocker.color = new Color(loadblocker.color.r, loadblocker.color.g, loadblocker.color.b, loadblocker.color.a - 0.05f);
			yield return null;

		}

		_monster.StartCoroutine("EndScreenRoutine");

		yield return new WaitForSeconds(1f);

		// Only the first mesh's alpha is checked, since both meshes in the group step up together.
		while(_topText[0].renderer.material.color.a < 1) {

			foreach(TextMesh t in _topText) {

				t.renderer.material.color = new Color(0, 0, 0, t.renderer.material.color.a + 0.05f);

			}

			yield return null;

		}

		// Polled every 0.2 s, so the Lurch bodies drop up to 0.2 s after the monster's flag turns
		// true.
		while(_monster.isDead == false) {

			yield return new WaitForSeconds(0.2f);

		}

		StartCoroutine("Lurch");
		StartCoroutine("LurchBitch");

		yield return new WaitForSeconds(0.5f);

		while(_bottomText[0].renderer.material.color.a < 1) {

			foreach(TextMesh t in _bottomText) {

				t.renderer.material.color = new Color(0, 0, 0, t.renderer.material.color.a + 0.05f);

			}

			yield return null;

		}
		
	}

	IEnumerator FadeOut() {

		while(loadblocker.color.a < 1f) {

			loadblocker.color = new Color(loadblocker.color.r, loadblocker.color.g, loadblocker.color.b, loadblocker.color.a + 0.05f);
			yield return null;

		}

		// Pooled objects kept under the persistent object are returned before the scene changes.
		dontDestroy.StartCoroutine("DespawnAll");
		Application.LoadLevel("Credits");

	}

	IEnumerator ExpandPlay() {

		// Stops as soon as a click lands, leaving Wobble as the only thing scaling the button.
		while(!clicked) {

			play.localScale = Vector3.Lerp(play.localScale, new Vector3(xVal, yVal, 1f), 8f * Time.deltaTime);

			yield return null;

		}

	}

	IEnumerator WobbleExpand() {

		// The rating check's EndScreen routine starts alongside the first wobble.
		_rate.StartCoroutine("EndScreen");

		StartCoroutine("ExpandPlay");

		// Targets swing 1.2, 1.1, 0.9, 0.8 and back to 1, one step every 0.05 s, while ExpandPlay
		// eases toward them at 8 per second.
		xVal = 1.2f;

		yield return new WaitForSeconds(0.05f);

		yVal = 1.1f;

		yield return new WaitForSeconds(0.05f);

		xVal = 0.9f;

		yield return new WaitForSeconds(0.05f);

		yVal = 0.8f;

		yield return new WaitForSeconds(0.05f);

		xVal = 1;

		yield return new WaitForSeconds(0.05f);

		yVal = 1;

		yield return new WaitForSeconds(0.05f);
		
		// Clicks are only read once the intro wobble has settled.
		StartCoroutine("CheckClick");

	}

	IEnumerator CheckClick() {

		while(!clicked) {

			if(Input.GetMouseButtonDown(0)) {

				Ray ray = cam.ScreenPointToRay(Input.mousePosition);
				RaycastHit hit;

				if(Physics.Raycast(ray, out hit, 20)) {

					// Only a collider tagged "p" counts as the play button.
					if(hit.collider && hit.collider.tag == "p") {

						clicked = true;
						StartCoroutine("Wobble");
                    	audio.Play();						

					}

				}

			}

			yield return null;

		}

	}

	IEnumerator Wobble() {

		StartCoroutine("Change");

		// Never stops on its own; it keeps scaling until the scene is unloaded.
		while(true) {

			play.localScale = Vector3.Lerp(play.localScale, new Vector3(xVal, yVal, 1f), 8f * Time.deltaTime);

			yield return null;

		}

	}

	IEnumerator Change() {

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

		// FadeOut starts once the last target is set, so the fade runs while the button is still
		// settling.
		StartCoroutine("FadeOut");
		
	}

}

/*
 * Animates the end-of-level panel. OnSpawned collapses every element to zero scale, and Expand
 * then starts staggered bounce coroutines that only change target scale fields, while Update eases
 * each Transform toward its targets every frame. A panel with a next label is set up as a win,
 * which adds extra buttons and stars; isLose, set from outside, picks a lose message instead.
 * ChosenButton reuses the score's targets to bounce the pressed button. Several coroutines raise
 * winLoseButtonContinue on the Control script on the main camera when their animation ends.
 */
using UnityEngine;
using System.Collections;

public class WinLoseMenu : MonoBehaviour {

	public Transform scoreT;
	public Transform quitT;
	public Transform retryT;
	public Transform nextT;
	public Transform fb;
	public Transform tw;

	Control cScript;
	public tk2dSprite star1;
	public tk2dSprite star2;
	public tk2dSprite star3;

	public TextMesh scoreField;
	public TextMesh score;
	public TextMesh quit;
	public TextMesh retry;
	public TextMesh next;

	bool isWin;
	public bool isLose;
	bool chosen;

	/// <summary>
	/// Target scale for scoreT, and for the chosen button once chosen is set.
	/// </summary>
	float xVal;
	float yVal;
	
	/// <summary>
	/// The pairs with suffixes Q, R, N, F and T hold target scales for quitT, retryT, nextT, fb and
	/// tw in the same way.
	/// </summary>
	float xValQ;
	float yValQ;

	float xValR;
	float yValR;

	float xValN;
	float yValN;

	float xValF;
	float yValF;

	float xValT;
	float yValT;

	Transform targ;

	/// <summary>
	/// Lerp rate per second. At 60 frames per second each frame closes 12/60 = 20% of the remaining
	/// gap to a target.
	/// </summary>
	float speed = 12f;

	void OnSpawned () {

		cScript = Camera.main.GetComponent<Control> ();
		float aspect = Camera.main.aspect;
		// This is an exact float comparison, so only an aspect of exactly 0.75 gets the larger
		// 1.56 panel scale.
		if (aspect == 0.75f)
			transform.localScale = new Vector3 (1.56f, 1.56f, 1);
		isWin = false;
		chosen = false;
		targ = null;

		// Zeroed targets keep each element collapsed until its Change coroutine starts.
		xVal = 0f;
		yVal = 0f;
		xValQ = 0f;
		yValQ = 0f;
		xValR = 0f;
		yValR = 0f;
		xValN = 0f;
		yValN = 0f;
		xValF = 0f;
		yValF = 0f;
		xValT = 0f;
		yValT = 0f;

		scoreT.localScale = new Vector3 (0f, 0f, 1);
		quitT.localScale = new Vector3 (0f, 0f, 1);
		retryT.localScale = new Vector3 (0f, 0f, 1);


		// Unity object truthiness: a panel with a next TextMesh assigned is set up as a win panel,
		// with transparent stars for FadeStars to bring in.
		if (next) {
				nextT.localScale = new Vector3 (0f, 0f, 1);
				fb.localScale = new Vector3 (0, 0, 1);
				tw.localScale = new Vector3 (0, 0, 1);
				score.text = null;
				isWin = true;
				star1.color = new Color (1f, 1f, 1f, 0f);
				star2.color = new Color (1f, 1f, 1f, 0f);
				star3.color = new Color (1f, 1f, 1f, 0f);
		} 
		if (isLose)
			StartCoroutine ("LoseText");
		StartCoroutine ("Expand");
	}

	/// <summary>
	/// Waits a second, then fades the stars in one after another, adding 0.1 alpha per frame so
	/// each takes about ten frames. n is the star count: 0 or less shows none, and 2 shows the
	/// first two.
	/// </summary>
	public IEnumerator FadeStars(int n){
		yield return new WaitForSeconds (1f);
		if (n >= 1)
			while (star1.color.a < 1f) {
				float colA = star1.color.a;
					colA += 0.1f;
					star1.color = new Color (star1.color.r, star1.color.g, star1.color.b, colA);
					yield return null;
			}
		if (n >= 2)
				while (star2.color.a < 1f) {
					float colA = star2.color.a;
					colA += 0.1f;
					star2.color = new Color (star2.color.r, star2.color.g, star2.color.b, colA);
					yield return null;
				}
		if (n >= 3)
				while (star3.color.a < 1f) {
					float colA = star3.color.a;
					colA += 0.1f;
					star3.color = new Color (star3.color.r, star3.color.g, star3.color.b, colA);
					yield return null;
				}
	}

	void Update () {
		// Once a button is chosen, Chose takes over the xVal and yVal targets for that button, so
		// scoreT stops updating here and keeps its last scale, and the chosen button is left to Chose.
		if (!chosen)
			scoreT.localScale = Vector3.Lerp (scoreT.localScale, new Vector3 (xVal, yVal, 1), speed * Time.deltaTime);
		if (targ != quitT)
			quitT.localScale = Vector3.Lerp (quitT.localScale, new Vector3 (xValQ, yValQ, 1), speed * Time.deltaTime);
		if (targ != retryT)
			retryT.localScale = Vector3.Lerp (retryT.localScale, new Vector3 (xValR, yValR, 1), speed * Time.deltaTime);
		if (isWin) {
				fb.localScale = Vector3.Lerp (fb.localScale, new Vector3 (xValF, yValF, 1), speed * Time.deltaTime);
				tw.localScale = Vector3.Lerp (tw.localScale, new Vector3 (xValT, yValT, 1), speed * Time.deltaTime);
				if (targ != nextT)
					nextT.localScale = Vector3.Lerp (nextT.localScale, new Vector3 (xValN, yValN, 1), speed * Time.deltaTime);
		} 
	}

	/// <summary>
	/// Random.Range with int bounds excludes the upper bound, so j is 0, 1 or 2 and every case sets
	/// a message.
	/// </summary>
	void LoseText(){
		int j = Random.Range (0, 3);
		switch (j) {
			case  0:
				scoreField.text = "Try again!";
				break;
			case 1:
				scoreField.text = "Keep Trying!";
				break;
			case 2:
				scoreField.text = "You lose!";
				break;
		}
	}

	/// <summary>
	/// n selects the pressed button: 1 quit, 2 retry, 3 next. It starts Chose, then steps the
	/// shared targets through a squash-and-stretch series every 0.02 s, about 0.3 s in all, before
	/// setting winLoseButtonContinue.
	/// </summary>
	public IEnumerator ChosenButton(int n){
		switch (n) {
			case 1:
				targ = quitT;
				break;
			case 2:
				targ = retryT;
				break;
			case 3:
				targ = nextT;
				break;
		}
		StartCoroutine ("Chose");
		xVal = 0.8f;
		yield return new WaitForSeconds (0.02f);
		yVal = 0.7f;
		yield return new WaitForSeconds (0.02f);
		xVal = 1.2f;
		yield return new WaitForSeconds (0.02f);
		yVal = 1.1f;
		yield return new WaitForSeconds (0.02f);
		xVal = 0.8f;
		yield return new WaitForSeconds (0.02f);
		yVal = 0.9f;
		yield return new WaitForSeconds (0.02f);
		xVal = 1.1f;
		yield return new WaitForSeconds (0.02f);
		yVal = 1.05f;
		yield return new WaitForSeconds (0.02f);
		xVal = 0.95f;
		yield return new WaitForSeconds (0.02f);
		yVal = 0.85f;
		yield return new WaitForSeconds (0.02f);
		xVal = 1f;
		yield return new WaitForSeconds (0.02f);
		yVal = 1f;
		yield return new WaitForSeconds (0.06f);
		cScript.winLoseButtonContinue = true;
	}

	/// <summary>
	/// Eases targ toward xVal and yVal every frame for as long as chosen stays true; OnSpawned
	/// clears it.
	/// </summary>
	IEnumerator Chose(){
		chosen = true;
		while (chosen) {
			targ.localScale = Vector3.Lerp (targ.localScale, new Vector3 (xVal, yVal, 1), speed * Time.deltaTime);
			yield return null;
		}
	}

	/// <summary>
	/// Starts each element's bounce 0.15 s after the previous one: score, quit and retry, then
	/// next, fb and tw on a win, or only next otherwise.
	/// </summary>
	IEnumerator Expand(){
		StartCoroutine ("ChangeScale");
		yield return new WaitForSeconds (0.15f);
		StartCoroutine ("ChangeQuitScale");
		yield return new WaitForSeconds (0.15f);
		StartCoroutine ("ChangeRetryScale");
		if (isWin) {
				yield return new WaitForSeconds (0.15f);
				StartCoroutine ("ChangeNextScale");
				yield return new WaitForSeconds (0.15f);
				StartCoroutine ("ChangeFBScale");
				yield return new WaitForSeconds (0.15f);
				StartCoroutine ("ChangeTwScale");
		} else if (!isWin) {
				yield return new WaitForSeconds (0.15f);
				StartCoroutine ("ChangeNextScale");
		}
	}

	/// <summary>
	/// Alternates the x and y targets above and below 1 every 0.04 s (1.2, 1.3, 0.8, 0.7 and so on)
	/// and settles at 1 after about 0.46 s. Because Update eases toward each target, the element
	/// overshoots and wobbles rather than snapping.
	/// </summary>
	IEnumerator ChangeScale(){
		xVal = 1.2f;
		yield return new WaitForSeconds (0.04f);
		yVal = 1.3f;
		yield return new WaitForSeconds (0.04f);
		xVal = 0.8f;
		yield return new WaitForSeconds (0.04f);
		yVal = 0.7f;
		yield return new WaitForSeconds (0.04f);
		xVal = 1.1f;
		yield return new WaitForSeconds (0.04f);
		yVal = 1.2f;
		yield return new WaitForSeconds (0.04f);
		xVal = 0.8f;
		yield return new WaitForSeconds (0.04f);
		yVal = 0.9f;
		yield return new WaitForSeconds (0.04f);
		xVal = 1.1f;
		yield return new WaitForSeconds (0.04f);
		yVal = 1.05f;
		yield return new WaitForSeconds (0.04f);
		xVal = 1f;
		yVal = 1f;
		yield return new WaitForSeconds (0.06f);
		// On a win, the Control script's ScrollScore starts only after the score has settled.
		if (isWin)
			cScript.StartCoroutine ("ScrollScore");
	}

	/// <summary>
	/// Same bounce for quitT, lasting about 0.4 s. It does not set winLoseButtonContinue.
	/// </summary>
	IEnumerator ChangeQuitScale(){
		xValQ = 1.2f;
		yield return new WaitForSeconds (0.04f);
		yValQ = 1.3f;
		yield return new WaitForSeconds (0.04f);
		xValQ = 0.8f;
		yield return new WaitForSeconds (0.04f);
		yValQ = 0.7f;
		yield return new WaitForSeconds (0.04f);
		xValQ = 1.1f;
		yield return new WaitForSeconds (0.04f);
		yValQ = 1.2f;
		yield return new WaitForSeconds (0.04f);
		xValQ = 0.8f;
		yield return new WaitForSeconds (0.04f);
		yValQ = 0.9f;
		yield return new WaitForSeconds (0.04f);
		xValQ = 1.1f;
		yield return new WaitForSeconds (0.04f);
		yValQ = 1.05f;
		yield return new WaitForSeconds (0.04f);
		xValQ = 1f;
		yValQ = 1f;
	}

	
	/// <summary>
	/// Same bounce for retryT. On a lose panel it ends by setting winLoseButtonContinue.
	/// </summary>
	IEnumerator ChangeRetryScale(){
		xValR = 1.2f;
		yield return new WaitForSeconds (0.04f);
		yValR = 1.3f;
		yield return new WaitForSeconds (0.04f);
		xValR = 0.8f;
		yield return new WaitForSeconds (0.04f);
		yValR = 0.7f;
		yield return new WaitForSeconds (0.04f);
		xValR = 1.1f;
		yield return new WaitForSeconds (0.04f);
		yValR = 1.2f;
		yield return new WaitForSeconds (0.04f);
		xValR = 0.8f;
		yield return new WaitForSeconds (0.04f);
		yValR = 0.9f;
		yield return new WaitForSeconds (0.04f);
		xValR = 1.1f;
		yield return new WaitForSeconds (0.04f);
		yValR = 1.05f;
		yield return new WaitForSeconds (0.04f);
		xValR = 1f;
		yValR = 1f;
		if (!isWin)
			cScript.winLoseButtonContinue = true;
	}

	/// <summary>
	/// Same bounce for nextT. Expand starts it on both panel types, and it always ends by setting
	/// winLoseButtonContinue.
	/// </summary>
	IEnumerator ChangeNextScale(){
		xValN = 1.2f;
		yield return new WaitForSeconds (0.04f);
		yValN = 1.3f;
		yield return new WaitForSeconds (0.04f);
		xValN = 0.8f;
		yield return new WaitForSeconds (0.04f);
		yValN = 0.7f;
		yield return new WaitForSeconds (0.04f);
		xValN = 1.1f;
		yield return new WaitForSeconds (0.04f);
		yValN = 1.2f;
		yield return new WaitForSeconds (0.04f);
		xValN = 0.8f;
		yield return new WaitForSeconds (0.04f);
		yValN = 0.9f;
		yield return new WaitForSeconds (0.04f);
		xValN = 1.1f;
		yield return new WaitForSeconds (0.04f);
		yValN = 1.05f;
		yield return new WaitForSeconds (0.04f);
		xValN = 1f;
		yValN = 1f;
		cScript.winLoseButtonContinue = true;
	}

	/// <summary>
	/// Same bounce for fb, ending with winLoseButtonContinue.
	/// </summary>
	public IEnumerator ChangeFBScale(){
		xValF = 1.2f;
		yield return new WaitForSeconds (0.04f);
		yValF = 1.3f;
		yield return new WaitForSeconds (0.04f);
		xValF = 0.8f;
		yield return new WaitForSeconds (0.04f);
		yValF = 0.7f;
		yield return new WaitForSeconds (0.04f);
		xValF = 1.1f;
		yield return new WaitForSeconds (0.04f);
		yValF = 1.2f;
		yield return new WaitForSeconds (0.04f);
		xValF = 0.8f;
		yield return new WaitForSeconds (0.04f);
		yValF = 0.9f;
		yield return new WaitForSeconds (0.04f);
		xValF = 1.1f;
		yield return new WaitForSeconds (0.04f);
		yValF = 1.05f;
		yield return new WaitForSeconds (0.04f);
		xValF = 1f;
		yValF = 1f;
		cScript.winLoseButtonContinue = true;
	}
	
	/// <summary>
	/// Same bounce for tw, the last element Expand starts on a win, ending with
	/// winLoseButtonContinue.
	/// </summary>
	public IEnumerator ChangeTwScale(){
		xValT = 1.2f;
		yield return new WaitForSeconds (0.04f);
		yValT = 1.3f;
		yield return new WaitForSeconds (0.04f);
		xValT = 0.8f;
		yield return new WaitForSeconds (0.04f);
		yValT = 0.7f;
		yield return new WaitForSeconds (0.04f);
		xValT = 1.1f;
		yield return new WaitForSeconds (0.04f);
		yValT = 1.2f;
		yield return new WaitForSeconds (0.04f);
		xValT = 0.8f;
		yield return new WaitForSeconds (0.04f);
		yValT = 0.9f;
		yield return new WaitForSeconds (0.04f);
		xValT = 1.1f;
		yield return new WaitForSeconds (0.04f);
		yValT = 1.05f;
		yield return new WaitForSeconds (0.04f);
		xValT = 1f;
		yValT = 1f;
		cScript.winLoseButtonContinue = true;
	}
}

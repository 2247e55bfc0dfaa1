/*
 * Gives a tk2d sprite, and optionally a child sprite, a jelly wobble. ChangeScale, which nothing
 * in this class starts, jumps the x and y targets through a series lasting about 0.35 s, and
 * Update eases both scales toward them.
 */
using UnityEngine;
using System.Collections;

public class Wobble : MonoBehaviour {

	float yVal = 1f;
	float xVal = 1f;
	tk2dSprite sprite;

	public bool wobbleChild;
	public tk2dSprite child;

	void Start () {
		sprite = GetComponent<tk2dSprite> ();
	}

	void Update () {
		// A factor of 2 per second is slow, about 3% of the gap per frame at 60 fps, so the
		// short-lived targets blend into a soft wobble instead of being reached.
		sprite.scale = Vector3.Lerp (sprite.scale, new Vector3 (xVal, yVal, 1), 2f * Time.deltaTime);
		if (wobbleChild)
			child.scale = Vector3.Lerp (child.scale, new Vector3 (xVal, yVal, 1), 2f * Time.deltaTime);
	}

	IEnumerator ChangeScale(){
		yVal = 1.45f;
		yield return new WaitForSeconds (0.03f);
		xVal = 1.55f;
		yield return new WaitForSeconds (0.03f);
		yVal = 0.5f;
		yield return new WaitForSeconds (0.02f);
		xVal = 0.6f;
		yield return new WaitForSeconds (0.04f);
		yVal = 1.4f;
		yield return new WaitForSeconds (0.03f);
		xVal = 1.35f;
		yield return new WaitForSeconds (0.05f);
		yVal = 0.65f;
		yield return new WaitForSeconds (0.02f);
		xVal = 0.75f;
		yield return new WaitForSeconds (0.03f);
		yVal = 1.18f;
		yield return new WaitForSeconds (0.04f);
		xVal = 1.15f;
		yield return new WaitForSeconds (0.02f);
		yVal = 1f;
		yield return new WaitForSeconds (0.04f);
		xVal = 1f;
	}
}

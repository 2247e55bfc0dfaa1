/*
 * Spins the object about the world up axis at spinSpeed per second. SpinLeft, SpinRight and
 * StopSpinning have no callers here and are invoked by name to set that speed.
 */
using UnityEngine;

/// <summary>
/// Simple script to demo the tk2dButton component
/// </summary>
[AddComponentMenu("2D Toolkit/Demo/tk2dDemoButtonController")]
public class tk2dDemoButtonController : MonoBehaviour {

	float spinSpeed;

	void Update() {
		transform.RotateAround(Vector3.up, spinSpeed * Time.deltaTime);
	}

	void SpinLeft()
	{
		spinSpeed = 4.0f;
	}

	void SpinRight()
	{
		spinSpeed = -4.0f;
	}

	void StopSpinning()
	{
		spinSpeed = 0.0f;
	}
}

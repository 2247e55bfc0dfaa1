/*
 * Bobs the object up and down: each frame adds sin(Time.time) times scale to y, which cycles about
 * every 6.28 seconds.
 */
using UnityEngine;

namespace ThinksquirrelSoftware.Thinkscroller.Examples
{
	[AddComponentMenu("Thinkscroller Example Project/Cloud Movement")]
	public class CloudMovement : MonoBehaviour
	{
		public float scale = 0.0005f;

		public CloudMovement ()
		{

		}

		void Update ()
		{
			transform.position += Vector3.up * Mathf.Sin(Time.time) * scale;
		}
	}
}

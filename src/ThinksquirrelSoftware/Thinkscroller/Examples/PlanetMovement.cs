/*
 * Spins a planet in step with its scroll layer. Start darkens ambient light and caches the
 * ScrollLayer, and LateUpdate asks Parallax for that layer's raw vector from an upward scroll,
 * then rotates about Y by its y component.
 */
using UnityEngine;

namespace ThinksquirrelSoftware.Thinkscroller.Examples
{
	[AddComponentMenu("Thinkscroller Example Project/Planet Movement")]
	[RequireComponent(typeof(_ScrollLayer))]
	public class PlanetMovement : MonoBehaviour 
	{
		private ScrollLayer scrollLayer;

		public float rotationSpeed = 1000f;

		public PlanetMovement ()
		{

		}
		
		void Start () 
		{
			RenderSettings.ambientLight = Color.black;
			scrollLayer = GetComponent<ScrollLayer>();
		}
		
		void LateUpdate () 
		{
			Vector2 scrollVector = Parallax.GetRawScrollVector(scrollLayer, Vector2.up * rotationSpeed * Time.smoothDeltaTime);
			transform.Rotate(0f, scrollVector.y, 0f);
		}
	}
}

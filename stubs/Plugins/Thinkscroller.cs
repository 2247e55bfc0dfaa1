// Stand-in for the Thinkscroller parallax plug-in: layers that move by a scroll vector times the
// base speed times their own speed factor, and the Parallax object that holds the base speed.
using UnityEngine;

namespace ThinksquirrelSoftware.Thinkscroller
{
	public class ScrollLayer : MonoBehaviour
	{
		public float speedFactor = 1f;
	}

	// What [RequireComponent] adds to a layer's object; found as a ScrollLayer.
	public class _ScrollLayer : ScrollLayer
	{
	}

	public class Parallax : MonoBehaviour
	{
		public static Parallax instance;
		public float baseSpeed = 1f;

		void Awake() {
			instance = this;
		}

		public float GetBaseSpeed() { return baseSpeed; }
		public void SetBaseSpeed(float speed) { baseSpeed = speed; }

		public static Vector2 GetRawScrollVector(ScrollLayer layer, Vector2 scrollVector) {
			return scrollVector * (instance.baseSpeed * layer.speedFactor);
		}

		public static void Scroll(Vector2 scrollVector) {
			foreach (ScrollLayer layer in (ScrollLayer[])FindObjectsOfType(typeof(ScrollLayer)))
				layer.transform.position += (Vector3)GetRawScrollVector(layer, scrollVector);
		}

		public static void Scroll(float x, float y) { Scroll(new Vector2(x, y)); }
	}
}

/*
 * Scrolls Parallax steadily. Multiplying by deltaTime makes scrollVector a per-second amount, so
 * (1, 1) moves one unit per second on each axis.
 */
using UnityEngine;

namespace ThinksquirrelSoftware.Thinkscroller.Examples
{
	[AddComponentMenu("Thinkscroller Example Project/Constant Scroll")]
	public class ConstantScroll : MonoBehaviour
	{
		public Vector2 scrollVector = Vector2.one;

		public ConstantScroll ()
		{

		}

		void Update ()
		{
			Parallax.Scroll(scrollVector * Time.deltaTime);
		}
	}
}

/*
 * Drives Parallax from this object's movement: each frame, the change in position since the last
 * frame is passed to Scroll. oldPosition starts at zero, so the first frame scrolls by the whole
 * starting position.
 */
using UnityEngine;

namespace ThinksquirrelSoftware.Thinkscroller.Examples
{
	[AddComponentMenu("Thinkscroller Example Project/Scroll With Transform")]
	public class ScrollWithTransform : MonoBehaviour 
	{
		private Transform myTransform;
		private Vector3 oldPosition;
		private Vector3 scrollVector;

		public ScrollWithTransform ()
		{

		}
		
		void Start () 
		{
			myTransform = transform;
		}
		
		void Update () 
		{
			scrollVector = myTransform.position - oldPosition;
			Parallax.Scroll(scrollVector.x, scrollVector.y);
			oldPosition = myTransform.position;
		}
	}
}

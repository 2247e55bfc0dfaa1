/*
 * Draws a slider that reads the Parallax base speed and writes the slider value back on each GUI
 * pass, keeping it between -10 and 10.
 */
using UnityEngine;

namespace ThinksquirrelSoftware.Thinkscroller.Examples
{
	[AddComponentMenu("Thinkscroller Example Project/Scroll Speed Slider")]
	public class ScrollSpeedSlider : MonoBehaviour
	{
		public GUISkin skin;

		public ScrollSpeedSlider ()
		{

		}

		void OnGUI () 
		{
			GUI.skin = skin;
			GUILayout.BeginArea(new Rect(10, 10, 450, 100));
			Parallax.instance.SetBaseSpeed(GUILayout.HorizontalSlider(Parallax.instance.GetBaseSpeed(), -10, 10, GUILayout.Width(400)));
			GUILayout.EndArea();
		}
	}
}

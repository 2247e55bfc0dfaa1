/*
 * Reload restarts the current scene by loading it again from its own build index.
 */
using UnityEngine;

/// <summary>
/// This class reloads the currently loaded level
/// </summary>
[AddComponentMenu("2D Toolkit/Demo/tk2dDemoReloadController")]
public class tk2dDemoReloadController : MonoBehaviour {
	
	void Reload () 
	{
		Application.LoadLevel(Application.loadedLevel);
	}
}

/*
 * Tints this text mesh's material with _color at start, black by default.
 */
using UnityEngine;

public class TextColor : MonoBehaviour {
	
	public Color _color = new Color(0f, 0f, 0f, 1f);

	void Start () {
		GetComponent<TextMesh>().renderer.material.color = _color;
	}
}

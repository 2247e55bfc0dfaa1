/*
 * Forces this object's local z to 0.8 at start, keeping x and y.
 */
using UnityEngine;

public class SetPosition : MonoBehaviour {
	
	void Start () {
		Transform t = transform;
		t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, 0.8f);
	}
}

// Stand-in for the iTween plug-in: ShakePosition shakes its target within the given x and y for the
// given time, puts it back, then sends oncomplete to the target; Stop ends a shake where it is.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	Hashtable args;

	public static Hashtable Hash(params object[] args) {
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void ShakePosition(GameObject target, Hashtable args) {
		Stop(target);
		target.AddComponent<iTween>().args = args;
	}

	public static void Stop(GameObject target) {
		foreach (iTween t in target.GetComponents<iTween>()) Engine.Remove(t);
	}

	IEnumerator Start() {
		Transform t = transform;
		Vector3 home = t.position;
		float x = Value("x"), y = Value("y"), end = Time.time + Value("time");
		while (Time.time < end) {
			t.position = home + new Vector3(Random.Range(-x, x), Random.Range(-y, y), 0f);
			yield return null;
		}
		t.position = home;
		if (args.ContainsKey("oncomplete")) Engine.Send(gameObject, (string)args["oncomplete"], null, false, false);
		Destroy(this);
	}

	float Value(string key) { return args.ContainsKey(key) ? System.Convert.ToSingle(args[key]) : 0f; }
}

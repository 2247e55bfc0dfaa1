/*
 * Keeps this object alive across scene loads and can return its active children to the GameStuff
 * pool.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour {

	Transform t;

	void Awake() {

		t = transform;

		DontDestroyOnLoad(t);

	}

	public void DespawnAll() {

		foreach(Transform child in t) {

			if(child.gameObject.activeInHierarchy) {

				PoolManager.Pools["GameStuff"].Despawn(child);

			}

		}

	}

}

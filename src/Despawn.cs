/*
 * Returns this object to the GameStuff pool waitTime seconds after each spawn.
 */
using UnityEngine;
using System.Collections;

public class Despawn : MonoBehaviour {

	public float waitTime;
	
	IEnumerator OnSpawned() {

		yield return new WaitForSeconds(waitTime);

		PoolManager.Pools["GameStuff"].Despawn(transform);

	}

}

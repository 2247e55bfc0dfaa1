/*
 * Spawns leaves from the "GameStuff" pool up to 1.5 units left or right of this object, using two
 * endless coroutines started in Start. DropLeaf spawns full-size leaves in the prefab's own tint
 * every 2 to 4 seconds. DropMini spawns black leaves at 0.3 scale every 0.1 to 0.3 seconds. Each
 * leaf gets a random fall speed and alpha, and its Leaves component moves and despawns it.
 */
using UnityEngine;
using System.Collections;

public class LeafDrop : MonoBehaviour {

	public GameObject l1;
	public GameObject l2;
	public GameObject l3;
	public GameObject l4;
	GameObject[] l;
	Transform t;
	
	void  Start (){
		t = transform;
		l = new GameObject[4];
		l[0] = l1;
		l[1] = l2;
		l[2] = l3;
		l[3] = l4;
		StartCoroutine("DropLeaf");
		StartCoroutine("DropMini");
	}
	IEnumerator DropLeaf() {
		while (true) {
			// The integer overload of Random.Range excludes its upper bound, so the index is 0 to
			// 3.
			GameObject rL = l[Random.Range (0, l.Length)];
			float rX = Random.Range (-1.5f, 1.5f);
			Transform lL = PoolManager.Pools["GameStuff"].Spawn (rL.transform,t.position+new Vector3(rX, 0,0),Quaternion.identity);
			lL.GetComponent<Leaves>().ySpeed = Random.Range (0.1f, 1.0f);
			float newAlpha = Random.Range (0.1f,0.8f);
			tk2dSprite newSprite = lL.GetComponent<tk2dSprite>();
			Color rLC = rL.GetComponent<tk2dSprite>().color;
			// Scale is reset because a pooled instance may come back from DropMini still at 0.3
			// scale.
			newSprite.scale = new Vector3(1,1,1);
			newSprite.color = new Color(rLC.r,rLC.g,rLC.b,newAlpha);
			yield return new WaitForSeconds(Random.Range(2f,4f));
		}
	}
	IEnumerator DropMini() {
		while (true) {
			GameObject rL = l[Random.Range (0, l.Length)];
			float rX = Random.Range (-1.5f, 1.5f);
			Transform lS = PoolManager.Pools["GameStuff"].Spawn (rL.transform, t.position+new Vector3(rX, 0,0), Quaternion.identity);
			lS.GetComponent<Leaves>().ySpeed = Random.Range (0.1f, 0.7f);
			float newAlpha = Random.Range (0.1f,0.8f);
			tk2dSprite lSS = lS.GetComponent<tk2dSprite>();
			lSS.color = new Color(0,0,0,newAlpha);
			lSS.scale = new Vector3(0.3f,0.3f,1f);
			yield return new WaitForSeconds(Random.Range(0.1f,0.3f));
		}
	}
}

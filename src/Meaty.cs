/*
 * Turns this meat into a burst when an object tagged "b" hits it. After 0.1 s, ShakeMeat squashes
 * and stretches the sprite while ChangeScale steps its target width. When ChangeScale finishes, it
 * starts Meat and tells the hitting object's Lurch component where the hit happened. Meat spawns a
 * splat and ten pooled meat scraps, then returns this object to the "LevelPool" pool. Outside the
 * tutorial, the hit also starts the Monster's legs and adds time through Control.
 */
using UnityEngine;
using System.Collections;

public class Meaty : MonoBehaviour {
	public GameObject m1;
	public GameObject m2;
	public GameObject m3;
	public GameObject m4;
	public GameObject m5;
	
	public Transform splat;
	
	public bool isTutorial;
	public TextMesh tutTime;
	
	private GameObject[] m;
	
	private Transform t;
	
	/// <summary>
	/// Looked up only outside the tutorial; StartLegs, the only code here that uses it, is also
	/// started only then.
	/// </summary>
	private Monster monster;
	
	private Control _control;
	
	private float speed = 10.0f;
	/// <summary>
	/// Target sprite scale that ShakeMeat eases toward; ChangeScale rewrites xVal, while yVal stays
	/// 1.05.
	/// </summary>
	private float xVal = 1.05f; 
	private float yVal = 1.05f;
	
	private bool moving = true;
	
	void Start() {
		t = transform;
		
		_control = Camera.mainCamera.GetComponent<Control>();
		if (!isTutorial) {
			monster = GameObject.FindGameObjectWithTag("g").GetComponent<Monster>();
		}
		
		m = new GameObject[5];
		
		m[0] = m1;
		m[1] = m2;
		m[2] = m3;
		m[3] = m4;
		m[4] = m5;
	}
	
	IEnumerator OnCollisionEnter(Collision other) {
		if (other.gameObject.tag == "b") {
			yield return new WaitForSeconds(0.1f);
			
			StartCoroutine("ShakeMeat", other.gameObject);
		}
	}
	
	IEnumerator Meat() {
		if (!isTutorial) {
			_control.StartCoroutine("AddTime", 4);
		}
		
		// The splat sits at z -1.2, just apart from the scraps below at -1.1.
		Transform _splat = PoolManager.Pools["GameStuff"].Spawn(splat, t.position + new Vector3(0, 0, -1.2f), Quaternion.Euler(t.rotation.eulerAngles));
		
		_splat.GetComponentInChildren<tk2dAnimatedSprite>().Play();
		yield return null;
		
		int x = 0;
		while (x < 10) {
			GameObject rM = m[Random.Range(0, m.Length)];
			// Each scrap lands within 0.2 of the centre in x and 0.1 in y.
			Transform newMeat = PoolManager.Pools["GameStuff"].Spawn(rM.transform, t.position + new Vector3(Random.Range(-0.2f, 0.2f), Random.Range(-0.1f, 0.1f), -1.1f), Quaternion.identity);
			
			tk2dSprite meatSprite = newMeat.GetComponent<tk2dSprite>();
			
			meatSprite.color = new Color(1, 1, 1, 1);
			float rScale = Random.Range(0.08f, 0.4f);
			meatSprite.scale = new Vector3(rScale, rScale, 1);
			
			ParticleSystem _particleSystem = meatSprite.GetComponentInChildren<ParticleSystem>();
			// Scraps are reused from the pool, so emission is turned off and any particles left on
			// them are cleared.
			_particleSystem.enableEmission = false;
			_particleSystem.Clear();
			
			x++;
		}
		
		if (isTutorial) {
			tutTime.text = 14.5f.ToString();
		}

		PoolManager.Pools["LevelPool"].Despawn(t);
	}
	
	IEnumerator ShakeMeat(GameObject o) {
		if (!isTutorial) {
			StartCoroutine("StartLegs");
		}
		StartCoroutine("ChangeScale", o);
		moving = true;
		tk2dSprite tS = t.GetComponent<tk2dSprite>();
		while (moving) {
			// The lerp factor is speed times deltaTime, e.g. 10 * 0.0167 ≈ 0.17 of the remaining
			// gap per frame at 60 fps.
			tS.scale = new Vector3(Mathf.Lerp(tS.scale.x, xVal, speed * Time.deltaTime), Mathf.Lerp(tS.scale.y, yVal, speed * Time.deltaTime), tS.scale.z);
			t.position += t.up * 0.0025f;
			yield return null;
		}
	}
	
	void StartLegs() {
		monster.chewing = true;
		monster.StartCoroutine("MoveLegs", 1);
	}
	
	/// <summary>
	/// Steps the width target to 0.8, 1.4 and 1.15 over 0.12 s in total; setting moving false ends
	/// ShakeMeat's loop before Meat starts.
	/// </summary>
	IEnumerator ChangeScale(GameObject other) {	
		xVal = 0.8f;
		yield return new WaitForSeconds(0.05f);
		xVal = 1.4f;
		yield return new WaitForSeconds(0.05f);
		xVal = 1.15f;
		yield return new WaitForSeconds(0.02f);
		moving = false;
		StartCoroutine("Meat");
		if (other.activeInHierarchy) {
			other.GetComponent<Lurch>().StartCoroutine("HitMeat", t.position);
		}
	}
}

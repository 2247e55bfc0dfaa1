using UnityEngine;
using System.Collections;

public class FadeSplats : MonoBehaviour {

    public bool tutorial;
    public bool dontFade;

    tk2dAnimatedSprite s;
    tk2dAnimatedSprite t;

    Transform tr;

	void OnSpawned() {
		
        if(!tr) {

            tr = transform;
            s = gameObject.GetComponent<tk2dAnimatedSprite>();

            foreach(Transform Child in transform) {

                t = Child.GetComponent<tk2dAnimatedSprite>();

            }

        }

        s.color = new Color(1f, 1f, 1f, 0.8f);
        t.color = new Color(1f, 1f, 1f, 0.8f);

        t.Play();
        s.Play();

		StartCoroutine("FadeOut");
		
	}

	IEnumerator FadeOut() {

        yield return null;
        
        if(dontFade) { 
            
            yield break;

        }

		yield return new WaitForSeconds(2f);

		while(s.color.a > 0) {

            float sA = s.color.a;
            float tA = t.color.a;

            sA -= 0.01f;
            tA -= 0.01f;

			s.color = new Color(s.color.r, s.color.g, s.color.b, sA);
			t.color = new Color(t.color.r, t.color.g, t.color.b, tA);

			yield return null;

		}

        if(tutorial) {

            Destroy(this);

        }

        s.color = new Color(1f, 1f, 1f, 0.8f);
        t.color = new Color(1f, 1f, 1f, 0.8f);

		PoolManager.Pools["GameStuff"].Despawn(tr);

	}

    void OnDespawned() {

        dontFade = false;

    }

}

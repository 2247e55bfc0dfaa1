/*
 * Resets a pooled splat and its child to 0.8 alpha, plays both animations, and after a two second
 * hold fades them out and returns the splat to the GameStuff pool. The dontFade flag keeps a splat
 * on screen, and OnDespawned clears it so the next spawn fades normally.
 */
using UnityEngine;
using System.Collections;

public class FadeSplats : MonoBehaviour {

    public bool tutorial;
    public bool dontFade;

    tk2dAnimatedSprite sprite;
    tk2dAnimatedSprite childSprite;

    Transform tr;

	void OnSpawned() {
		
        // Components are looked up only on the first spawn; later spawns reuse them.
        if(!tr) {

            tr = transform;
            sprite = gameObject.GetComponent<tk2dAnimatedSprite>();

            // If there are several children, childSprite ends up as the last child's sprite.
            foreach(Transform child in transform) {

                childSprite = child.GetComponent<tk2dAnimatedSprite>();

            }

        }

        sprite.color = new Color(1f, 1f, 1f, 0.8f);
        childSprite.color = new Color(1f, 1f, 1f, 0.8f);

        childSprite.Play();
        sprite.Play();

		StartCoroutine("FadeOut");
		
	}

	IEnumerator FadeOut() {

        // Waiting one frame lets dontFade be set just after spawning and still be seen.
        yield return null;
        
        if(dontFade) { 
            
            yield break;

        }

		yield return new WaitForSeconds(2f);

		while(sprite.color.a > 0) {

			// Dropping 0.01 per frame from 0.8 takes about 80 frames.
			sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, sprite.color.a - 0.01f);
			childSprite.color = new Color(childSprite.color.r, childSprite.color.g, childSprite.color.b, childSprite.color.a - 0.01f);

			yield return null;

		}

        if(tutorial) {

            Destroy(this);

        }

        // Alpha is restored before despawning, so a reused splat starts visible.
        sprite.color = new Color(1f, 1f, 1f, 0.8f);
        childSprite.color = new Color(1f, 1f, 1f, 0.8f);

		PoolManager.Pools["GameStuff"].Despawn(tr);

	}

    void OnDespawned() {

        dontFade = false;

    }

}

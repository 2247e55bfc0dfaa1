/*
 * Sways a blade around basePoint between minRot and maxRot, reversing its speed at each limit and
 * every 1 to 3 seconds.
 */
using UnityEngine;
using System.Collections;

public class Grass : MonoBehaviour {

    public Transform basePoint;

    Transform t;

    public float speed = 1;
    public float dir = 1;
    public int maxSpeed = 5;
    public float minRot = -45f;
    public float maxRot = 45f;

    float newSpeed = 1;

    void Start() {

		// maxSpeed is an int, so this picks a whole number from -maxSpeed to maxSpeed - 1.
		speed = Random.Range(-maxSpeed, maxSpeed);
		t = transform;

        StartCoroutine("ChangeNewRot");

    }

    void Update() {

        speed = Mathf.Lerp(speed, newSpeed, (3 * Time.deltaTime));

        float _rot = t.localEulerAngles.z;

        // localEulerAngles reports 0 to 360; this maps, for example, 350 to -10 so the limits can
        // be signed.
        if(_rot < -180f) {

            _rot += 360f;

        } 

        if(_rot > 180f) {

            _rot -= 360f;

        }

        if(_rot >= maxRot || _rot <= minRot) {

            speed = -speed;

        }

        t.RotateAround(basePoint.position, new Vector3(0, 0, dir), speed * Time.deltaTime);

    }

    IEnumerator ChangeNewRot() {

        while(true) {

            // The eased target becomes the opposite of the current speed, gently reversing the
            // sway.
            newSpeed = -speed;

            yield return new WaitForSeconds(Random.Range(1f, 3f));

        }

    }

}

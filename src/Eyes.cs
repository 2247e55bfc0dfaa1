/*
 * Makes a pupil follow a target inside an eye. Start waits two frames, links the references, then
 * starts endless coroutines: Run moves and scales the pupil each frame, Size picks a new pupil
 * scale, Blink replays the blink animation, and ChangeTarget, on the main menu only, switches
 * between t1 to t4. When the lurch object becomes inactive, Check points this eye at nullTarget
 * and moves nullTarget to random spots; the S1 eye also passes the new target to s2, s3 and s4.
 */
using UnityEngine;
using System.Collections;

public class Eyes : MonoBehaviour {
    public Transform eye;
    public Transform pupil;
    public Transform target;
    public Transform t1, t2, t3, t4, lurch, nullTarget;
    public float radius = 0.2f;
    public float minSize = 0.5f;
    public float maxSize = 0.8f;
    public GameObject _lurch;

    public Eyes s2, s3, s4;

    public bool endScreen, isTut, isMainMenu, isS1;

    private Vector3 distanceToTarget = new Vector3(0f, 0f, 0f);
    private Vector3 finalPupilPosition = new Vector3(0f, 0f, 0f);
    private float pupilTarg;


    public tk2dAnimatedSprite blink;
    private Transform[] t;
    private Eyes[] smallEyes;

    IEnumerator Start()
    {
        yield return null;
        yield return null;

        if (!_lurch && !endScreen)
            _lurch = lurch.gameObject;

        // The pupil is always this object, whatever was set in the Inspector.
        pupil = transform;
        pupilTarg = 1f;
        StartCoroutine("Blink");

        if (isMainMenu)
        {
            t = new Transform[4];
            t[0] = t1;
            t[1] = t2;
            t[2] = t3;
            t[3] = t4;
            StartCoroutine("ChangeTarget");
        }

        if (isS1)
        {
            smallEyes = new Eyes[3];
            smallEyes[0] = s2;
            smallEyes[1] = s3;
            smallEyes[2] = s4;
        }

        if (!endScreen)
            target = lurch;
        else
            target = nullTarget;


        StartCoroutine("Run");
        StartCoroutine("Size");
    }

    IEnumerator Run()
    {
        bool hasChangedTarget = false;

        while (true)
        {
            if(!endScreen)
            {
                // The flag makes Check start once, even though lurch stays inactive on later
                // frames.
                if (!_lurch.activeInHierarchy && !hasChangedTarget)
                {
                    hasChangedTarget = true;
                    StartCoroutine("Check", nullTarget);
                }
            }

            distanceToTarget = (target.position - eye.position);

            // The pupil can move only radius away from the eye's centre: a target 1 unit away with
            // radius 0.2 gives an offset of length 0.2.
            distanceToTarget = Vector3.ClampMagnitude(distanceToTarget, radius);

            finalPupilPosition = eye.position + distanceToTarget;

            // The pupil keeps its own z, so only x and y follow the target.
            pupil.position = Vector3.Lerp(pupil.position, new Vector3(finalPupilPosition.x, finalPupilPosition.y, pupil.position.z), 5f * Time.deltaTime);

            pupil.localScale = Vector3.Lerp(pupil.localScale, new Vector3(pupilTarg, pupilTarg, 1f), 10f * Time.deltaTime);

            yield return null;
        }
    }

    IEnumerator Size()
    {
        while (true)
        {
            pupilTarg = Random.Range(minSize, maxSize);
            yield return new WaitForSeconds(Random.Range(0.5f, 2f));
        }
    }

    IEnumerator Blink()
    {
        while (true)
        {
            blink.Play();
            yield return new WaitForSeconds(Random.Range(2f, 4f));
        }
    }

    IEnumerator ChangeTarget()
    {
        while (true)
        {
            target = t[Random.Range(0, t.Length)];
            yield return new WaitForSeconds(Random.Range(1.2f, 3.5f));
        }
    }

    public IEnumerator Check(Transform newTarg)
    {
        target = newTarg;

        if(isS1)
        {
            foreach (Eyes s in smallEyes)
            {
                // Each small eye runs its own Check.
                s.StartCoroutine("Check", target);
            }
        }


        while (target.gameObject.activeInHierarchy)
        {
            if (target != lurch)
            {
                // While the target is not lurch, nullTarget jumps to a random point (x from -5 to
                // 5, y from -0.5 to 10) every 0.5 to 2.5 seconds.
                nullTarget.position = new Vector3(Random.Range(-5f, 5f), Random.Range(10f, -0.5f), nullTarget.position.z);
                yield return new WaitForSeconds(Random.Range(0.5f, 2.5f));
            }

            yield return null;
        }
        // This runs only once the target object becomes inactive.
        target = lurch;
    }
}

/*
 * Swings one leg segment between minRot and maxRot: Legs applies the eased speed each frame, and
 * SetSpeed picks a random opposite target at each bound unless a chewing routine holds it. EatMeat
 * and EatLurch override the target to 100 in either direction for a fast bite, and _eatingLurk
 * lets EatLurch take over from EatMeat.
 */
using UnityEngine;
using System.Collections;

public class GrunzelLegSegment : MonoBehaviour {

	public bool isMiddle;
	public bool debug;
    public Monster _monster;
	
	private Transform _transform;
	public float _speed;
	public float minRot;
	public float maxRot;
	public float _speedTarget;
	private float _euler;
	private bool _chewing;
    private bool _eatingLurk;
    private bool _dead;

	void Start() {

		_transform = transform;
		_speed = 0;
		_speedTarget = 5f;

		StartCoroutine("SetSpeed");

		StartCoroutine("Legs");

	}

	IEnumerator Legs() {

        while(_dead == false) {

            if(debug) {

                Debug.Log(_transform.eulerAngles.z);

            }

			// World z rotation mapped into -180 to 180 so it compares with signed bounds.
			_euler = _transform.eulerAngles.z;

			_euler += _speed * Time.deltaTime;

            if(_euler < -180f) {

                _euler += 360f;

            }

            if(_euler > 180f) {

                _euler -= 360f;

            }

			// The same bound gate as the feeler: a step past a bound applies only when the target
			// heads back inside.
			if(((_euler >= maxRot && _speedTarget < 0) || (_euler < maxRot)) && ((_euler <= minRot && _speedTarget > 0) || (_euler > minRot))) {

				_transform.eulerAngles = new Vector3(_transform.eulerAngles.x, _transform.eulerAngles.y, _euler);

			}

			_speed = Mathf.Lerp(_speed, _speedTarget, 5 * Time.deltaTime);

			yield return null;

		}

	}

	public IEnumerator EatMeat() {

		// After 1.3 s, drives the segment down at up to 100 degrees per second until it reaches
		// minRot.
		yield return new WaitForSeconds(1.3f);

		while(_eatingLurk == false && _euler > minRot) {

			_chewing = true;
			_speedTarget = -100f;

			yield return null;

		}

		// EatLurch now owns the target, so the normal speed is not restored here.
		if(_eatingLurk) { yield break; }

		_speedTarget = 5f;
		_chewing = false;

	}

	public IEnumerator EatLurch() {

        _eatingLurk = true;

        yield return null;

		// Drives toward maxRot; once there, clearing _chewing lets SetSpeed choose a target
		// between -5 and -20.
		while(_euler < maxRot) {

			_chewing = true;
			_speedTarget = 100f;

			yield return null;

		}

		_chewing = false;

	}

	IEnumerator SetSpeed() {

		while(true) {

			// While chewing, the bite's target is left alone.
			if(!_chewing) {

				if(_euler >= maxRot) {

					_speedTarget = Random.Range(-5f, -20f);

				}

				else if(_euler <= minRot) {
	
					_speedTarget = Random.Range(5f, 20f);

				}

			}

			yield return null;

		}

	}

}

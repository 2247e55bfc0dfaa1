/*
 * Animates one segment of a jointed feeler through shared flags. Move waits for _out, swings the
 * segment to _outAngle, then once _cont is set jitters it between random bounds while SetSpeed
 * turns it back at each bound, and when _out clears eases it to _inAngle. ChildrenOut sets _out on
 * this segment and its three children, then _cont a second later, so all swing out together before
 * jittering. The segment with _start also moves the detached parent: up to upPoint, bobbing around
 * that height while out, then down to downPoint.
 */
using UnityEngine;
using System.Collections;

public class FrontFeeler : MonoBehaviour {

	public float _speed = 5;
	public float _outAngle;
	public float _inAngle;
	public float _target;
	public float minRot;
	public float maxRot;
	public float upPoint;
	public float downPoint;
	public bool _out;
	
	public Transform c1;
	public Transform c2;
	public Transform c3;
	public Transform c4;

	public Transform _parent;
	
	public FrontFeeler _child1;
	public FrontFeeler _child2;
	public FrontFeeler _child3;
	public bool _start;

	public float _speedTarget;
	private float _euler;
	private float _startSpeed;
	private float upDownMovement;
	private Transform _transform;
	private bool _cont;

	void Start() {

		_transform = transform;

		if(_start) {

			// The root segment detaches its parent from the hierarchy so it can be moved freely in
			// world space.
			_parent.parent = null;

			_parent.position = new Vector3(_parent.position.x, _parent.position.y, -4.5f);

			c1.position = new Vector3(c1.position.x, c1.position.y, -2.449f);
			c2.position = new Vector3(c2.position.x, c2.position.y, -2.449f);
			c3.position = new Vector3(c3.position.x, c3.position.y, -2.449f);
			c4.position = new Vector3(c4.position.x, c4.position.y, -2.449f);

		}

		// Kept so the closing swing can run at a fifth of the starting speed.
		_startSpeed = _speed;

		_euler = _transform.localEulerAngles.z;

		StartCoroutine("Move");

	}

	public IEnumerator Move() {

		while(!_out) {

			yield return new WaitForSeconds(0.1f);

		}

		_target = _outAngle;

		if(_start) {

			StartCoroutine("MoveUp");

		}

		// Swings out until _cont is set, normally one second after ChildrenOut.
		while(!_cont && _out) {

			_euler = Mathf.Lerp(_euler, _target, (_speed * Time.deltaTime));
			_transform.localEulerAngles = new Vector3(_transform.localEulerAngles.x, _transform.localEulerAngles.y, _euler);

			yield return null;

		}

		_speedTarget = _speed;
		// Jitter bounds are 0.5 to 4 degrees either side of where the swing stopped.
		maxRot = _euler + Random.Range(0.5f, 4f);
		minRot = _euler - Random.Range(0.5f, 4f);

		StartCoroutine("SetSpeed");

		while(_out) {

			_euler = _transform.localEulerAngles.z;

			_euler += _speed * Time.deltaTime;

			// A step is applied only inside the bounds or when the target speed points back
			// inside. With maxRot 10 and angle 10.5, a target of -2 lets it move; a target of +3
			// holds it until SetSpeed turns the target negative.
			if(((_euler >= maxRot && _speedTarget < 0) || (_euler < maxRot)) && ((_euler <= minRot && _speedTarget > 0) || (_euler > minRot))) {

				_transform.localEulerAngles = new Vector3(_transform.localEulerAngles.x, _transform.localEulerAngles.y, _euler);

				}

			// Speed eases toward its target, so direction changes are gradual.
			_speed = Mathf.Lerp(_speed, _speedTarget, 5 * Time.deltaTime);

			yield return null;

		}

		_target = _inAngle;
		// Closing swing uses a fifth of the starting speed; at 5 that is 1.
		_speed = _startSpeed / 5;

		if(_start) {

			StartCoroutine("ChildrenIn");

		}

		while(true) {

			_euler = Mathf.Lerp(_euler, _target, _speed * Time.deltaTime);

			_transform.localEulerAngles = new Vector3(_transform.localEulerAngles.x, _transform.localEulerAngles.y, _euler);

			yield return null;

		}
		
	}

	IEnumerator MoveUp() {

		// Rises to upPoint at rate 3 until _cont is set.
		while(!_cont) {

			_parent.position = Vector3.Lerp(_parent.position, new Vector3(_parent.position.x, upPoint, _parent.position.z), (3 * Time.deltaTime));
			yield return null;

		}

		StartCoroutine("UpDownMove");

		while(_out) {

			_parent.position = Vector3.Lerp(_parent.position, new Vector3(_parent.position.x, upDownMovement, _parent.position.z), (0.6f * Time.deltaTime));

			yield return null;

		}

		while(true) {

			_parent.position = Vector3.Lerp(_parent.position, new Vector3(_parent.position.x, downPoint, _parent.position.z), (3 * Time.deltaTime));
			yield return null;

		}

	}

	IEnumerator UpDownMove() {

		// The bob centres on the height reached when bobbing starts, not on upPoint.
		float _y = _parent.position.y;

		while(_out) {

			// A new target within 0.7 units of that height is picked every 0.5 to 1.5 s.
			upDownMovement = _y + Random.Range(-0.7f, 0.7f);

			yield return new WaitForSeconds(Random.Range(0.5f, 1.5f));

		}

	}

	IEnumerator SetSpeed() {

		while(_out) {

				// At the top bound the target turns negative (between -1 and -5), at the bottom
				// positive (1 to 5).
				if(_euler >= maxRot) {

					_speedTarget = Random.Range(-1f, -5f);

				}

				else if(_euler <= minRot) {

					_speedTarget = Random.Range(1f, 5f);

				}

			yield return null;

		}

	}

	void ChildrenIn() {

		_out = false;
		_child1._out = false;
		_child2._out = false;
		_child3._out = false;

	}

	IEnumerator ChildrenOut() {

		_out = true;
		_child1._out = true;
		_child2._out = true;
		_child3._out = true;

		yield return new WaitForSeconds(1f);

		_cont = true;
		_child1._cont = true;
		_child2._cont = true;
		_child3._cont = true;

	}

}

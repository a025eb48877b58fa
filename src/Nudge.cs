/*
 * Pushes an object a fixed Distance in a given direction and eases it back to where it started.
 * Push only stores the direction and a flag; Update's state machine acts on it. IDLE captures the
 * origin and heads out. MOVING_OUT eases towards the target. MOVING_BACK eases home and snaps to
 * the origin on arrival. A Push while moving retargets from the same origin, so repeated pushes
 * never make the object drift.
 */
using UnityEngine;

public class Nudge : MonoBehaviour 
{
	public float Distance = 1f;
	public float Speed = 1f;
	public float ReturnSpeed = 1f;

	private Vector3 _origin;
	private Vector3 _target;
	private Vector3 _direction;

	private enum STATE
	{
		LIMBO,		
		IDLE,
		MOVING_OUT,
		MOVING_BACK
	}

	private STATE _state;
	private bool _push;

	private void Start()
	{

	}

	[ContextMenu("NUDGE")]
	private void Test()
	{
		Push(new Vector3(1f, 0f, 0f));
	}

	public void Push(Vector3 direction)
	{
		_push = true;
		_direction = direction;
	}

	private void Update()
	{
		switch (_state)
		{
			case STATE.LIMBO:
				// The first frame only enters IDLE, so a Push made before then is handled one
				// frame later.
				_state = STATE.IDLE;
				break;

			case STATE.IDLE:
				if (_push)
				{
					_push = false;
					_origin = transform.position;
					ChangeState(STATE.MOVING_OUT);
				}
				break;				

			case STATE.MOVING_OUT:
				if (_push)
				{
					_push = false;
					ChangeState(STATE.MOVING_OUT);
				}
				else
				{
					// Lerp by Speed × deltaTime covers that fraction of the remaining gap each
					// frame. For example, Speed 1 at 60 fps closes about 1/60 of the gap per
					// frame.
					transform.position = Vector3.Lerp(transform.position, _target, Speed * Time.deltaTime);					
					
					if (Vector3.Distance(transform.position, _target) < 0.1f)
					{
						ChangeState(STATE.MOVING_BACK);
					}
				}				
				break;
			
			case STATE.MOVING_BACK:
				if (_push)
				{
					_push = false;
					ChangeState(STATE.MOVING_OUT);
				}
				else
				{
					transform.position = Vector3.Lerp(transform.position, _origin, ReturnSpeed * Time.deltaTime);					
					
					// The return uses a tighter 0.01 threshold than the 0.1 going out, because
					// IDLE then snaps exactly to the origin.
					if (Vector3.Distance(transform.position, _origin) < 0.01f)
					{
						ChangeState(STATE.IDLE);
					}
				}				
				break;
		}
	}

	private void ChangeState(STATE newState)
	{
		switch (newState)
		{
			case STATE.IDLE:
				transform.position = _origin;
				break;

			case STATE.MOVING_OUT:
				// A zero direction normalises to zero, so the target equals the origin and the
				// object simply returns.
				_target = _origin + (_direction.normalized * Distance);
				break;
		}

		_state = newState;
	}
}

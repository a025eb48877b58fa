/*
 * Plays a one-shot life-lost effect. After Go, the next Update records the start position and
 * jitters the object for ShakeTime seconds. It then turns its local y rotation towards 90° and
 * stops in DONE, which never exits, so later Go calls do nothing. IgnoreTimeScale picks unscaled
 * time, which keeps the effect running while the game is paused.
 */
using UnityEngine;

public class LifeLostAnimation : MonoBehaviour 
{
	public float ShakeTime = 1f;

	private enum STATES
	{
		LIMBO,
		SHAKING,
		ROTATING,
		DONE
	}

	private STATES _state;

	private Vector3 _startPos;
	private Vector3 _targetRotation;

	private float _timeToStopShaking;
	
	private bool _go;
	private bool _shake;
	
	public bool IgnoreTimeScale = true;
	
	private float _time, _deltaTime;
	
	public void Go()
	{
		_go = true;
	}
	
	private void Start () 
	{
	}

	private void Update()
	{
		if(IgnoreTimeScale)
		{
			_time = Time.unscaledTime;
			_deltaTime = Time.unscaledDeltaTime;
		}
		else
		{
			_time = Time.timeSinceLevelLoad;
			_deltaTime = Time.deltaTime;
		}
		
		switch (_state)
		{
			case STATES.LIMBO:
				if (_go == true)
				{
					_go = false;
					_startPos = transform.position;
					_timeToStopShaking = _time + ShakeTime;
					_shake = true;
					_state = STATES.SHAKING;
				}
				break;

			case STATES.SHAKING:
				
				if (_time < _timeToStopShaking)
				{
					if (_shake)
					{
						transform.Translate(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), Space.Self);
					}
					else
					{
						transform.position = _startPos;
					}

					// Alternating frames jitter and then snap back, so the object never drifts
					// from _startPos.
					_shake = !_shake;
				}
				else
				{
					transform.position = _startPos;
					_targetRotation = transform.localRotation.eulerAngles;
					_targetRotation.y = 90f;
					_state = STATES.ROTATING;
				}
				
				break;
				
			case STATES.ROTATING:
				
				// Eases a fixed fraction of the remaining angle each frame. At 60 fps, 10/60 ≈ 17%
				// per frame.
				Vector3 rotationVector = Vector3.Lerp(transform.localRotation.eulerAngles, _targetRotation, _deltaTime * 10f);
				transform.localRotation = Quaternion.Euler(rotationVector);
				
				// Treated as finished within 1° of the target, leaving the last step unsnapped.
				if (Mathf.Abs(rotationVector.y - 90f) < 1f)
				{
					_state = STATES.DONE;
				}
				
				break;

			case STATES.DONE:
				break;
		}
	}
}

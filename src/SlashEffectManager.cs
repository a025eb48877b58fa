/*
 * Shows a slash graphic at a requested spot, turned to the swipe direction, for TimeVisible
 * seconds of unscaled time, so time-scale changes don't shorten it. Slash only stores the request
 * and Update applies it on the next frame. A new slash while visible moves the graphic and
 * restarts the timer.
 */
using UnityEngine;

public class SlashEffectManager : MonoBehaviour
{
	public float TimeVisible = 0.5f;

	bool _set;
	Vector3 _start;
	Vector3 _end;
	Vector3 _center;
	
	Renderer _renderer;

	float _timeToHide;

	enum STATE
	{
		LIMBO,
		IDLE,
		VISIBLE,
	}
	STATE _state;

	public void Slash(Vector3 center, Vector3 start, Vector3 end)
	{
		_set = true;
		_start = start;
		_end = end;
		_center = center;
	}

	// Update is called once per frame
	void Update()
	{
		switch (_state)
		{
			// LIMBO is the enum's default value, so the first Update fetches the renderer and
			// hides it before any slash can show.
			case STATE.LIMBO:
				_renderer = GetComponent<Renderer>();
				_renderer.enabled = false;
				_state = STATE.IDLE;
				break;
			case STATE.IDLE:
				if (_set)
				{
					_set = false;

					Relocate();

					_state = STATE.VISIBLE;
				}
				break;
			case STATE.VISIBLE:
				if (_set)
				{
					_set = false;
					Relocate();
				}
				else if (Time.unscaledTime >= _timeToHide)
				{
					_renderer.enabled = false;
					_state = STATE.IDLE;
				}
				break;
			default:
				break;
		}
	}

	void Relocate()
	{
			Vector3 spriteCenter = (_start + _end) / 2.0f;
			// The swipe direction in degrees; for example a swipe up and to the right at 45 degrees
			// gives 0 after the 45 offset.
			float angle = (Mathf.Atan2((_end - _start).y, (_end - _start).x) * 180) / Mathf.PI;
			angle = angle - 45;
			
			
			_center.z -= 0.4f;
			transform.position = _center;
			transform.localRotation = Quaternion.identity;
			transform.Rotate(new Vector3(0,0,1), angle);

			_timeToHide = Time.unscaledTime + TimeVisible;
			_renderer.enabled = true;
	}
}

/*
 * Turns the touch messages delivered by SendMessage into OnDown and OnUp events, handled in the
 * next Update. A release only counts after a press: it plays the click sound and raises OnUp,
 * while a leave returns to UP silently.
 */
using UnityEngine;

public class PDTouch : MonoBehaviour
{
	public event System.Action OnDown;
	public event System.Action OnUp;

	enum enSTATES
	{
		UP,
		DOWN,
	}

	enSTATES _state = enSTATES.UP;
	bool _up;
	bool _down;
	bool _leave;

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		switch (_state)
		{
			case enSTATES.UP:
				if (_down)
				{
					// Stale up or leave flags set before this press are dropped here.
					_down = false;
					_up = false;
					_leave = false;
					if (OnDown != null)
						OnDown();
					_state = enSTATES.DOWN;
				}
				break;
			case enSTATES.DOWN:
				if (_up || _leave)
				{
					if (_up)
					{
						SoundManager.Play(SoundManager.SOUND.CLICK);

						if (OnUp != null)
							OnUp();
					}
					_up = false;
					_leave = false;
					_down = false;
					_state = enSTATES.UP;
				}
				break;
			default:
				break;
		}
	}

	void OnPDTouchDown() { _down = true; }
	void OnPDTouchUp() { _up = true; }
	void OnPDTouchLeave() { _leave = true; }
}

/*
 * Drives a pooled object through initializing, sleeping, waking, spawned and paused states,
 * calling virtual hooks that subclasses override. Init runs once, Wake on a wake-up event, GetUp
 * on the next frame, OnUpdate on each spawned frame, and Sleep on a die event, which raises
 * OnSleep. WakeUp and Die queue events for the next Update, and Pause and Resume set flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnableObject : MonoBehaviour
{
	enum EVENT
	{
		NONE,
		WAKE_UP,
		DIE,
	}
	List<EVENT> _eventList = new List<EVENT>();

	bool _pause;
	bool _resume;

	enum STATE
	{
		INITIALIZING,
		SLEEPING,
		WAKING_UP,
		SPAWNED,
		PAUSED,
	}
	[SerializeField]
	STATE _state;
	[SerializeField]
	STATE _resumeState;

	public System.Action<SpawnableObject> OnSleep;
	
	void AddEvent(EVENT newEvent)
	{
		// Events raised while paused are dropped, not deferred.
		if (_state == STATE.PAUSED)
			return;

		_eventList.Add(newEvent);
	}

	public bool IsSleeping() { return _state == STATE.SLEEPING; }

	[ContextMenu("WAKE UP")]
	public void WakeUp() { AddEvent(EVENT.WAKE_UP); }
	public void Die() { AddEvent(EVENT.DIE); }
	public void Pause() { _pause = true; }
	public void Resume() { _resume = true; }

	// Update is called once per frame
	void Update()
	{
		EVENT newEvent = EVENT.NONE;
		// Only the most recent event is acted on; older ones stay until a state change clears the
		// list.
		if (_eventList.Count > 0)
		{
			newEvent = _eventList[_eventList.Count - 1];
		}

		switch (_state)
		{
			// This case ignores _pause, so a pause raised now takes effect once the object is
			// SLEEPING.
			case STATE.INITIALIZING:
				Init();
				ChangeState(STATE.SLEEPING);
				break;
			case STATE.SLEEPING:
				if (_pause)
				{
					ChangeState(STATE.PAUSED);
				}
				else
				{
					switch (newEvent)
					{
						case EVENT.WAKE_UP:
							Wake();
							ChangeState(STATE.WAKING_UP);
							break;
						default:
							break;
					}
				}
				break;
			case STATE.WAKING_UP:
				if (_pause)
				{
					ChangeState(STATE.PAUSED);
				}
				else
				{
					GetUp();
					ChangeState(STATE.SPAWNED);
				}
				break;
			case STATE.SPAWNED:
				if (_pause)
				{
					ChangeState(STATE.PAUSED);
				}
				else if (newEvent == EVENT.DIE)
				{
					Sleep();
					ChangeState(STATE.SLEEPING);
				}
				else
				{
					OnUpdate();
				}
				break;
			case STATE.PAUSED:
				if (_resume)
				{
					_resume = false;
					OnResume();
					ChangeState(_resumeState);
				}
				break;
			default:
				break;
		}
	}

	void ChangeState(STATE newState)
	{
		// Events survive leaving INITIALIZING or PAUSED and entering PAUSED. So a WakeUp made
		// before the first Update still wakes the object, and a Die queued before a pause is
		// handled after resume.
		bool clearEvents = true;
		switch (_state)
		{
			case STATE.INITIALIZING:
				clearEvents = false;
				break;
			case STATE.SLEEPING:
				break;
			case STATE.WAKING_UP:
				break;
			case STATE.SPAWNED:
				break;
			case STATE.PAUSED:
				clearEvents = false;
				break;
		}
		
		switch (newState)
		{
			case STATE.PAUSED:
				// Force clear pause flag.
				_pause = false;
				
				// So it doesn't clear current events.
				clearEvents = false;
				
				_resumeState = _state;
				OnPause();
				break;
			case STATE.SLEEPING:
				break;
			case STATE.WAKING_UP:
				break;
			case STATE.SPAWNED:
				break;
			default:
				break;
		}

		if (clearEvents)
			_eventList.Clear();

		_state = newState;
	}

	protected virtual void Init()
	{
	}

	protected virtual void Wake()
	{
	}

	protected virtual void GetUp()
	{
	}

	protected virtual void Sleep()
	{
		if (OnSleep != null)
			OnSleep(this);
	}

	protected virtual void OnUpdate()
	{
	}

	protected virtual void OnPause()
	{
	}

	protected virtual void OnResume()
	{
	}
}

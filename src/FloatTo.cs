/*
 * Moves an object from where it stood on its first Update toward _target, can hold it there, and
 * then snaps or eases it back to the start. Update runs a state machine whose moves mostly go
 * through ChangeState, which resets the position on entering MOVING_TO and sets the hold deadline
 * on entering HOLDING. Go sets a reset flag that the current state reads on its next frame to
 * restart the run. DismemberZombie sets _target on its score popups right after creating them.
 */
using UnityEngine;

public class FloatTo : MonoBehaviour
{
    [SerializeField]
    private float _floatSpeed;
    [SerializeField]
    public Vector3 _target;

    public bool IgnoreTimeScale = true;
    public bool GoAtStart = true;

    public bool StayAtTarget = true;
    public float HoldTime = 1f;
    public bool JumpBack = true;

    float _time;
    float _timeToMoveBack;
    bool _reset;
    Vector3 _startPos;

    enum STATE { LIMBO, MOVING_TO, HOLDING, MOVING_BACK, IDLE };
    [SerializeField]
    STATE _state;

    [ContextMenu("GO")]
    public void Go()
    {
        _reset = true;
    }

    void Update()
    {
        switch (_state)
        {
            case STATE.LIMBO:
                {
                    // The start point is fixed here, so anything placing the object must do so
                    // before its first frame.
                    _startPos = transform.position;

                    if (GoAtStart)
                    {
                        ChangeState(STATE.MOVING_TO);
                    }
                    else
                    {
                        // Set directly rather than through ChangeState, so the object stays where
                        // it is until Go.
                        _state = STATE.IDLE;
                    }
                }
                break;

            case STATE.IDLE:
                {
                    if(_reset)
                    {
                        _reset = false;
                        ChangeState(STATE.MOVING_TO);
                    }
                }
                break;

            case STATE.MOVING_TO:
                {
                    if (_reset)
                    {
                        _reset = false;
                        // A reset during the move only snaps back to the start and keeps moving
                        // toward the target.
                        transform.position = _startPos;
                    }
                    else if (Vector3.Distance(_target, transform.position) < 0.1f)
                    {
                        ChangeState(STATE.HOLDING);
                    }
                    else
                    {
                        if (IgnoreTimeScale)
                        {
                            _time = Time.unscaledDeltaTime;
                        }
                        else
                        {
                            _time = Time.deltaTime;
                        }

                        // Each frame moves the fraction speed × time of the remaining offset, so
                        // the motion eases out: at _floatSpeed 5 and 0.02 s per frame, that is 10%
                        // of the gap. It stops within 0.1 units.
                        transform.Translate((_target - transform.position) * _floatSpeed * _time, Space.World);
                    }
                }
                break;

            case STATE.HOLDING:
                {
                    if (_reset)
                    {
                        _reset = false;
                        ChangeState(STATE.MOVING_TO);
                    }
                    else if (StayAtTarget == false)
                    {
                        if (IgnoreTimeScale)
                        {
                            _time = Time.unscaledTime;
                        }
                        else
                        {
                            _time = Time.timeSinceLevelLoad;
                        }

                        // _timeToMoveBack was taken from the same clock in ChangeState, so both
                        // modes compare like with like.
                        if (_time >= _timeToMoveBack)
                        {
                            _state = STATE.MOVING_BACK;
                        }
                    }
                }
                break;

            case STATE.MOVING_BACK:
                {
                    if (_reset)
                    {
                        _reset = false;
                        transform.position = _startPos;
                        ChangeState(STATE.MOVING_TO);
                    }
                    else
                    {
                        if (JumpBack)
                        {
                            // JumpBack snaps to the start and goes idle until the next Go.
                            transform.position = _startPos;
                            ChangeState(STATE.IDLE);

                        }
                        else
                        {
                            if (IgnoreTimeScale)
                            {
                                _time = Time.unscaledDeltaTime;
                            }
                            else
                            {
                                _time = Time.deltaTime;
                            }

                            // Without JumpBack, the object eases toward the start and stays in
                            // this state until Go.
                            transform.Translate((_startPos - transform.position) * _floatSpeed * _time, Space.World);
                        }
                    }
                }
                break;
        }
    }

    void ChangeState(STATE newState)
    {
        switch (newState)
        {
            case STATE.MOVING_TO:
                {
                    transform.position = _startPos;
                }
                break;

            case STATE.HOLDING:
                {
                    if (IgnoreTimeScale)
                    {
                        // Sets the hold deadline: with HoldTime 1 and an unscaled time of 12.5 on
                        // arrival, moving back starts once unscaled time reaches 13.5.
                        _time = Time.unscaledTime;
                    }
                    else
                    {
                        _time = Time.timeSinceLevelLoad;
                    }

                    _timeToMoveBack = _time + HoldTime;
                }
                break;
        }

        _state = newState;
    }
}

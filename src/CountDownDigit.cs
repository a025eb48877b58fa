/*
 * Animates one countdown digit. It rises from y −2 to y 0, stays for DisplayTime seconds, then
 * rises toward y 2 and hides, and goes back to waiting for the next Go, so it can be replayed.
 * Showing and hiding toggle the child objects while the root stays active, which keeps Update
 * running. OnMovingOut is raised as the display time ends, before the move out begins.
 */
using UnityEngine;

public class CountDownDigit : MonoBehaviour
{
    public float Speed = 1f;
    public float DisplayTime = 1f;

    float _startY = -2f;
    float _middleY = 0f;
    float _endY = 2f;

    Vector3 _targetPos = Vector3.zero;

    float _timeToMoveOut;

    public delegate void MovingOut();
    public MovingOut OnMovingOut;

    Transform[] _children;

    enum STATES { LIMBO, WAITING, MOVING_IN, DISPLAYING, MOVING_OUT, DONE };
    STATES _state;

    bool _go;

    [ContextMenu("GO")]
    public void Go()
    {
        _go = true;
    }

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        switch (_state)
        {
            case STATES.LIMBO:
                {
                    // The true argument also finds inactive children; the result includes this
                    // object's own transform, which Prepare and Hide skip.
                    _children = GetComponentsInChildren<Transform>(true);
                    Hide();
                    _state = STATES.WAITING;
                }
                break;

            case STATES.WAITING:
                {
                    // A Go that arrives before the first frame is kept in the flag and acted on
                    // here.
                    if (_go)
                    {
                        _go = false;

                        Prepare();
                        _state = STATES.MOVING_IN;
                    }
                }
                break;

            case STATES.MOVING_IN:
                {
                    // Lerp with factor Speed × deltaTime covers that fraction of the remaining
                    // distance each frame, so the approach slows as it nears. At Speed 1 and 60
                    // frames a second, each frame covers about 1.7%, and getting within 0.01 of y
                    // 0 from y −2 takes about 5 seconds.
                    transform.position = Vector3.Lerp(transform.position, _targetPos, Speed * Time.deltaTime);

                    if (Mathf.Abs(transform.position.y - _middleY) < 0.01f)
                    {
                        _timeToMoveOut = Time.timeSinceLevelLoad + DisplayTime;
                        _state = STATES.DISPLAYING;
                    }
                }
                break;

            case STATES.DISPLAYING:
                {
                    if (Time.timeSinceLevelLoad >= _timeToMoveOut)
                    {
                        if (OnMovingOut != null)
                        {
                            OnMovingOut();
                        }

                        _targetPos.y = _endY;
                        _state = STATES.MOVING_OUT;
                    }
                }
                break;

            case STATES.MOVING_OUT:
                {
                    transform.position = Vector3.Lerp(transform.position, _targetPos, Speed * Time.deltaTime);

                    // The wider 0.5 tolerance ends the move out well before the slowing approach
                    // gets close to y 2.
                    if (Mathf.Abs(transform.position.y - _endY) < 0.5f)
                    {
                        _timeToMoveOut = Time.timeSinceLevelLoad + DisplayTime;
                        Hide();
                        _state = STATES.WAITING;
                    }
                }
                break;
        }
	}

    void Prepare()
    {
        Vector3 pos = transform.position;
        _targetPos = pos;
        _targetPos.y = _middleY;
        pos.y = _startY;
        transform.position = pos;

        for (int i = 0; i < _children.Length; i++)
        {
            if( _children[i] != transform)
            {
                _children[i].gameObject.SetActive(true);
            }
        }
    }

    void Hide()
    {
        for (int i = 0; i < _children.Length; i++)
        {
            if (_children[i] != transform)
            {
                _children[i].gameObject.SetActive(false);
            }
        }
    }
}

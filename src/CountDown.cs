/*
 * Plays a row of countdown digits one after another and reports when the last one has finished.
 * Update runs a state machine: the first frame subscribes to each CountDownDigit's moving-out
 * event, and Go arms the start. From then on, each digit's move-out starts the next digit, so a
 * new digit enters while the previous one leaves. OnDone fires after every digit has been started
 * and the last one has begun leaving.
 */
using UnityEngine;

public class CountDown : MonoBehaviour
{
    #region Enums
    enum STATES { PREPARE, INITIALIZED, MOVING_IN, DONE };
    #endregion

    public delegate void Done();
    public Done OnDone;

    [SerializeField]
    private GameObject[] _objects;
    private int _currentObject;

    STATES _state;
    bool _activateDigit;
    bool _go;

    public void Go()
    {
        _go = true;
    }

    void OnMovedOut()
    {
        _activateDigit = true;
    }

    void Prepare()
    {
        for (int i = 0; i < _objects.Length; i++)
        {
            _objects[i].GetComponent<CountDownDigit>().OnMovingOut += OnMovedOut;
        }
    }

    void OnDestroy()
    {
        for (int i = 0; i < _objects.Length; i++)
        {
            _objects[i].GetComponent<CountDownDigit>().OnMovingOut -= OnMovedOut;
        }
    }

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
	    switch(_state)
        {
            case STATES.PREPARE:
                {
                    Prepare();
                    _state = STATES.INITIALIZED;
                }
                break;

            case STATES.INITIALIZED:
                {
                    if (_go)
                    {
                        _go = false;
                        _activateDigit = true;
                        _state = STATES.MOVING_IN;
                    }
                }
                break;

            case STATES.MOVING_IN:
                {
                    if(_activateDigit)
                    {
                        _activateDigit = false;

                        // With three digits, indices 0, 1 and 2 are started; the fourth
                        // activation, raised when digit 2 starts moving out, finds index 3 and
                        // finishes.
                        if (_currentObject >= _objects.Length)
                        {
                            if (OnDone != null)
                            {
                                OnDone();
                            }

                            _state = STATES.DONE;
                        }
                        else
                        {
                            _objects[_currentObject].GetComponent<CountDownDigit>().Go();
                        }

                        _currentObject++;
                    }
                }
                break;
        }
	}
}

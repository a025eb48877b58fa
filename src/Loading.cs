/*
 * Waits Delay seconds after this scene loads, then loads LevelToLoad asynchronously. Both are
 * static, so they can be set before this scene opens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Loading : MonoBehaviour
{
    public static string LevelToLoad = "game";
    public static float Delay;
    float _timeToGo;

    enum STATE { LIMBO, DELAYING, LOADING };
    STATE _state;
	
	// Update is called once per frame
	void Update ()
    {
	    switch(_state)
        {
            case STATE.LIMBO:
                _timeToGo = Time.timeSinceLevelLoad + Delay;
                _state = STATE.DELAYING;
                break;

            case STATE.DELAYING:
                if(Time.timeSinceLevelLoad >= _timeToGo)
                {
                    StartCoroutine("Load");
                    // No case matches LOADING, so the load starts only once.
                    _state = STATE.LOADING;
                }
                break;
        }
	}

    IEnumerator Load()
    {
        yield return Application.LoadLevelAsync(LevelToLoad);

    }
}

/*
 * Shows a debug overlay with the frame rate over five-frame windows, how many windows fell below
 * 25 FPS, and an average over up to about 1000 frames. All of it uses unscaled time, so the time
 * scale does not affect it.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{
    float _timeStart;
    int _frames;
    float _fps;
    float _time;

    int _framesBelow;

    [SerializeField]
    int _totalFrames;
    float _totalTime;

    GUIStyle _style;
	
	// Use this for initialization
	void Start ()
    {
        _frames = 0;
        _timeStart = Time.unscaledTime;
        _time = 0;

        _style = new GUIStyle("button");
    }
	
	// Update is called once per frame
	void Update ()
    {
        _frames++;
        _totalFrames++;

        _time += Time.unscaledDeltaTime;
        _totalTime += Time.unscaledDeltaTime;

        if (_frames >= 5)
        {
            // For example, 5 frames in 0.25 s give 20 FPS, which adds one to the low count.
            _fps = _frames / _time;

            if (_fps < 25)
            {
                _framesBelow++;
            }

            _frames = 0;
            _time = 0;
        }

        if(_totalFrames >1000)
        {
            // Restarts the average from the current frame alone.
            _totalFrames = 1;
            _totalTime = Time.unscaledDeltaTime;
        }
	}

    void OnGUI()
    {
        GUILayout.BeginArea(new Rect(0, 0, 200, 100), _style);

        GUI.color = Color.black;

        GUI.Label(new Rect(0, 0, 80, 20), "FPS:" + _fps);
        GUI.Label(new Rect(0, 30, 200, 20), "Drops below 30 FPS: " + _framesBelow);
        GUI.Label(new Rect(0, 60, 200, 20), "AVERAGE FPS:" + (_totalFrames / _totalTime));

        GUILayout.EndArea();
    }
}

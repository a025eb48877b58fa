/*
 * Moves the object by _floatSpeed units per second along its own axes, by default on unscaled time
 * so it still moves while the time scale is zero.
 */
using UnityEngine;

public class FloatUp : MonoBehaviour
{
    [SerializeField]
    private Vector3 _floatSpeed;

    public bool IgnoreTimeScale = true;

    float _time;

    // Use this for initialization
    void Start()
    {

    }
    
    void Update()
    {
        if(IgnoreTimeScale)
        {
            _time = Time.unscaledDeltaTime;
        }
        else
        {
            _time = Time.deltaTime;
        }

        transform.Translate(_floatSpeed * _time);
    }
}

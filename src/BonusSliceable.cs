/*
 * A sliceable bonus object that blinks its renderer for about one second, then stays visible and
 * collidable for seven seconds before it destroys itself. Slice only sets a flag, and the next
 * Update in the awake state turns that flag into scoring, effects, a sound and destruction. A
 * slice flagged before waking is therefore handled on the first awake frame. Each deadline check
 * first re-reads either unscaled time or time since level load, depending on IgnoreTimeScale. The
 * score manager is looked up once by scene object name, and all scoring is skipped when it is
 * missing.
 */
using Ixrito.RightSlice;
using UnityEngine;

public class BonusSliceable : MonoBehaviour, ISliceable
{
    private enum STATE
    {
        WAKING,
        AWAKE,
        DESTROYED
    }

    /// <summary>
    /// Seconds of blinking before the object turns solid and collidable.
    /// </summary>
    private float _wakeTime = 1;

    private float _blinkTime = 0.1f;

    private float _lifeTime = 7;

    private float _timeToWake;

    private float _timeToBlink;

    private float _timeToDie;

    /// <summary>
    /// Unscaled time keeps the blinking and the lifetime running when the time scale is slowed or
    /// zero; otherwise time since level load is used.
    /// </summary>
    public bool IgnoreTimeScale = true;

    private bool _sliced = false;

    private Renderer _renderer;

    private Collider _collider;

    public GameObject HitPrefab;

    public GameObject MissPrefab;

    private ScoreManager _scoreManager;

    /// <summary>
    /// Latest clock reading, in the same clock as every deadline below; it is refreshed before each
    /// deadline comparison.
    /// </summary>
    private float _time;

    private STATE _state = STATE.WAKING;

    void Start()
    {
        if (IgnoreTimeScale)
        {
            _time = Time.unscaledTime;
        }
        else
        {
            _time = Time.timeSinceLevelLoad;
        }

        // Example: unscaled time 20 sets waking at 21 and the first blink toggle at 20.1.
        _timeToWake = _time + _wakeTime;
        _timeToBlink = _time + _blinkTime;
        _renderer = GetComponent<Renderer>();
        _collider = GetComponent<Collider>();

        // The field is private and unserialized, so it is always null here and the lookup always
        // runs; if no object has that name, it stays null.
        if (_scoreManager == null)
        {
            GameObject obj = GameObject.Find("ScoreManager");
            if (obj != null)
            {
                _scoreManager = obj.GetComponent<ScoreManager>();
            }
        }
    }
    
    void Update()
    {
        switch (_state)
        {
            case STATE.WAKING:

                if (IgnoreTimeScale)
                {
                    _time = Time.unscaledTime;
                }
                else
                {
                    _time = Time.timeSinceLevelLoad;
                }

                // Waking takes priority over blinking: at the deadline the renderer is forced on
                // whatever the blink phase, and the seven-second lifetime starts from this frame.
                if (_time >= _timeToWake)
                {
                    _renderer.enabled = true;
                    _collider.enabled = true;
                    _timeToDie = _time + _lifeTime;
                    _state = STATE.AWAKE;
                }
                else if (_time >= _timeToBlink)
                {
                    // Toggling every 0.1 s gives about ten flips before waking.
                    _renderer.enabled = !_renderer.enabled;
                    _timeToBlink = _time + _blinkTime;
                }

                break;

            case STATE.AWAKE:

                if (_sliced)
                {
                    _sliced = false;
                    // The state changes before Destroy, which only takes effect at the end of the
                    // frame, so this block runs once.
                    _state = STATE.DESTROYED;

                    if (_scoreManager != null)
                    {
                        // A positive multiplier sends a hit effect toward the multiplier's
                        // position and doubles it, while zero or less only spawns the miss effect.
                        // In both cases one point is submitted and the gold bone count rises.
                        if (_scoreManager.Multiplier > 0)
                        {
                            if (HitPrefab != null)
                            {
                                FloatTo floatTo = Instantiate(HitPrefab, transform.position, Quaternion.identity).GetComponentInChildren<FloatTo>();
                                floatTo._target = _scoreManager.GoldLimbMultiplierTargetPos.transform.position;
                            }
                            _scoreManager.DoubleMultiplier();
                        }
                        else
                        {
                            if (MissPrefab != null)
                            {
                                Instantiate(MissPrefab, transform.position, Quaternion.identity);
                            }
                        }

                        _scoreManager.SubmitScore(1);
                        _scoreManager.IncreaseGoldBoneCount();
                    }                    

                    SoundManager.Play(SoundManager.SOUND.GOLD_BONE_HIT);

                    Destroy(gameObject);
                }
                else
                {
                    if (IgnoreTimeScale)
                    {
                        _time = Time.unscaledTime;
                    }
                    else
                    {
                        _time = Time.timeSinceLevelLoad;
                    }

                    // An unsliced object expires seven seconds after it wakes.
                    if (_time >= _timeToDie)
                    {
                        Destroy(gameObject);
                    }
                }

                break;
        }
    }

    /// <summary>
    /// Only records the hit. The slice geometry is ignored, and all handling waits for Update in
    /// the awake state.
    /// </summary>
    public void Slice(Vector3 nearStart, Vector3 nearEnd, Vector3 farStart, Vector3 farEnd)
    {
        _sliced = true;
    }
}

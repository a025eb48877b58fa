/*
 * Steps through the child waves in order as a per-frame state machine. Go, Stop, Pause and Resume
 * only set flags that Update consumes later, each in the state that reads it: Go in IDLE, Stop and
 * Pause while riding a wave, Resume while paused. The first Update collects the waves, and a Go
 * sent before then is kept until IDLE reads it. While riding, the wave's Spawn runs every frame
 * until its Duration passes, unless it loops. An optional delay follows before the next wave, and
 * after the last wave the manager stays in DONE.
 */
using UnityEngine;

public class WaveManager : MonoBehaviour
{
    private enum STATE
    {
        LIMBO,
        IDLE,
        PREPARING_NEXT_WAVE,
        RIDING_WAVE,
        WAITING,
        DONE,
        PAUSED
    }
    
    [SerializeField]
    private Wave[] _waves;

    [SerializeField]
    private SpawnerManager _targetSpawner;

    [SerializeField]
    private SpawnerManager _decoySpawner;

    [SerializeField]
    private SpawnerManager _powerUpSpawner;
    
    private int _totalWaves;
    
    public int _currentWaveIndex;

    private Wave _currentWave;

    /// <summary>
    /// Holds the end of the current wave and, while WAITING, the end of the post-wave delay.
    /// </summary>
    private float _timeToMoveToNextWave;

    private bool _go = false;

    private bool _stop = false;

    private bool _pause = false;

    private bool _resume = false;

    private STATE _state = STATE.LIMBO;

    public void Go()
    {        
        Debug.Log("GO!" + gameObject.name);
        _go = true;
    }
    
    public void Stop()
    {
        _stop = true;
    }

    public void Pause()
    {
        _pause = true;
    }

    public void Resume()
    {
        _resume = true;
    }

    private void PauseSpawners()
    {
        // The target spawner is required; the decoy and power-up spawners are optional.
        _targetSpawner.Pause();
        if (_decoySpawner != null)
        {
            _decoySpawner.Pause();
        }
        if (_powerUpSpawner != null)
        {
            _powerUpSpawner.Pause();
        }
    }

    private void ResumeSpawners()
    {
        _targetSpawner.Resume();
        if (_decoySpawner != null)
        {
            _decoySpawner.Resume();
        }
        if (_powerUpSpawner != null)
        {
            _powerUpSpawner.Resume();
        }
    }
    
    void Start()
    {
        
    }
    
    void Update()
    {
        switch (_state)
        {
            case STATE.LIMBO:
                // Only active child waves are collected.
                _waves = gameObject.GetComponentsInChildren<Wave>();
                _totalWaves = _waves.Length;
                _currentWaveIndex = 0;
                _state = STATE.IDLE;
                break;

            case STATE.IDLE:
                if (_go)
                {
                    _go = false;
                    _state = STATE.PREPARING_NEXT_WAVE;
                }
                break;

            case STATE.PREPARING_NEXT_WAVE:
                // With zero waves, Go leads straight to DONE.
                if (_currentWaveIndex >= _totalWaves)
                {
                    _state = STATE.DONE;
                }
                else
                {
                    _currentWave = _waves[_currentWaveIndex];
                    // Example: a wave started at level time 30 with Duration 20 runs until 50.
                    _timeToMoveToNextWave = _currentWave.Duration + Time.timeSinceLevelLoad;
                    _currentWave.Setup();
                    _state = STATE.RIDING_WAVE;
                }
                break;

            case STATE.RIDING_WAVE:
                // Stop is checked before Pause, so a frame with both ends the run. Flags set in
                // other states wait until a state reads them; a Pause sent while WAITING pauses
                // the next wave on its first riding frame.
                if (_stop)
                {
                    _stop = false;
                    _state = STATE.DONE;
                }
                else if (_pause)
                {
                    _pause = false;
                    // Pausing affects only the spawners and the wave's Spawn calls. Level time
                    // keeps running, so the wave deadline is not extended and may already have
                    // passed when Resume arrives.
                    PauseSpawners();
                    _state = STATE.PAUSED;
                }
                else if (!_currentWave.Loop && Time.timeSinceLevelLoad >= _timeToMoveToNextWave)
                {
                    // A looping wave never reaches this step; only Stop ends it.
                    _currentWaveIndex++;
                    // A delay of zero or less moves on to preparing the next wave on the following
                    // frame.
                    if (_currentWave.DelayAfterWave > 0)
                    {
                        _timeToMoveToNextWave = Time.timeSinceLevelLoad + _currentWave.DelayAfterWave;
                        _state = STATE.WAITING;
                    }
                    else
                    {
                        _state = STATE.PREPARING_NEXT_WAVE;
                    }
                }
                else
                {
                    // Called every frame; each spawn rule limits itself with its own deadline.
                    _currentWave.Spawn();
                }
                break;

            case STATE.PAUSED:
                if (_resume)
                {
                    _resume = false;
                    ResumeSpawners();
                    _state = STATE.RIDING_WAVE;
                }
                break;

            case STATE.WAITING:
                if (Time.timeSinceLevelLoad >= _timeToMoveToNextWave)
                {
                    _state = STATE.PREPARING_NEXT_WAVE;
                }
                break;

            case STATE.DONE:
                // DONE is final, since no state leads back to IDLE.
                break;
        }
    }
}

/*
 * A ragdoll zombie whose limbs can be sliced off for score. GetUp collects the DismemberSliceable
 * parts and subscribes to their slice, floor and off-screen events, and Wake drops those
 * subscriptions. Parts handed over by the doll's OnPopped event are subscribed too. Each slice
 * scores at once through the ScoreManager found in Init. Floor contact and parts leaving the
 * screen only set a flag, which OnUpdate turns into a death, a miss and, if nothing was sliced, a
 * lost life.
 */
using UnityEngine;

public class DismemberZombie : SpawnableRagdoll
{
    [SerializeField] private DismemberSliceable[]   _parts;
    [SerializeField] private GameObject             _multiplierPrefab;
    [SerializeField] private GameObject             _perfectPrefab;
    [SerializeField] private GameObject             _headShotPrefab;
    [SerializeField] private UINumber               _scorePrefab;
    [SerializeField] private GameObject             _boneSplatPrefab;
    public static float SliceForce = 3f;
    private int         _totalFleshParts;

    private int         _hit;
    private bool        _die;
    private int         _partsOffScreen;
    private ScoreManager _scoreManager;

    protected override void Init()
    {
        // Looked up by object name; if no object has that name, _scoreManager stays null.
        GameObject scoreManager = GameObject.Find("ScoreManager");

        if (scoreManager != null)
        {
            _scoreManager = scoreManager.GetComponent<ScoreManager>();
        }

        base.Init();
    }

    void OnDestroy()
    {
        if (_parts != null)
        {
            for (int i = 0; i < _parts.Length; i++)
            {
                _parts[i].OnSliced -= OnSlice;
                _parts[i].OnOffScreen -= OnOffScreen;
                _parts[i].OnHitFloor -= OnHitFloor;
            }
        }
    }

    void OnHitFloor()
    {
        _die = true;
    }

    void OnOffScreen()
    {
        _partsOffScreen++;

        // Only an untouched zombie dies this way, once as many off-screen reports have come in as
        // it has parts.
        if (_hit == 0 && _partsOffScreen >= _parts.Length)
        {
            _die = true;
        }
    }

    void SlicePart(Vector3 partPos, string partName)
    {
        // Hits are capped by the lower of this zombie's part count and the ScoreManager's
        // FleshParts.
        if (_hit < _parts.Length && _hit < _scoreManager.FleshParts)
        {
            _hit++;
            _scoreManager.IncreaseMultiplier();
            _scoreManager.IncreaseLimbCount();
                
            int score = _scoreManager.Multiplier;

            UINumber display = Instantiate(_scorePrefab, partPos, Quaternion.identity);

            display.GetComponent<FloatTo>()._target = _scoreManager.ScoreTargetPos.position;

            // Only the first hit counts a kill and can earn the head bonus, judged by the sliced
            // part's object name.
            if (_hit == 1)
            {
                _scoreManager.IncreaseKillCount();

                if (partName.Equals("Bip01 Head"))
                {
                    _scoreManager.IncreaseHeadCount();

                    if (_headShotPrefab != null)
                    {
                        Instantiate(_headShotPrefab, partPos, Quaternion.identity);
                    }

                    SoundManager.Play(SoundManager.SOUND.PERFECT);

                    score*= _scoreManager.HeadShotScore;
                }
            }

            // Reaching the cap counts as a perfect; with a cap of 1, the first hit can be both a
            // head shot and a perfect and gets both bonuses.
            if (_hit == _parts.Length || _hit == _scoreManager.FleshParts)
            {
                _scoreManager.IncreasePerfectCount();

                if (_perfectPrefab != null)
                {
                    Instantiate(_perfectPrefab, partPos, Quaternion.identity);
                }

                SoundManager.Play(SoundManager.SOUND.PERFECT);

                score *= _scoreManager.PerfectScore;

                Die();
            }

            // The popup shows the score that is added; SubmitScore multiplies the bonuses by the
            // multiplier.
            _scoreManager.SubmitScore(score / _scoreManager.Multiplier);
            // With multiplier 3 and head-shot bonus 2, score is 6: SubmitScore got 6 / 3 = 2 and
            // the popup shows 6. The integer division is exact because score is the multiplier
            // times whole-number bonuses.
            display.SetNumber(score);

        }
    }

    void OnSlice(DismemberSliceable part, Vector3 force, Vector3 pos)
    {
        SlicePart(part.transform.position, part.gameObject.name);
    }

    protected override void Wake()
    {
        if (_parts != null)
        {
            for (int i = 0; i < _parts.Length; i++)
            {
                // Clears the previous round's handlers so that one part does not trigger a handler
                // twice.
                _parts[i].OnSliced -= OnSlice;
                _parts[i].OnHitFloor -= OnHitFloor;
                _parts[i].OnOffScreen -= OnOffScreen;
            }
        }

        _partsOffScreen = 0;
        _die = false;

        base.Wake();

        // Parts split off by the doll arrive through this event and are subscribed in
        // HandleOnPopped.
        _ragdollInstance.GetComponent<DismemberDoll>().OnPopped += HandleOnPopped;

    }
    protected override void GetUp()
    {
        _parts = GetComponentsInChildren<DismemberSliceable>();

        if (_parts != null)
        {
            for (int i = 0; i < _parts.Length; i++)
            {
                _parts[i].OnSliced += OnSlice;
                _parts[i].OnHitFloor += OnHitFloor;
                _parts[i].OnOffScreen += OnOffScreen;
            }
        }

        _hit = 0;

        base.GetUp();
    }

    protected override void Sleep()
    {
        base.Sleep();

    }

    protected override void OnUpdate()
    {
        // Events only set the flag; clearing it here runs the death, the miss and the penalty once
        // for each time it is set.
        if (_die)
        {
            _die = false;
            Die();

            TheGame.Instance.Miss();

            if (_hit == 0)
            {
                _scoreManager.DecreaseLives();

                SoundManager.Play(SoundManager.SOUND.ZOMBIE_MISS);
            }
        }
    }

    void OnTriggerEnter(Collider collision)
    {
        // Contact with a collider on layer 9 is handled like a part hitting the floor.
        if (collision.gameObject.layer == 9)
        {
            OnHitFloor();
        }
    }

    void HandleOnPopped(DismemberSliceable[] sliceables)
    {
        for (int i = 0; i < sliceables.Length; i++)

        {
            sliceables[i].OnSliced += OnSlice;
            sliceables[i].OnHitFloor += OnHitFloor;
            sliceables[i].OnOffScreen += OnOffScreen;
            
        }


    }
}

/*
 * Turns slices of a ragdoll's child parts into score, lives, sounds and effects. GetUp collects
 * the child GoreSliceable parts and subscribes to their slice, floor and off-screen events. A bone
 * slice costs a life and resets the multiplier. Flesh slices count hits, award the kill and a
 * possible headshot on the first hit, and a perfect bonus when the hit count reaches its cap.
 * Floor contact, or every part leaving the screen with no hit, sets a flag that OnUpdate acts on.
 */
using System;
using UnityEngine;

public class GoreZombie : SpawnableRagdoll
{
    [SerializeField]
    private GoreSliceable[] _parts;
    [SerializeField]
    private GameObject _multiplierPrefab;
    [SerializeField]
    private GameObject _perfectPrefab;
    [SerializeField]
    private GameObject _headShotPrefab;
    [SerializeField]
    private UINumber _scorePrefab;
    [SerializeField]
    private GameObject _boneSplatPrefab;
    private FiletZombie _filetZombie;

    private int _totalFleshParts;
    /// <summary>
    /// Flesh slices scored since the last GetUp. Zero means the zombie was never hit, which decides
    /// the life loss in OnUpdate.
    /// </summary>
    private int _hit;
    /// <summary>
    /// Deferred death flag set by event and physics callbacks and consumed once in OnUpdate.
    /// </summary>
    private bool _die;
    /// <summary>
    /// Reset in Wake, not GetUp, and compared against the part count.
    /// </summary>
    private int _partsOffScreen;
    private ScoreManager _scoreManager;

    public static float SliceForce = 3f;

    protected override void Init()
    {
        // Requires a scene object named "ScoreManager". Otherwise Find returns null and
        // GetComponent throws.
        _scoreManager = GameObject.Find("ScoreManager").GetComponent<ScoreManager>();
        base.Init();
    }

    private void OnDestroy()
    {
        // Detaches slice and off-screen handlers so the parts no longer call back into this
        // destroyed zombie.
        if (_parts != null)
        {
            for (int i = 0; i < _parts.Length; i++)
            {
                _parts[i].OnSliced -= OnSlice;
                _parts[i].OnOffScreen -= OnOffScreen;
            }
        }
    }

    private void OnHitFloor()
    {
        _die = true;
    }

    private void OnOffScreen()
    {
        _partsOffScreen++;

        // Example: 5 parts and 5 off-screen events with no flesh hit ends the zombie. Once any
        // part has been hit, going off-screen never triggers death here.
        if (_hit == 0 && _partsOffScreen >= _parts.Length)
        {
            _die = true;
        }
    }

    private void SlicePart(Vector3 partPos, string partName, bool isBone)
    {
        if (isBone)
        {
            Debug.Log("BONE SLICE!");
            if (_boneSplatPrefab != null)
            {
                // The splat is placed 0.2 units further along negative z than the part.
                partPos.z -= 0.2f;
                Instantiate(_boneSplatPrefab, partPos, Quaternion.identity);
                partPos.z += 0.2f;
            }

            // The penalty applies whatever _hit is, so a bone slice costs a life even after flesh
            // hits.
            _scoreManager.ResetMultiplier();
            _scoreManager.DecreaseLives();
            SoundManager.Play(SoundManager.SOUND.ZOMBIE_MISS);

        }
        else
        {
            // Caps hits at the smaller of the part count and FleshParts. Example: 6 parts and
            // FleshParts 4 allow 4 scored hits, and later slices give nothing.
            if (_hit >= _parts.Length || _hit >= _scoreManager.FleshParts) return;

            _hit++;
            _scoreManager.IncreaseMultiplier();
            _scoreManager.IncreaseLimbCount();

            // The base score is the multiplier after this hit's increment.
            int score = _scoreManager.Multiplier;
            UINumber number = Instantiate(_scorePrefab, partPos, Quaternion.identity);

            number.GetComponent<FloatTo>()._target = _scoreManager.ScoreTargetPos.position;

            // The kill counts on the first flesh slice. The headshot bonus applies only if that
            // first slice is the part named "mesh_Head".
            if (_hit == 1)
            {

                _scoreManager.IncreaseKillCount();

                if (partName.Equals("mesh_Head"))
                {
                    _scoreManager.IncreaseHeadCount();
                            
                    if (_headShotPrefab != null)
                        Instantiate(_headShotPrefab, partPos, Quaternion.identity);
                    SoundManager.Play(SoundManager.SOUND.HEADSHOT);
                    // Example: multiplier 3 and HeadShotScore 2 give 6.
                    score *= _scoreManager.HeadShotScore;
                }
            }

            // Since _hit rises by one, it meets the smaller cap first. Example: 6 parts and
            // FleshParts 4 means the perfect comes on the 4th hit. With a cap of 1, the headshot
            // and perfect bonuses stack.
            if (_hit == _parts.Length || _hit == _scoreManager.FleshParts)
            {
                _scoreManager.IncreasePerfectCount();

                if (_perfectPrefab != null)
                {
                    Instantiate(_perfectPrefab, partPos, Quaternion.identity);
                }
                SoundManager.Play(SoundManager.SOUND.PERFECT);
                score *= _scoreManager.PerfectScore;
                // Dies directly instead of through _die, so no Miss call and no life loss follow.
                Die();

            }

            // Set after both bonuses so the shown and the added number carry the final value;
            // SubmitScore multiplies the bonuses by the multiplier.
            _scoreManager.SubmitScore(score / _scoreManager.Multiplier);
            number.SetNumber(score);
        }
    }

    private void OnSlice(GoreSliceable part)
    {
        SlicePart(part.transform.position, part.gameObject.name, part.IsBone);
    }

    protected override void Wake()
    {
        if (_parts != null)
        {
            for (int i = 0; i < _parts.Length; i++)
            {
                // Detaches slice handlers before the base wake, so slices are not scored until
                // GetUp subscribes again.
                _parts[i].OnSliced -= OnSlice;
            }
        }

        _partsOffScreen = 0;
        _die = false;

        base.Wake();
    }

    protected override void GetUp()
    {
        // Parts are rescanned on each GetUp, and the FiletZombie is set up with the current
        // FleshParts count.
        _filetZombie = GetComponentInChildren<FiletZombie>();

        if (_filetZombie != null)
        {
            _filetZombie.SetZombie(_scoreManager.FleshParts);
        }
        _parts = GetComponentsInChildren<GoreSliceable>();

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
        if (_die)
        {
            // Clearing the flag first makes the death and penalties run once per set.
            _die = false;
            Die();

            TheGame.Instance.Miss();

            // A life is lost only for an untouched zombie. Bone slices take their own life in
            // SlicePart.
            if (_hit == 0)
            {
                _scoreManager.DecreaseLives();
				SoundManager.Play(SoundManager.SOUND.ZOMBIE_MISS);
            }
        }
    }

    private void OnTriggerEnter(Collider collision)
    {
        // A collider on layer 9 counts as a floor hit.
        if (collision.gameObject.layer == 9)
        {
            OnHitFloor();
        }
    }
}

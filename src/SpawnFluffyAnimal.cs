/*
 * An animal ragdoll that must not be sliced. Slicing any of its FluffySlicable parts costs a life,
 * resets the multiplier, spawns a hit effect and removes the animal, while touching layer 9
 * removes it with no penalty. GetUp subscribes the parts and finds the body used for the effect's
 * position. Wake drops the subscriptions, and OnSlice only sets a flag that OnUpdate acts on.
 */
using UnityEngine;
using Ixrito.RightSlice;

public class SpawnFluffyAnimal : SpawnableRagdoll 
{
    [SerializeField] private GameObject     _hitPrefab;
    [SerializeField] private FluffySlicable[]      _sliceables;

    bool _die;

    GameObject _centerBody;

    private ScoreManager _scoreManager;

    protected override void Init()
    {
        _drag = 0f;
        _forceFactor = 1f;

        // Found by name; this throws if no ScoreManager object exists.
        _scoreManager = GameObject.Find("ScoreManager").GetComponent<ScoreManager>();


        base.Init();
    }

    void OnDestroy()
    {
        if (_sliceables != null)
        {
            for (int i = 0; i < _sliceables.Length; i++)
            {
                _sliceables[i].OnSlice -= OnSlice;
            }
        }
    }

    protected override void Wake()
    {
        if (_sliceables != null)
        {
            for (int i = 0; i < _sliceables.Length; i++)
            {
                _sliceables[i].OnSlice -= OnSlice;
            }
        }

        base.Wake();
    }
	
    protected override void GetUp()
    { 
        _sliceables = GetComponentsInChildren<FluffySlicable>();

        for( int i = 0; i < _sliceables.Length; i++ )
        {
            _sliceables[i].OnSlice += OnSlice;
        }

        for (int i = 0; i < _bodies.Length; i++)
        {
            // The last body named "Bip001 Head" sets the hit effect's position; with none,
            // _centerBody keeps its previous value.
            if (_bodies[i].gameObject.name.Equals("Bip001 Head"))
            {
                _centerBody = _bodies[i].gameObject;
            }
            
        }
        base.GetUp();
    }

    protected override void Sleep()
    {
        base.Sleep();
    }

    void OnSlice( Vector3 nearStart, Vector3 nearEnd, Vector3 farStart, Vector3 farEnd )
    {
        if (_die == false)
        {
            _die = true;
        }
    }

    protected override void OnUpdate()
    {
        if (_die)
        {
            _die = false;

            // Unsubscribing first means further slices on this animal cannot flag it again.
            if (_sliceables != null)
            {
                for (int i = 0; i < _sliceables.Length; i++)
                {
                    _sliceables[i].OnSlice -= OnSlice;
                }
            }
            Instantiate( _hitPrefab, _centerBody.transform.position, Quaternion.identity );

            _scoreManager.DecreaseLives();
            _scoreManager.ResetMultiplier();

            KillRagdoll();
            Die();
        }
    }

    void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.layer == 9)
        {
           
            Die();

        }
    }
}

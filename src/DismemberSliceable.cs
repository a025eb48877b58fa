/*
 * Takes slice strokes through the slicing interface and runs each one as a short three-state
 * sequence in Update. Slice only stores the far stroke and raises a flag. The next Update swaps
 * materials, spawns effects, plays a sound, pushes the listed bodies along the stroke and moves to
 * DYING. About 0.05 s of unscaled time later the renderers are hidden and OnSliced fires once with
 * the stored force and midpoint. After that the piece stays DEAD and ignores further slices.
 */
using UnityEngine;
using Ixrito.RightSlice;
public class DismemberSliceable : MonoBehaviour, ISliceable
{
    private enum STATE {  ALIVE, DYING,DEAD}
    public delegate void Sliced(DismemberSliceable target, UnityEngine.Vector3 force, UnityEngine.Vector3 pos);
    public delegate void OffScreen();
    public delegate void HitFloor();

    public event Sliced OnSliced;
    public event OffScreen OnOffScreen;
    public event OffScreen OnHitFloor;
    STATE _state;
    bool _die;
    UnityEngine.Vector3 _start,_end;
    /// <summary>
    /// Multiplier on the stroke vector, used for both the reported force and the direct push.
    /// </summary>
    float _sliceForce = 3f;

    [SerializeField] UnityEngine.Renderer []_renderer;
    [SerializeField] UnityEngine.Material _slicedMaterial;
    Material _oldMaterial;
    /// <summary>
    /// Measured against Time.unscaledTime, so time scale does not stretch it.
    /// </summary>
    float _dyingTime = 0.05f;
    float _timeToDie;
    [SerializeField] GoreSlicedPart[]       _slicedParts;
    Rigidbody                   _rigidBody;
    Collider                    _collider;
    [SerializeField] Rigidbody[]_bodies;
    Vector3                     _force,_pos;
    [SerializeField] GameObject[] _sliceEffectPrefab;
    /// <summary>
    /// Its PartIndex is what the doll or limb hides after OnSliced.
    /// </summary>
    [SerializeField] public DismemberLimbStatus Status;
    /// <summary>
    /// Indices in the owner's part list to pop before this piece is hidden.
    /// </summary>
    public int[] PartsToPop;
    public bool PassedThroughBoundsTrigger;

    #region MonoBehaviours

    [ContextMenu("Setup")]
	void Setup () {
        Status = GetComponent<DismemberLimbStatus>();
	}
    
	public void GoneOffScreen(){
		if (OnOffScreen != null)
		{
			OnOffScreen();
		}
	}

    void Start () {
	}

    void Update()
    {
        switch (_state)
        {
            case STATE.ALIVE:
                if (_die)
                {
                    _die = false;
                    _state = STATE.DYING;     
                    _timeToDie = Time.unscaledTime + _dyingTime;
                    UnityEngine.Vector3 direction = _end - _start;
                    UnityEngine.Vector3 position = (_start + _end) / 2.0f;

                    // Stroke angle in degrees in the XY plane, then offset by 45; e.g. a stroke
                    // from (0,0) to (1,1) gives 45, then 0.
                    float rot = Mathf.Atan2(_end.y - _start.y, _end.x - _start.x) * 180 / Mathf.PI;
                    rot -= 45;

                    if(_slicedMaterial != null && _renderer != null)
                    {
                        for(var i = 0;i < _renderer.Length; i ++)
                        {
                            // After the loop this holds the last renderer's material.
                            _oldMaterial = _renderer[i].sharedMaterial;
                            _renderer[i].sharedMaterial = _slicedMaterial;

                        }
                    }
                    if(_sliceEffectPrefab != null)
                    {
                        for(var i = 0;i < _sliceEffectPrefab.Length; i ++)
                        {
                            if(_sliceEffectPrefab[i] != null)
                            {
                                var effect = GameObject.Instantiate(_sliceEffectPrefab[i], transform.position, Quaternion.identity);
                                effect.transform.Rotate(new Vector3(0,0,1), rot);
                                // Moved 0.2 units along the effect's local -Z after rotating about
                                // Z.
                                effect.transform.Translate(0,0,-0.2f);
                            }
                        }
                    }
                    // The force is the far stroke vector times 3 (a stroke of length 2 gives a
                    // velocity change of 6 along it), and the position is the stroke's midpoint.
                    _force = direction*_sliceForce;
                    _pos = position;
                    SoundManager.Play (SoundManager.SOUND.LIMB_HIT);
                    Hit(gameObject, direction, position);
                }
                break;
            case STATE.DYING:
                if (Time.unscaledTime >= _timeToDie)
                {
                    if(_renderer != null)
                    {
                        for(var i = 0;i < _renderer.Length; i ++)
                        {
                            _renderer[i].enabled= false;
                        }
                    }
                    if(OnSliced != null)
                    {
                        // Fired after the renderers are hidden; owners pop PartsToPop and hide
                        // Status.PartIndex in response.
                        OnSliced(this, _force, _pos);
                    }
                    _state = STATE.DEAD;
                }
                break;
            case STATE.DEAD:
                break;
        }
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Only the far points are used. A slice after the first has no effect, since Update acts on
    /// the flag only in ALIVE.
    /// </summary>
    public void Slice(UnityEngine.Vector3 nearStart, UnityEngine.Vector3 nearEnd, UnityEngine.Vector3 farStart, UnityEngine.Vector3 farEnd)
    {
        _start = farStart;
        _end = farEnd;
        _die = true;
    }

    void OnCollisionEnter(UnityEngine.Collision collision) 
    {
        // Collisions with objects on layer 9 raise OnHitFloor.
        if(collision.gameObject.layer == 9)
        {
            if(OnHitFloor != null)
            {
                OnHitFloor();
            }
        }
    }

    #endregion
    #region Private Methods
    
    /// <summary>
    /// Collider and rigidbody are handled only when present; _bodies itself must be set, though its
    /// entries may be null. Each sliced part is given this transform.
    /// </summary>
    void Hit(GameObject obj, UnityEngine.Vector3 direction, UnityEngine.Vector3 pos)
    {
        if(_collider != null)
        {
            _collider.enabled = false;
        }
        
        SplatterManager.RequestSplat(gameObject.transform.position);
        
        if (_slicedParts != null)
	    {	
		    for(var i = 0; i < _slicedParts.Length; i++)
		    {
                _slicedParts[i].Slice(transform);
		    }
	    }
        for(int i = 0; i < _bodies.Length; i++)
        {
            if(_bodies[i] != null)
            {
                _bodies[i].AddForceAtPosition(direction*_sliceForce,pos,ForceMode.VelocityChange);
            }
        }
        
        if (_rigidBody != null)
        {
            Destroy(_rigidBody);
        }
    }
    #endregion
}

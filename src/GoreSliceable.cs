/*
 * Sliceable body part that reacts to a cut on the next frame. Slice notifies listeners at once
 * through OnSliced, stores the far slice segment and sets a flag. Update's ALIVE state then spawns
 * slice effects rotated to the cut, plays a sound and calls Hit. Hit hides the part, breaks its
 * joints, requests a blood splat, pops its SlicedParts and throws the ragdoll bodies along the
 * cut. The part then sits in DYING for 0.05 s of unscaled time before DEAD, which ignores further
 * cuts.
 */
using UnityEngine;
using Ixrito.RightSlice;
using System;

public class GoreSliceable : MonoBehaviour, ISliceable 
{
	public delegate void Sliced(GoreSliceable target);
	public event Sliced OnSliced;
	public delegate void OffScreen();
	public event OffScreen OnOffScreen;

	public bool PassedThroughBoundsTrigger;

	private bool _die;
	
	private Vector3 _start;
	private Vector3 _end;

	private enum STATE
	{
		ALIVE,
		DYING,
		DEAD,
		DISABLED
	}

	private STATE _state;

	public void GoneOffScreen()
	{
		// Bone parts never report leaving the screen.
		if (!IsBone)
		{
			if (OnOffScreen != null)
			{
				OnOffScreen();
			}
		}
	}
	
	[SerializeField]
	private Joint[] _joints;

	public Rigidbody[] Bodies;

	[SerializeField]
	private Renderer[] _renderer;

	[SerializeField]
	public GoreSlicedPart[] SlicedParts;

	[SerializeField]
	private GameObject[] _sliceEffectPrefab;
	
	private float _timeToDie;
	private float _timeToEnable;

	public Action OnHitFloor;	
	/// <summary>
	/// Copied from the static once, when the component is created. Later changes to
	/// SpawnZombie.SliceForce do not reach existing parts.
	/// </summary>
	private float _sliceForce = SpawnZombie.SliceForce;
	private Rigidbody _rigidBody;
	private Collider _collider;
	private float _dyingTime = 0.05f;
	private float _disabledTime = 0.5f;
	
	public bool IsBone = false;
	public bool FiletMode;
	
	private void Start()
	{
		_rigidBody = GetComponent<Rigidbody>();
		_collider = GetComponent<Collider>();
	}

	public void SetSliceEffectPrefabSize(int size)
	{
		// Replaces the array, so any prefabs set earlier are dropped. Call this before
		// SetSlicedEffectPrefab.
		_sliceEffectPrefab = new GameObject[size];
	}

	public void SetSlicedEffectPrefab(GameObject prefab, int index)
	{
		// The index must be below the size given to SetSliceEffectPrefabSize.
		_sliceEffectPrefab[index] = prefab;
	}

	public void AddJoint(Joint joint)
	{
		// Grows the array by one per call, copying the old entries, and appends the joint last.
		Joint[] joints = null;

		if (_joints == null)
		{
			joints = new Joint[1];
		}
		else
		{
			joints = new Joint[_joints.Length + 1];

			for (int i = 0; i < _joints.Length; i++)
			{
				joints[i] = _joints[i];
			}
		}

		joints[joints.Length - 1] = joint;
		_joints = joints;
	}

	public void AddRenderer(Renderer joint)
	{
		Renderer[] renderer = null;
		
		if (_renderer == null)
		{
			renderer = new Renderer[1];
		}
		else
		{
			renderer = new Renderer[_renderer.Length + 1];
			
			for (int i = 0; i < _renderer.Length; i++)
			{
				renderer[i] = _renderer[i];
			}
		}
		
		renderer[renderer.Length - 1] = joint;
		_renderer = renderer;
	}

	public void SetRenderer(Renderer renderer, int index)
	{
		if (_renderer != null)
		{
			// Out-of-range indexes and a missing array are ignored silently.
			if (index >= 0 && index < _renderer.Length)
			{
				_renderer[index] = renderer;
			}
		}
	}

	private void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.layer == 9) // Floor
		{
			if (OnHitFloor != null)
			{
				OnHitFloor();
			}
		}
	}

	public void Slice(Vector3 nearStart, Vector3 nearEnd, Vector3 farStart, Vector3 farEnd)
	{
		if (OnSliced != null)
		{
			OnSliced(this);
		}

		// Only the far segment is used to orient and push the pieces.
		_start = farStart;
		_end = farEnd;
		_die = true;
	}
	
	private void Update()
	{
		switch (_state)
		{
			case STATE.ALIVE:	
				if (_die)
				{
					_die = false;
					_state = STATE.DYING;
					// Unscaled time keeps the dying delay running while the game is paused or
					// slowed.
					_timeToDie = Time.unscaledTime + _dyingTime;
					
					Vector3 direction = _end - _start;		
					Vector3 position = (_start + _end) / 2;
					
					// Slice direction in degrees, offset by 45 to match the effect prefab
					// orientation.
					float angle = Mathf.Atan2((_end - _start).y, (_end - _start).x) * 180f / Mathf.PI;
					// Example: a cut from (0,0) to (1,1) gives atan2 of 45°, which becomes 0°
					// after the offset.
					angle -= 45f;
					
					if (_sliceEffectPrefab != null)
					{						
						for (int i = 0; i < _sliceEffectPrefab.Length; i++)
						{
							if (_sliceEffectPrefab[i] != null)
							{
								GameObject op = Instantiate(_sliceEffectPrefab[i], _collider.bounds.center, Quaternion.identity);
								op.transform.Rotate(new Vector3(0f, 0f, 1f), angle);
								// Nudges each effect 0.2 units along its own negative z.
								op.transform.Translate(0f, 0f, -0.2f);
							}
						}
					}
					
					SoundManager.Play(SoundManager.SOUND.LIMB_HIT);
					Hit(gameObject, direction, position);
				}
				break;
				
			case STATE.DYING:
				if (Time.unscaledTime >= _timeToDie)
				{
					_state = STATE.DEAD;
				}
				break;
				
			case STATE.DISABLED:
			
				if (Time.unscaledTime >= _timeToEnable)
				{
					IsBone = true;
			
					if (_collider != null)
					{	
						_collider.enabled = true;
					}
					
					_state = STATE.ALIVE;
				}
			
				break;
				
			case STATE.DEAD:
				break;
		}
	}
	
	private void Hit(GameObject obj, Vector3 direction, Vector3 pos)
	{
		if (_renderer != null)
		{
			for (int j = 0; j < _renderer.Length; j++)
			{
				_renderer[j].enabled = false;
			}
		}

		if (_collider != null)
		{
			_collider.enabled = false;
		}
	
		if (_joints != null && _joints.Length > 0)
		{
			for (int i = 0; i < _joints.Length; i++)
			{
				if (_joints[i] != null)
				{
					// Entries are nulled after destroying, so a later Hit skips joints that are
					// already gone.
					GameObject.Destroy(_joints[i]);
					_joints[i] = null;
				}
			}
		}

		SplatterManager.RequestSplat(gameObject.transform.position);
		
		if (SlicedParts != null)
		{
			for (int i = 0; i < SlicedParts.Length; i++)
			{
				SlicedParts[i].Slice(transform);
			}
		}
		
		// Bodies must be assigned; null entries are skipped. The impulse uses the raw,
		// unnormalised cut vector, so a cut twice as long pushes twice as hard.
		for (int i = 0; i < Bodies.Length; i++)
		{
			if (Bodies[i] != null)
			{
				Bodies[i].AddForceAtPosition(direction * _sliceForce, pos, ForceMode.Impulse);
			}
		}

		if (_rigidBody != null)
		{
			// The part's own rigidbody is removed only after the pieces have been pushed.
			GameObject.Destroy(_rigidBody);
			_rigidBody = null;
		}
	}
}

/*
 * Launchable hazard that costs the player when sliced. Slice only raises a flag. The next OnUpdate
 * turns that flag into a hit effect, a lost life, a multiplier reset, a sound and Die. Sleep, Wake
 * and GetUp override the spawnable lifecycle. Sleep parks and freezes the body. Wake restores
 * physics from rest. GetUp launches it with a random impulse and spin and enables the collider.
 */
using UnityEngine;
using Ixrito.RightSlice;

public class ExplosiveBarrel : SpawnableObject, ISliceable
{
	public RandomRangeCacheFloat MyRandom;
	
	public float MaxPushX
	{
		get { return _maxPushX; }
		set { _maxPushX = value; }
	}
	
	public float MinPushX
	{
		get { return _minPushX; }
		set { _minPushX = value; }
	}

	[SerializeField]
	private float _minPush = 1f;

	[SerializeField]
	private float _maxPush = 1f;

	[SerializeField]
	private float _minPushX = 1f;

	[SerializeField]
	private float _maxPushX = 1f;

	[SerializeField]
	private float _maxTorque = 1f;

	[SerializeField]
	private Rigidbody _body;

	[SerializeField]
	private Collider _collider;

	[SerializeField]
	private GameObject _hitPrefab;

	private float _forceFactor = 1.6f;
	private float _drag = 1.1f;

	private TheGame _game;
	private ScoreManager _scoreManager;

	private bool _die;

	/// <summary>
	/// Only flags the hit so the penalty runs once, in OnUpdate, on the main update path.
	/// </summary>
	public void Slice(Vector3 nearStart, Vector3 nearEnd, Vector3 farStart, Vector3 farEnd)
	{
		_die = true;
	}

	protected override void Sleep()
	{
		_collider.enabled = false;
		_body.isKinematic = true;
		// Parks the barrel at its parent's origin while asleep.
		transform.localPosition = Vector3.zero;
		base.Sleep();
	}
	
	protected override void Wake()
	{		
		_body.isKinematic = false;
		_body.useGravity = true;
		// Clearing velocities makes each launch start from rest instead of from earlier motion.
		_body.angularVelocity = Vector3.zero;
		_body.velocity = Vector3.zero;
		_body.drag = _drag;
		base.Wake();
	}
	
	protected override void GetUp()
	{		
		// Horizontal push is picked between _minPushX and _maxPushX scaled by the force factor.
		// With both at 1 and a factor of 1, it is exactly 1.
		_body.AddForceAtPosition(new Vector3(Random.Range(_minPushX * _forceFactor, _maxPushX * _forceFactor), MyRandom.Value() * _forceFactor, 0f), transform.position, ForceMode.Impulse);
		// Spin is one fifth of the scaled torque range, e.g. ±0.2 with _maxTorque 1 and factor 1.
		_body.AddTorque(new Vector3(0f, 0f, Random.Range(-_maxTorque * _forceFactor / 5, _maxTorque * _forceFactor / 5)), ForceMode.Impulse);
		_collider.enabled = true;
		base.GetUp();
	}

	protected override void Init()
	{
		// Init overrides the field initialisers, so barrels launch with no drag and an unscaled
		// force.
		_drag = 0f;
		_forceFactor = 1.0f;
		_scoreManager = GameObject.Find("ScoreManager").GetComponent<ScoreManager>();
		base.Init();
	}

	protected override void OnUpdate()
	{
		if (_die)
		{
			// The flag is cleared and the collider disabled first, so one slice is charged exactly
			// once.
			_die = false;
			
			if (_hitPrefab != null)
			{
				Instantiate(_hitPrefab, this.transform.position, Quaternion.identity);
			}
			
			_collider.enabled = false;
			_scoreManager.DecreaseLives();
			_scoreManager.ResetMultiplier();
			SoundManager.Play(SoundManager.SOUND.ANIMAL_HIT);
			
			Die();
		}
	}
	
	private void OnCollisionEnter(Collision collision)
	{
		// Touching layer 9 removes the barrel without costing a life.
		if (collision.gameObject.layer == 9)
		{		
			Die();
		}
	}
}

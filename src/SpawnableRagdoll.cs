/*
 * Spawnable that carries a randomly chosen ragdoll as a child. Wake replaces any previous ragdoll
 * and resets the root body. GetUp launches the root with a random impulse and spin. Two physics
 * steps later, FixedUpdate copies the root's motion onto the ragdoll's rigidbodies and makes them
 * dynamic. The ragdoll bodies affected are those whose names start with 'B', or every one when
 * AllTheBodies is set. With AllTheBodies, the spin is then reapplied on every later physics step.
 */
using UnityEngine;

public class SpawnableRagdoll : SpawnableObject 
{
	public RandomRangeCacheFloat MyRandom;
	
	[SerializeField]
	private GameObject[] _ragdollPrefab;

	protected GameObject _ragdollInstance;
	private bool _enableRagdoll;
	private bool _nextTime;

	protected Rigidbody _body;
	private Collider _collider;

	public bool AllTheBodies;

	protected Rigidbody[] _bodies;
	/// <summary>
	/// Copied from the statics when the instance is created; changing Drag or ForceFactor later
	/// affects only new instances.
	/// </summary>
	protected float _drag = Drag;
	protected float _forceFactor = ForceFactor;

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

	private float _torque;
	private bool _keepTorqueing;

	public static float ForceFactor = 1.6f;
	public static float Drag = 1.1f;

	protected override void Init()
	{
		_body = GetComponent<Rigidbody>();
		_collider = GetComponent<Collider>();
		
		base.Init();
	}

	protected void KillRagdoll()
	{
		if (_ragdollInstance != null)
		{
			GameObject.Destroy(_ragdollInstance);
			_ragdollInstance = null;
		}
	}

	protected override void Wake()
	{
		_enableRagdoll = false;
		KillRagdoll();

		// Random.Range with integers excludes the upper bound, so any prefab index can be picked.
		// The array must not be empty.
		_ragdollInstance = GameObject.Instantiate(_ragdollPrefab[Random.Range(0, _ragdollPrefab.Length)], transform.position, transform.rotation);
		_ragdollInstance.transform.parent = transform;
		_body.isKinematic = false;
		_body.useGravity = true;
		_body.angularVelocity = Vector3.zero;
		_body.velocity = Vector3.zero;
		// Collected once per Wake, so FixedUpdate works on the current ragdoll's bodies.
		_bodies = _ragdollInstance.GetComponentsInChildren<Rigidbody>();

		base.Wake();
	}

	protected override void GetUp()
	{
		
		_body.AddForceAtPosition(new Vector3(Random.Range(_minPushX * _forceFactor, _maxPushX * _forceFactor), MyRandom.Value() * _forceFactor, 0f), transform.position, ForceMode.Impulse);
		// With defaults of _maxTorque 1 and factor 1.6, the spin falls within ±1.6. The same value
		// is reused for the ragdoll bodies.
		_torque = Random.Range(-_maxTorque * _forceFactor, _maxTorque * _forceFactor);
		_body.AddTorque (new Vector3(0f, 0f, _torque), ForceMode.Impulse);
		_collider.enabled = true;		
		_enableRagdoll = true;
		_nextTime = true;

		base.GetUp();
	}

	protected override void Sleep()
	{
		// The ragdoll is not destroyed here; KillRagdoll in the next Wake removes it.
		_collider.enabled = false;
		_body.isKinematic = true;

		base.Sleep();
	}

	private void FixedUpdate()
	{
		if (_enableRagdoll)
		{
			// Skipping one step lets physics apply the GetUp impulse to the root first, so the
			// copied velocity includes the launch.
			if (_nextTime)
			{
				_nextTime = false;
			}
			else
			{
				_enableRagdoll = false;

				for (int i = 0; i < _bodies.Length; i++)
				{
					if (_bodies[i] != null && _body != null && _bodies[i] != _body)
					{
						if (!AllTheBodies)
						{
							if (!_bodies[i].gameObject.name[0].Equals('B'))
							{
								continue;
							}
						}

						_bodies[i].drag = _drag;
						_bodies[i].isKinematic = false;
						_bodies[i].useGravity = true;
						_bodies[i].velocity = _body.velocity;
						_bodies[i].angularVelocity = _body.angularVelocity;

						if (AllTheBodies)
						{
							// Once set, this stays true, so the else branch keeps adding the same
							// torque on every later physics step.
							_keepTorqueing = true;
							_bodies[i].AddTorque(new Vector3(0f, 0f, _torque), ForceMode.Impulse);
						}
					}
				}
			}           
		}
		else
		{
			if (_keepTorqueing)
			{
				for (int i = 0; i < _bodies.Length; i++)
				{
					if (_bodies[i] != null && _body != null && _bodies[i] != _body)
					{
						if (!AllTheBodies)
						{
							if (!_bodies[i].gameObject.name[0].Equals('B'))
							{
								continue;
							}
						}

						_bodies[i].AddTorque(new Vector3(0f, 0f, _torque), ForceMode.Impulse);
					}
				}
			}
		}
	}
}

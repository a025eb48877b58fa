/*
 * Keeps a fixed pool of prefab instances parented to this object and wakes sleeping ones at random
 * nearby spots. In manual mode it wakes one per queued Spawn call; otherwise it runs on a random
 * timer after Go. Go, Stop, Pause and Resume only raise flags, which the Update state machine
 * consumes on its next frame. The first Update builds the pool, and flags raised before that are
 * only handled on later frames.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectSpawner : MonoBehaviour
{
	public GameObject _prefab;
	public float _startDelay;
	public float InitialSpawnInterval = 2f;
	float _spawnInterval;
	public float MinSpawnInterval = 1f;
	public float MaxSpawnInterval = 10f;
	[SerializeField]
	Vector3 _spawnRangeMin;
	[SerializeField]
	Vector3 _spawnRangeMax;
	public bool IgnoreInTheWay;
	public float InTheWayRange = 0.5f;
	public int _maxObjects;
	float _timeToSpawn;
	public bool ManualMode = true;
	SpawnableObject[] _pool;
	List<SpawnableObject> _activeObjects = new List<SpawnableObject>();
	
	enum STATE
	{
		SPAWNING,
		COOLING_DOWN,
		INITIALIZING,
		PAUSED,
		STOPPED,
	}
	STATE _state;
	STATE _resumeState;
	bool _go;
	bool _pause;
	bool _resume;
	bool _stop;

	/// <summary>
	/// Each Spawn call adds one entry. Manual mode serves one entry per _timeBetweenSpawnRequests,
	/// so three calls in one frame wake objects at t, t+0.5 and t+1.0, and an entry is used up even
	/// if no object could be placed.
	/// </summary>
	List<bool> _spawnRequests = new List<bool>();
	float _timeToHandleNextSpawnRequest;
	float _timeBetweenSpawnRequests = 0.5f;
	
	// Use this for initialization
	public ObjectSpawner()
	{
		_state = STATE.INITIALIZING;
	}

	[ContextMenu("SPAWN")]
	public void Spawn()
	{
		_spawnRequests.Add(true);
	}

	// Update is called once per frame
	void Update()
	{
		switch (_state)
		{
			case STATE.INITIALIZING:
				InitializePool();
				if (ManualMode)
				{
					_timeToHandleNextSpawnRequest = Time.timeSinceLevelLoad;
					_state = STATE.SPAWNING;
				}
				else
				{
					_state = STATE.STOPPED;
				}
				break;
			case STATE.STOPPED:
				if (_pause)
				{
					_pause = false;
					ChangeState(STATE.PAUSED);
				}
				else if (_go)
				{
					_go = false;
					_timeToSpawn = Time.timeSinceLevelLoad + _startDelay;
					_spawnInterval = InitialSpawnInterval;
					_state = STATE.SPAWNING;
				}
				break;
			case STATE.SPAWNING:
				if (_pause)
				{
					_pause = false;
					ChangeState(STATE.PAUSED);
				}
				else if (_stop)
				{
					_stop = false;
					PutEveryoneToSleep();
					_state = STATE.STOPPED;
				}
				else if (ManualMode)
				{
					if (_spawnRequests.Count > 0 &&
					    Time.timeSinceLevelLoad >= _timeToHandleNextSpawnRequest)
					{
						_timeToHandleNextSpawnRequest = Time.timeSinceLevelLoad + _timeBetweenSpawnRequests;
						_spawnRequests.RemoveAt(_spawnRequests.Count - 1);
						SpawnObject();
					}
				}
				else if (Time.timeSinceLevelLoad > _timeToSpawn && SpawnObject())
				{
					_state = STATE.COOLING_DOWN;
					_timeToSpawn = Time.timeSinceLevelLoad + Random.Range(MinSpawnInterval, MaxSpawnInterval);
				}

				break;
			case STATE.COOLING_DOWN:
				_state = STATE.SPAWNING;
				break;
			case STATE.PAUSED:
				if (_resume)
				{
					_resume = false;
					ResumeEveryone();
					ChangeState(_resumeState);
				}
				break;
			default:
				break;
		}
	}

	void ChangeState(STATE newState)
	{
		switch (newState)
		{
			case STATE.PAUSED:
				// Clearing _resume here stops a Resume made before this pause from ending it at
				// once. The prior state is kept so that PAUSED returns to SPAWNING or STOPPED.
				_resume = false;
				_resumeState = _state;
				PauseEveryone();
				break;
			default:
				break;
		}
		_state = newState;
	}

	void PauseEveryone()
	{
		for (int i = 0; i < _pool.Length; i++)
		{
			_pool[i].Pause();
		}
	}

	void ResumeEveryone()
	{
		for (int i = 0; i < _pool.Length; i++)
		{
			_pool[i].Resume();
		}
	}

	void PutEveryoneToSleep()
	{
		for (int i = 0; i < _pool.Length; i++)
		{
			_pool[i].Die();
		}
	}
	
	void InitializePool()
	{
		_pool = new SpawnableObject[_maxObjects];
		for (int i = 0; i < _maxObjects; i++)
		{
			GameObject obj = Instantiate(_prefab,
			                             this.gameObject.transform.position,
			                             this.gameObject.transform.rotation);
			obj.transform.parent = this.transform;
			_pool[i] = obj.GetComponent<SpawnableObject>();
			_pool[i].OnSleep += OnSleep;

			InitializeObject(_pool[i]);
		}
	}

	protected virtual void InitializeObject(SpawnableObject obj)
	{
	}

	void OnSleep(SpawnableObject obj)
	{
		_activeObjects.Remove(obj);
	}

	/// <summary>
	/// Walks the pool from index 0 and takes the first sleeping object whose fresh random spot,
	/// offset from this object in x and y only, has no collider within InTheWayRange (layer 23 is
	/// not checked). A blocked spot moves on to the next sleeping object with a new roll, and the
	/// method returns false if none fits, including with an empty pool.
	/// </summary>
	bool SpawnObject()
	{
		int poolCount = _pool.Length;
		bool spawned = false;
		for (int i = 0; i < poolCount && !spawned; i++)
		{
			if (_pool[i].IsSleeping())
			{
				Vector3 rand = this.gameObject.transform.position;
				rand.x += Random.Range(_spawnRangeMin.x, _spawnRangeMax.x);
				rand.y += Random.Range(_spawnRangeMin.y, _spawnRangeMax.y);
				
				Collider[] things;
				if (!IgnoreInTheWay)
				{
					things = Physics.OverlapSphere(rand, InTheWayRange, ~(1 << 23));
				}
				else
				{
					things = null;
				}
				if (things == null || things.Length == 0)
				{
					_activeObjects.Add(_pool[i]);
					_pool[i].transform.position = rand;
					_pool[i].WakeUp();
					spawned = true;
				}
			}
		}
		return spawned;
	}

	/// <summary>
	/// Subtracts step but never goes below MinSpawnInterval: with 1.2, step 0.5 and a minimum of 1,
	/// the result 0.7 is clamped to 1.
	/// </summary>
	public void IncreaseSpawnInterval(float step)
	{
		if (_spawnInterval - step > MinSpawnInterval)
			_spawnInterval -= step;
		else
			_spawnInterval = MinSpawnInterval;
	}

	/// <summary>
	/// Adds step the same way, clamping at MaxSpawnInterval.
	/// </summary>
	public void DecreaseSpawnInterval(float step)
	{
		if (_spawnInterval < MaxSpawnInterval - step)
			_spawnInterval += step;
		else
			_spawnInterval = MaxSpawnInterval;
	}

	public void ResetSpawnInterval()
	{
		_spawnInterval = InitialSpawnInterval;
	}

	public void Go()
	{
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
}

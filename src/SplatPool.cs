/*
 * Fixed-size ring of splat objects fed by a position queue. The pool is built on the first Update.
 * After that, each frame takes at most one queued position. It reuses the next slot in order,
 * overwriting the oldest splat once all are in use: with MaxSplats 10, the 11th splat takes slot 0
 * again. Each reused splat gets position jitter, a random scale and a random drag, and is then
 * shown.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SplatPool : MonoBehaviour 
{
	public float MinDrag = 20f;
	public float MaxDrag = 40f;

	public int MaxSplats = 10;

	public float RandomPosRadius = 0.1f;
	public float OffsetZ = 1f;
	public float ScaleMin = 1f;
	public float ScaleMax = 2f;

	[SerializeField]
	private GameObject _splatterPrefab;

	private GameObject[] _pool;
	private Rigidbody[] _poolBodies;
	private Splat[] _poolSplat;

	private int _currentPoolIndex;
	List<Vector3> _splatRequest = new List<Vector3>();

	private enum STATES
	{
		LIMBO,
		RUNNING
	}

	private STATES _state;

	private void Start()
	{

	}

	private void Update()
	{
		switch (_state)
		{
			case STATES.LIMBO:
				// Requests made before the pool exists simply wait in the queue.
				InitializePool();
				_state = STATES.RUNNING;
				break;

			case STATES.RUNNING:
				HandleSplatRequest();
				break;
		}
	}

	private void InitializePool()
	{
			_pool = new GameObject[MaxSplats];
			_poolBodies = new Rigidbody[MaxSplats];
			_poolSplat = new Splat[MaxSplats];

			for (int i = 0; i < MaxSplats; i++)
			{
				_pool[i] = GameObject.Instantiate(_splatterPrefab, Vector3.zero, Quaternion.identity);
				_pool[i].transform.parent = gameObject.transform;
				_poolBodies[i] = _pool[i].GetComponentInChildren<Rigidbody>();
				_poolSplat[i] = _pool[i].GetComponentInChildren<Splat>();
			}
			
			// Starts at -1 so the first increment selects slot 0.
			_currentPoolIndex = -1;
	}

	public void RequestSplat(Vector3 pos)
	{
		_splatRequest.Add(pos);
	}

	private void HandleSplatRequest()
	{
		if (_splatRequest.Count > 0)
		{
			_currentPoolIndex++;
			if (_currentPoolIndex >= MaxSplats)
			{
				_currentPoolIndex = 0;
			}
			
			// Kept kinematic while it is moved, then released with a fresh drag so it falls again
			// from the new spot.
			_poolBodies[_currentPoolIndex].isKinematic = true;
			
			Vector3 pos = _splatRequest[0];
			
			// Position is jittered by up to ±RandomPosRadius in x and y and pushed OffsetZ along
			// z.
			pos.x += Random.Range(-RandomPosRadius, RandomPosRadius);
			pos.y += Random.Range(-RandomPosRadius, RandomPosRadius);
			pos.z += OffsetZ;
			
			float scale = Random.Range(ScaleMin, ScaleMax);
			
			_pool[_currentPoolIndex].transform.position = pos;
			_pool[_currentPoolIndex].transform.localScale = new Vector3(scale, scale, scale);
			_poolBodies[_currentPoolIndex].drag = Random.Range(MinDrag, MaxDrag);
			_poolBodies[_currentPoolIndex].isKinematic = false;
			_poolSplat[_currentPoolIndex].ShowSplat();
			_splatRequest.RemoveAt(0);
		}
	}
}

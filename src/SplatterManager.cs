/*
 * Global entry point for blood splats. Any code can call the static RequestSplat without a
 * reference. Each frame after the first, one queued position is forwarded to a randomly chosen
 * SplatPool. The queue is static, so it outlives any one manager instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class SplatterManager : MonoBehaviour 
{
	public static SplatterManager Instance;

	[SerializeField]
	private SplatPool[] _splats;
	static List<Vector3> _splatRequest = new List<Vector3>();

	private enum STATES
	{
		LIMBO,
		RUNNING
	}

	private STATES _state;

	private void Awake()
	{
		// The most recently awakened manager becomes Instance.
		Instance = this;
	}
	
	private void Update()
	{
		switch (_state)
		{
			case STATES.LIMBO:
				_state = STATES.RUNNING;
				break;

			case STATES.RUNNING:
				HandleSplatRequest();
				break;
		}
	}

	public static void RequestSplat(Vector3 pos)
	{
		_splatRequest.Add(pos);
	}

	private void HandleSplatRequest()
	{	
		if (_splatRequest.Count > 0)
		{		
			// _splats must not be empty; the integer Random.Range can pick any of its pools.
			_splats[Random.Range(0, _splats.Length)].RequestSplat(_splatRequest[0]);
			_splatRequest.RemoveAt(0);
		}
	}
}

using UnityEngine;

/// <summary>
/// A fixed list of random draws between Min and Max, both included, made on first use and handed
/// out in order, round and round.
/// </summary>
[System.Serializable]
public class RandomRangeCacheFloat
{
	public float Min;
	public float Max;
	public int CacheSize = 100;

	private float[] _cache;
	private int _current;

	public float Value()
	{
		if (_cache == null)
		{
			_cache = new float[CacheSize];
			for (int i = 0; i < _cache.Length; i++)
				_cache[i] = Random.Range(Min, Max);
		}

		float value = _cache[_current];
		_current++;
		if (_current == _cache.Length)
			_current = 0;
		return value;
	}
}

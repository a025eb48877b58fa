using UnityEngine;

/// <summary>
/// A fixed list of random draws from Min up to but not including Max, made on first use and handed
/// out in order, round and round.
/// </summary>
[System.Serializable]
public class RandomRangeCacheInt
{
	public int Min;
	public int Max;
	public int CacheSize = 100;

	private int[] _cache;
	private int _current;

	public int Value()
	{
		if (_cache == null)
		{
			_cache = new int[CacheSize];
			for (int i = 0; i < _cache.Length; i++)
				_cache[i] = Random.Range(Min, Max);
		}

		int value = _cache[_current];
		_current++;
		if (_current == _cache.Length)
			_current = 0;
		return value;
	}
}

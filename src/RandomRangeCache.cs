/// <summary>
/// A fixed list of random draws, made on first use and handed out in order, round and round.
/// </summary>
[System.Serializable]
public abstract class RandomRangeCache<T>
{
	public int CacheSize = 100;

	private T[] _cache;
	private int _current;

	protected abstract T Draw();

	public T Value()
	{
		if (_cache == null)
		{
			_cache = new T[CacheSize];
			for (int i = 0; i < _cache.Length; i++)
				_cache[i] = Draw();
		}

		T value = _cache[_current];
		_current++;
		if (_current == _cache.Length)
			_current = 0;
		return value;
	}
}

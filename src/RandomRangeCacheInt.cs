using UnityEngine;

/// <summary>
/// Cached draws from Min up to but not including Max.
/// </summary>
[System.Serializable]
public class RandomRangeCacheInt : RandomRangeCache<int>
{
	public int Min;
	public int Max;

	protected override int Draw()
	{
		return Random.Range(Min, Max);
	}
}

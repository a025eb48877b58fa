using UnityEngine;

/// <summary>
/// Cached draws between Min and Max, both included.
/// </summary>
[System.Serializable]
public class RandomRangeCacheFloat : RandomRangeCache<float>
{
	public float Min;
	public float Max;

	protected override float Draw()
	{
		return Random.Range(Min, Max);
	}
}

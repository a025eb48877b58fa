/*
 * A serializable, non-component form of the spawn timing rule. Setup sets the first deadline
 * StartDelay seconds ahead. Each Spawn call past the deadline requests between MinAmount and
 * MaxAmount spawns, and the next request comes MinInterval to MaxInterval seconds later. A
 * MaxAmount of zero or less disables it.
 */
using UnityEngine;

[System.Serializable]
public class SpawnerSettings
{
    public SpawnerManager Spawner;

    public float StartDelay;

    public float MinInterval;

    public float MaxInterval;

    public int MinAmount;

    public int MaxAmount;

    private float _timeToSpawn;

    public void Setup()
    {
        _timeToSpawn = StartDelay + Time.timeSinceLevelLoad;
    }

    public void Spawn()
    {
        if (MaxAmount > 0 && Time.timeSinceLevelLoad >= _timeToSpawn)
        {
            Spawner.Spawn(Random.Range(MinAmount, MaxAmount+1));
            _timeToSpawn = Time.timeSinceLevelLoad + Random.Range(MinInterval, MaxInterval);
        }
    }
}

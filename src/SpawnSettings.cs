/*
 * A time-driven spawn rule for one spawner. After StartDelay it requests a random count between
 * MinAmount and MaxAmount, then waits a random interval before the next request. When Automatic is
 * set it runs on its own; otherwise a Wave calls Setup and then Spawn each frame. Setup also
 * passes FleshParts to the score manager.
 */
using UnityEngine;

[System.Serializable]
public class SpawnSettings : MonoBehaviour
{
    [SerializeField]
    private ScoreManager _scoreManager;

    public SpawnerManager Spawner;

    public float StartDelay;

    public float MinInterval;

    public float MaxInterval;

    public int MinAmount;

    public int MaxAmount;

    private float _timeToSpawn;

    public bool Automatic;

    public int FleshParts = 11;

    public void Setup()
    {
        if (_scoreManager != null)
        {
            _scoreManager.FleshParts = FleshParts;
        }        

        // If Spawn is called without Setup, the deadline is still 0 and spawning starts at once.
        _timeToSpawn = StartDelay + Time.timeSinceLevelLoad;
    }

    public void Spawn()
    {
        // A MaxAmount of zero or less turns this rule off.
        if (MaxAmount > 0 && Time.timeSinceLevelLoad >= _timeToSpawn)
        {
            // The integer upper bound is exclusive, hence the +1: MinAmount 1 and MaxAmount 3 give
            // 1, 2 or 3.
            Spawner.Spawn(Random.Range(MinAmount, MaxAmount + 1));
            _timeToSpawn = Time.timeSinceLevelLoad + Random.Range(MinInterval, MaxInterval);
        }
    }

    public void Start()
    {
        if (Automatic)
        {
            Setup();
        }
    }

    public void Update()
    {
        if (Automatic)
        {
            Spawn();
        }
    }
}

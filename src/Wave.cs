/*
 * Groups the SpawnSettings found among its active children and forwards Setup and Spawn to each.
 * WaveManager reads Duration, DelayAfterWave and Loop to decide how long this wave runs.
 */
using UnityEngine;

public class Wave : MonoBehaviour
{
    [SerializeField]
    private SpawnSettings[] _spawnSettings;

    public float Duration;

    public float DelayAfterWave;

    public bool Loop;

    void Start()
    {
        // The parameterless lookup covers only active children.
        _spawnSettings = GetComponentsInChildren<SpawnSettings>();
    }

    public void Setup()
    {
        int max = _spawnSettings.Length;
        for (int i = 0; i < max; i++)
        {
            _spawnSettings[i].Setup();
        }
    }

    public void Spawn()
    {
        int max = _spawnSettings.Length;
        for (int i = 0; i < max; i++)
        {
            _spawnSettings[i].Spawn();
        }
    }
}

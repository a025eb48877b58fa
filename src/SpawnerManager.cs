/*
 * Queues spawn requests and releases them one at a time to randomly chosen child spawners.
 * Spawn(amount) only adds to a counter. Update releases one request per gap of 0.1 to 0.5 seconds,
 * and each release picks a spawner through the random cache and plays the launch sound. Pause and
 * Resume are forwarded to every spawner, and the context menu entries queue fixed counts from the
 * editor.
 */
using UnityEngine;

public class SpawnerManager : MonoBehaviour
{
    [SerializeField]
    private ObjectSpawner[] _spawners;
    
    [SerializeField]
    private RandomRangeCacheInt _random;

    private int _totalSpawners;

    private bool[] _spawned;

    [SerializeField]
    private int _spawnRequests = 0;

    private float _timeToHandleNextSpawnRequest = 0;

    public SoundManager.SOUND LaunchSound = SoundManager.SOUND.LAUNCH;

    private float _minTimeBetweenSpawnRequests = 0.1f;

    private float _maxTimeBetweenSpawnRequests = 0.5f;
    
    void Start()
    {
        // Inactive spawners are included, so the flag array has one slot per child spawner.
        _spawners = GetComponentsInChildren<ObjectSpawner>(true);
        if (_spawners != null)
        {
            _totalSpawners = _spawners.Length;
            _spawned = new bool[_totalSpawners];
        }
        else
        {
            _totalSpawners = 0;
        }
    }

    public void Pause()
    {
        for (int i = 0; i < _totalSpawners; i++)
        {
            _spawners[i].Pause();
        }
    }

    public void Resume()
    {
        for (int i = 0; i < _totalSpawners; i++)
        {
            _spawners[i].Resume();
        }
    }
    
    void Update()
    {
        // Example: queuing 3 launches one now and each of the others 0.1 to 0.5 s after the one
        // before, so the burst takes up to about one second.
        if (_spawnRequests > 0 && Time.timeSinceLevelLoad >= _timeToHandleNextSpawnRequest)
        {
            _spawnRequests--;
            Spawn();
            _timeToHandleNextSpawnRequest = Time.timeSinceLevelLoad + Random.Range(_minTimeBetweenSpawnRequests, _maxTimeBetweenSpawnRequests);  // random help to keep the enemies from spawning all at one time.
        }
    }

    [ContextMenu("Spawn1")]
    public void Spawn1()
    {
        Spawn(1);
    }

    [ContextMenu("Spawn2")]
    public void Spawn2()
    {
        Spawn(2);
    }

    [ContextMenu("Spawn3")]
    public void Spawn3()
    {
        Spawn(3);
    }

    [ContextMenu("Spawn4")]
    public void Spawn4()
    {
        Spawn(4);
    }

    [ContextMenu("Spawn5")]
    public void Spawn5()
    {
        Spawn(5);
    }

    public void Spawn(int amount)
    {
        // Requests add up, and the queue is only worked while the count is above zero.
        _spawnRequests += amount;
    }

    private void Spawn()
    {
        // The value is used directly as an index, so it must fall within the spawner count.
        int spawnerIndex = _random.Value();

        _spawners[spawnerIndex].Spawn();
        SoundManager.Play(LaunchSound);
    }

    /// <summary>
    /// Claims the given slot if it is free, otherwise the lowest free slot, and returns -1 when
    /// every slot is taken.
    /// </summary>
    private int SetFlag(int spawner)
    {
        int index;
        if (!_spawned[spawner])
        {
            _spawned[spawner] = true;
            index = spawner;
        }
        else
        {
            // look for free spawn loc.
            index = -1;
            for (int i = 0; i < _totalSpawners && index == -1; i++)
            {
                if (!_spawned[i])
                {
                    _spawned[i] = true;
                    index = i;
                }
            }            
        }

        return index;
    }

    private void ClearFlags()
    {
        // Marks every slot free again for SetFlag.
        for (int i = 0; i < _totalSpawners; i++)
        {
            _spawned[i] = false;
        }
    }
}

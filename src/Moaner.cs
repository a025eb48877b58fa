/*
 * Plays random moan clips on three AudioSources, each waiting a random 1 to 5 seconds between
 * plays. Start creates the sources and fills a 100-entry table of random clip indices that all
 * sources walk through in a ring. Each frame, Update either lets each source try to play or stops
 * it when PDSound reports sound off. All of this state is static.
 */
using UnityEngine;

public class Moaner : MonoBehaviour
{
    [SerializeField]
    private AudioClip[] _moans;
    private static AudioSource[] _source;
    private static float[] _nextSound;

    private static Moaner _instance = null;

    /// <summary>
    /// Precomputed indices are reused cyclically, so the moan order repeats every 100 plays.
    /// </summary>
    private static int[] _soundIndex = new int[100];
    private static int _currentSound;

    void Awake()
    {
        _instance = this;
    }

    void Destroy()
    {
        _instance = null;
    }

    // Use this for initialization
    void Start()
    {
        _instance = this;

        _source = new AudioSource[3];
        _nextSound = new float[3];
        for (int i = 0; i < _source.Length; i++)
        {
            _source[i] = gameObject.AddComponent<AudioSource>();
            _nextSound[i] = Time.unscaledTime + Random.Range(1.0f, 5.0f);
        }

        for (int i = 0; i < _soundIndex.Length; i++)
            _soundIndex[i] = UnityEngine.Random.Range(0, _moans.Length);
        _currentSound = 0;

    }

    void Update()
    {

        for (int i = 0; i < _source.Length; i++)
        {
            if (PDSound.IsSoundOn())
                Play(i);
            else
                _source[i].Stop();
        }
    }

    void Play(int index)
    {

        if (!_source[index].isPlaying && Time.unscaledTime >= _nextSound[index])
        {

            _source[index].clip = _moans[_soundIndex[_currentSound]];
            _source[index].Play();
            // Example: a 2 s clip started at t=10 with a random gap of 3 plays next no earlier
            // than t=15.
            _nextSound[index] = Time.unscaledTime + _source[index].clip.length + Random.Range(1.0f, 5.0f);

            _currentSound++;
            if (_currentSound == _soundIndex.Length)
                _currentSound = 0;
        }
    }
}

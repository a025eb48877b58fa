/*
 * While the time scale is not 1, advances its particle system by the real, unscaled frame time
 * each frame, so it keeps moving during slow motion or a zero time scale.
 */
using UnityEngine;

public class UnscaledTimeParticle : MonoBehaviour
{
    private ParticleSystem _particle;

    void Start()
    {
        _particle = GetComponent<ParticleSystem>();
    }

    void Update()
    {
        if (Time.timeScale != 1 && _particle != null)
        {
            _particle.Simulate(Time.unscaledDeltaTime, true, false);
        }
    }
}

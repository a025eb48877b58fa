using UnityEngine;

/// <summary>
/// Passes its horizontal push range to each spawned ragdoll, barrel or power-up.
/// </summary>
public class LaunchSpawner : ObjectSpawner
{
    public float MinPushX;
    public float MaxPushX;

    public RandomRangeCacheFloat MyRandom;

    // Runs when each object is spawned.
    protected override void InitializeObject(SpawnableObject obj)
    {
        // Set up ragdoll for launching.
        SpawnableRagdoll ragdoll = obj.GetComponent<SpawnableRagdoll>();
        if (ragdoll != null)
        {
            ragdoll.MinPushX = MinPushX;
            ragdoll.MaxPushX = MaxPushX;
            ragdoll.MyRandom = MyRandom;
        }

        // Set up barrel for launching,
        ExplosiveBarrel barrel = obj.GetComponent<ExplosiveBarrel>();
        if (barrel != null)
        {
            barrel.MinPushX = MinPushX;
            barrel.MaxPushX = MaxPushX;
            barrel.MyRandom = MyRandom;
        }

        // Set up the powerup for launching
        SpawnablePowerUp powerup = obj.GetComponent<SpawnablePowerUp>();
        if (powerup != null)
        {
            // Power-ups get the push range but not MyRandom.
            powerup.MinPushX = MinPushX;
            powerup.MaxPushX = MaxPushX;
        }

    }
}

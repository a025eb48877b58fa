/*
 * Copies its inspector values into the shared static drag, launch force factor and slice force
 * every frame, so edits made during play take effect at once.
 */
using UnityEngine;

public class SetRagdollDrag : MonoBehaviour
{
    public float Drag;
    public float ForceFactor = 1;
    public float SliceForce = 7;

    void Start()
    {
        
    }
    
    void Update()
    {
        SpawnableRagdoll.Drag = Drag;
        SpawnableRagdoll.ForceFactor = ForceFactor;
        SpawnZombie.SliceForce = SliceForce;
    }
}

/*
 * Turns the renderers under a limb into loose golden bonus pieces. Prepare gives each renderer's
 * object a disabled box collider and a kinematic, gravity-free rigidbody, and subscribes Pop to
 * the slice event of the DismemberSliceable on the parent. Pop unsubscribes, then makes each piece
 * visible and dynamic, detaches it, adds a BonusSliceable that carries the hit and miss effects,
 * and kicks it upward. Pop reads the arrays that Prepare fills, so Prepare must run first.
 */
using UnityEngine;

public class GoldenLimb : MonoBehaviour
{
    private Rigidbody[] _bodies;

    private Renderer[] _renderers;

    private BoxCollider[] _colliders;

    public GameObject HitPrefab;

    public GameObject MissPrefab;

    void Start()
    {        
    }

    void Update()
    {
    }

    void OnDestroy()
    {
    }

    public void Prepare()
    {
        // The true argument includes inactive children.
        _renderers = gameObject.GetComponentsInChildren<Renderer>(true);
        _colliders = new BoxCollider[_renderers.Length];
        _bodies = new Rigidbody[_renderers.Length];
        for (int i = 0; i < _renderers.Length; i++)
        {
            _colliders[i] = _renderers[i].gameObject.AddComponent<BoxCollider>();
            // The collider stays off here; BonusSliceable enables it once its waking blink ends.
            _colliders[i].enabled = false;

            _bodies[i] = _renderers[i].gameObject.AddComponent<Rigidbody>();
            _bodies[i].isKinematic = true;
            _bodies[i].useGravity = false;
            _bodies[i].drag = 10;
        }

        // Requires a DismemberSliceable on the direct parent.
        transform.parent.GetComponent<DismemberSliceable>().OnSliced += Pop;
    }

    public void Pop(DismemberSliceable target, Vector3 force, Vector3 pos)
    {
        // Unsubscribing first keeps a later slice of the same parent from popping these pieces
        // again.
        transform.parent.GetComponent<DismemberSliceable>().OnSliced -= Pop;
        
        for (int i = 0; i < _renderers.Length; i++)
        {
            _renderers[i].enabled = true;
            _bodies[i].isKinematic = false;
            _bodies[i].useGravity = true;
            // Detaching frees each piece from the body's transform.
            _bodies[i].transform.parent = null;

            BonusSliceable sliceable = _bodies[i].gameObject.AddComponent<BonusSliceable>();
            
            // An upward impulse of 10 is applied at the sliced target's position, so a piece away
            // from that point also spins. The event's own force and position are ignored.
            _bodies[i].AddForceAtPosition(new Vector3(0,10,0), target.gameObject.transform.position, ForceMode.Impulse);

            // Assigned after AddComponent; BonusSliceable reads these fields only when it handles
            // a slice in Update.
            if (HitPrefab != null)
            {
                sliceable.HitPrefab = HitPrefab;
            }

            if (MissPrefab != null)
            {
                sliceable.MissPrefab = MissPrefab;
            }
        }
    }
}

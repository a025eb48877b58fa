/*
 * Randomly decides which limbs of a figure show flesh and which show bone, then pushes each choice
 * to that limb's MeshModifier. The limb list can be filled from child objects through the FIND
 * context menu.
 */
using UnityEngine;

public class FiletZombie : MonoBehaviour
{
    [SerializeField]
    private MeshModifier[] _limbs;

    private int _fleshMeshIndex = 0;

    private int _boneMeshIndex = 1;

    void Start()
    {
        
    }
    
    void Update()
    {
        
    }

    public void SetZombie(int fleshParts)
    {
        int[] others;
        int i, index;
        int max = _limbs.Length;

        others = new int[_limbs.Length];

        if (fleshParts > max)
        {
            fleshParts = max;
        }

        for (i = 0; i < max; i++)
        {
            others[i] = _boneMeshIndex;
        }

        // Example: with 11 limbs and fleshParts 3, all start as bone (1), three distinct random
        // limbs become flesh (0), and each limb gets mesh 0 or 1 with the matching bone flag.
        // Clamping keeps at least as many bone slots as picks, so the retry loop always finds one.
        // A negative count leaves every limb as bone.
        for (i = 0; i < fleshParts; i++)
        {
            index = Random.Range(0, max);

            Debug.Log("Flesh Index:" + index);

            while (others[index] == _fleshMeshIndex)
            {
                index = Random.Range(0, max);
            }

            others[index] = _fleshMeshIndex;
        }

        for (i = 0; i < max; i++)
        {
            _limbs[i].SetMesh(others[i], others[i] == _boneMeshIndex);
        }
    }

    [ContextMenu("FIND")]
    private void GetMeshModifiers()
    {
        _limbs = gameObject.GetComponentsInChildren<MeshModifier>();
    }
}

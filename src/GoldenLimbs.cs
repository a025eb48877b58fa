/*
 * At start, with probability ChanceForGoldenLimb, picks one active child GoldenLimb, prepares it
 * and gives it the shared hit and miss effects; otherwise it stores -1 to mean no limb. PopLimb
 * triggers the chosen limb by hand from the context menu.
 */
using UnityEngine;

public class GoldenLimbs : MonoBehaviour
{
    [SerializeField]
    private GoldenLimb[] _limbs;

    [SerializeField]
    private GameObject _hitPrefab;
    
    [SerializeField]
    private GameObject _missPrefab;

    public float ChanceForGoldenLimb = 0.5f;

    [SerializeField]
    private int _limb = -1;

    void Start()
    {
        SetLimbs();
    }
    
    void Update()
    {
        
    }

    public void SetLimbs()
    {
        _limbs = gameObject.GetComponentsInChildren<GoldenLimb>(false);
        if (_limbs != null && _limbs.Length > 0)
        {
            // Example: with the default 0.5, a roll of 0.3 picks a limb, while a roll of 0.7
            // leaves _limb at -1.
            if (Random.Range(0f, 1f) < ChanceForGoldenLimb)
            {
                _limb = Random.Range(0, _limbs.Length);
                // Prepare runs before the effects are assigned; the order does not matter because
                // the limb reads them only in Pop.
                _limbs[_limb].Prepare();
                _limbs[_limb].HitPrefab = _hitPrefab;
                _limbs[_limb].MissPrefab = _missPrefab;
            }
            else
            {
                _limb = -1;
            }
        }
    }

    [ContextMenu("POP")]
    public void PopLimb()
    {
        // Fails when no limb was chosen (_limb is -1). The target is the sliceable Prepare subscribed to.
        _limbs[_limb].Pop(_limbs[_limb].transform.parent.GetComponent<DismemberSliceable>(), Vector3.zero, Vector3.zero);
    }
}

/*
 * At start, picks one body part variant at random, shows its renderer and registers it with the
 * sliceable, and gives the sliced part the matching top and bottom renderers.
 */
using UnityEngine;

public class RandomizeBodyPart : MonoBehaviour
{
    [SerializeField]
    private Renderer[] _renderers;

    [SerializeField]
    private GoreSliceable _sliceable;

    [SerializeField]
    private SlicedPart _part;

    [SerializeField]
    private Renderer[] _slicedTopRenderers;

    [SerializeField]
    private Renderer[] _slicedBottomRenderers;

    void Start()
    {
        // The same index selects from all three arrays, so the top and bottom arrays must follow
        // the order of _renderers and be at least as long.
        int i = Random.Range(0, _renderers.Length);

        _renderers[i].enabled = true;
        _sliceable.SetRenderer(_renderers[i], 0);

        _part.SetRenderer(_slicedTopRenderers[i], 0);
        _part.SetRenderer(_slicedBottomRenderers[i], 1);
    }
}

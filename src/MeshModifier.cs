/*
 * Swaps a limb between mesh variants and keeps its GoreSliceable flags in step; a linked modifier
 * receives the same change. It also listens for slices of its GoreSliceable and switches non-bone
 * limbs to mesh 1.
 */
using UnityEngine;

public class MeshModifier : MonoBehaviour
{
    [SerializeField]
    private GoreSliceable _sliceAble;

    [SerializeField]
    private SkinnedMeshRenderer _renderer;

    [SerializeField]
    private Mesh[] _meshes;

    [SerializeField]
    private MeshModifier _linked;
    
    void Start()
    {
        if (_sliceAble != null)
        {
            // Paired with the unsubscribe in OnDestroy, so the event stops calling a destroyed
            // modifier.
            _sliceAble.OnSliced += HandleOnSliced;
        }
    }

    void OnDestroy()
    {
        if (_sliceAble != null)
        {
            _sliceAble.OnSliced -= HandleOnSliced;
        }
    }

    private void HandleOnSliced(GoreSliceable target)
    {
        if (!target.IsBone)
        {
            SetMesh(1, false);
        }
    }

    /// <summary>
    /// Sets the mesh.
    /// </summary>
    /// <param name="index">Always should be 0-1.</param>
    public void SetMesh(int index, bool isBone)
    {
        // Missing or out-of-range data skips only the mesh swap; the sliceable flags and the
        // linked modifier are still updated.
        if (_meshes != null && _renderer != null && index >=0 && index < _meshes.Length)
        {
            _renderer.sharedMesh = _meshes[index];
        }

        if (_sliceAble != null)
        {
            _sliceAble.IsBone = isBone;
            _sliceAble.FiletMode = false;
        }

        if (_linked != null)
        {
            // The linked modifier applies the same index and bone flag, then passes them on to its
            // own link.
            _linked.SetMesh(index, isBone);
        }
    }
}

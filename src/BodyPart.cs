/*
 * At start, puts the first listed mesh on the skinned renderer; nothing else runs.
 */
using UnityEngine;

public class BodyPart : MonoBehaviour
{
    [SerializeField]
    private Mesh[] _meshes;

    [SerializeField]
    private SkinnedMeshRenderer _renderer;
    
    void Start()
    {
        _renderer.sharedMesh = _meshes[0];
    }
    
    void Update()
    {
        
    }
}

/*
 * Gives an animal a random look at start by assigning one entry of _bodies, a set of six meshes,
 * to its six skinned mesh renderers.
 */
using UnityEngine;

public class FluffyAnimal : MonoBehaviour
{
    [SerializeField]
    private SkinnedMeshRenderer _head;
    [SerializeField]
    private SkinnedMeshRenderer _torso;
    [SerializeField]
    private SkinnedMeshRenderer _leftArm;
    [SerializeField]
    private SkinnedMeshRenderer _rightArm;
    [SerializeField]
    private SkinnedMeshRenderer _leftFoot;
    [SerializeField]
    private SkinnedMeshRenderer _rightFoot;

    [System.Serializable]
    struct BodyMeshes
    {
        public Mesh Head;
        public Mesh Torso;
        public Mesh LeftArm;
        public Mesh RightArm;
        public Mesh LeftFoot;
        public Mesh RightFoot;
    }

    [SerializeField]
    BodyMeshes[] _bodies;

	// Use this for initialization
	void Start ()
    {
        // The integer Random.Range excludes its upper bound, so the index runs from 0 to Length −
        // 1.
        SetBody(Random.Range(0,_bodies.Length));
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    void SetBody(int bodyIndex)
    {
        // sharedMesh assigns the mesh asset itself rather than a copy for each renderer.
        _head.sharedMesh = _bodies[bodyIndex].Head;
        _torso.sharedMesh = _bodies[bodyIndex].Torso;
        _leftArm.sharedMesh = _bodies[bodyIndex].LeftArm;
        _rightArm.sharedMesh = _bodies[bodyIndex].RightArm;
        _leftFoot.sharedMesh = _bodies[bodyIndex].LeftFoot;
        _rightFoot.sharedMesh = _bodies[bodyIndex].RightFoot;
    }
}

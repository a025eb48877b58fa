/*
 * Turns the skinned meshes under this object into a rig of separate rigid pieces, and is run from
 * the inspector's context menu. Bake clears the target root. For each SkinnedMeshRenderer it then
 * creates a same-named child under a "Limbs" node, with a mesh filter, a renderer, a kinematic
 * rigidbody, a fixed joint and a GoreSliceable, and Swap fills it with a recentred snapshot of the
 * skinned pose. SetJoints finds those children by name, chains their joints into a body and gives
 * each GoreSliceable its joints and neighbouring bodies; AddBrain and SetSlicedParts read the
 * fields it sets, so they must run after it. Last, the root is rotated, carrying everything built
 * under it.
 */
using UnityEngine;

public class SkinnedMeshBaker : MonoBehaviour
{
    /// <summary>
    /// Scratch mesh that Swap creates anew on every call, so any serialized value is replaced on
    /// the first bake.
    /// </summary>
    [SerializeField] private Mesh _bakedMesh;
    /// <summary>
    /// Set by Bake to the renderer being converted and read by Swap; after a bake it holds the last
    /// renderer processed.
    /// </summary>
    [SerializeField] private SkinnedMeshRenderer _renderer;
    /// <summary>
    /// Object that receives the baked rig; all of its existing active children are destroyed at the
    /// start of each bake.
    /// </summary>
    [SerializeField] private GameObject _targetRoot;
    [SerializeField] private GameObject _bloodPrefab;
    /// <summary>
    /// Set by Bake to the new piece's MeshFilter before each Swap call, which writes the baked mesh
    /// into it.
    /// </summary>
    [SerializeField] private MeshFilter _target;
    /// <summary>
    /// The instance keeps the prefab's name, and SetSlicedParts finds parts by paths starting with
    /// GoreParts/, so this prefab must be named GoreParts and hold the HeadTop-style children.
    /// </summary>
    [SerializeField] private GameObject _partsPrefab;
    [SerializeField] private GameObject _brainPrefab;
    [SerializeField] private string _zombieName = "zombie1";
    /// <summary>
    /// The "Limbs" node created by Bake; every baked piece is parented under it, and SetJoints
    /// searches its direct children.
    /// </summary>
    private Transform _linkedRoot;
    /// <summary>
    /// This and the piece fields below are filled by SetJoints and read by AddBrain and
    /// SetSlicedParts; they stay null until a bake reaches SetJoints.
    /// </summary>
    private GoreSliceable head;
    private GameObject leftSpine1;
    private GameObject leftSpine;
    private GameObject rightSpine1;
    private GameObject rightSpine;
    private GameObject leftPelvis;
    private GameObject rightPelvis;
    private GameObject leftHand;
    private GameObject leftForeArm;
    private GameObject leftUpperArm;
    private GameObject rightHand;
    private GameObject rightForeArm;
    private GameObject rightUpperArm;
    private GameObject leftFoot;
    private GameObject leftCalf;
    private GameObject leftThigh;
    private GameObject rightFoot;
    private GameObject rightCalf;
    private GameObject rightThigh;

    /// <summary>
    /// Entry point from the inspector's context menu; DestroyImmediate is used because a deferred
    /// Destroy is not allowed outside play mode.
    /// </summary>
    [ContextMenu("BAKE")]
    void Bake()
    {
        // The array includes _targetRoot itself, which the inner check skips, so only its
        // descendants are removed.
        var transforms = _targetRoot.GetComponentsInChildren<Transform>();
        for (int i = 0; i < transforms.Length; i++)
        {
            // Destroying a parent also destroys its children, and Unity's equality then reports
            // those later entries as null, so they are skipped instead of destroyed twice.
            if (transforms[i] != null)
            {
                if (transforms[i].gameObject != _targetRoot.gameObject)
                {
                    DestroyImmediate(transforms[i].gameObject);
                }
            }
        }

        // Resets the root to the origin with no rotation, so pieces placed by world position in
        // Swap line up with it; the final Rotate in Bake turns everything afterwards.
        _targetRoot.transform.position = Vector3.zero;
        _targetRoot.transform.rotation = Quaternion.identity;

        // Created at the world origin, which after the reset above is also the root's position.
        GameObject linkedRoot = new GameObject();
        linkedRoot.name = "Limbs";
        _linkedRoot = linkedRoot.transform;
        _linkedRoot.parent = _targetRoot.transform;

        // Searches this object's hierarchy, not _targetRoot; each renderer found yields one piece.
        var skinned = GetComponentsInChildren<SkinnedMeshRenderer>();

        for (int i = 0; i < skinned.Length; i++)
        {
            // The piece keeps the renderer's object name, such as mesh_Head, which SetJoints
            // relies on to find it.
            GameObject target = new GameObject(skinned[i].gameObject.name);
            target.layer = _targetRoot.layer;
            // Parenting keeps the world position at the origin; Swap later moves the piece to its
            // mesh centre.
            target.transform.parent = _linkedRoot.transform;

            // _target and _renderer are how this loop hands the current piece and its source to
            // Swap.
            _target = target.AddComponent<MeshFilter>();
            target.AddComponent<MeshRenderer>().sharedMaterial = skinned[i].sharedMaterial;
            _renderer = skinned[i];

            target.AddComponent<Rigidbody>();
            // These two pieces join two neighbours each, so they get a second FixedJoint;
            // SetJoints reads both through GetComponents with indexes 0 and 1.
            if (target.name.Equals("mesh_L_Pelvis") || target.name.Equals("mesh_R_Spine"))
                target.AddComponent<FixedJoint>();
            // Every piece gets at least one joint, so GetComponent<FixedJoint> in SetJoints always
            // finds the first one.
            target.AddComponent<FixedJoint>();


            // The GoreSliceable is given the piece's renderer, an effect size of 1 and the blood
            // prefab at index 0.
            target.AddComponent<GoreSliceable>();
            target.GetComponent<GoreSliceable>().AddRenderer(target.GetComponent<MeshRenderer>());
            target.GetComponent<GoreSliceable>().SetSliceEffectPrefabSize(1);
            target.GetComponent<GoreSliceable>().SetSlicedEffectPrefab(_bloodPrefab, 0);



            // Kinematic and without gravity, so the pieces hold their baked pose instead of moving
            // under physics.
            target.GetComponent<Rigidbody>().useGravity = false;
            target.GetComponent<Rigidbody>().isKinematic = true;

            // Reads the _target and _renderer just set, so it must stay after them in each
            // iteration.
            Swap();
        }

        // Runs once every piece exists, since it finds them by name under the Limbs node.
        SetJoints(_linkedRoot);
        // Parents under the head that SetJoints found, so it must follow that call.
        AddBrain();

        // Placed at the origin, matching the root while it is still unrotated.
        GameObject partNode = Instantiate(_partsPrefab, Vector3.zero, Quaternion.identity);
        partNode.transform.parent = _targetRoot.transform;
        // Removes the "(Clone)" suffix that Instantiate adds, so the GoreParts/... paths in
        // SetSlicedParts can match.
        partNode.name = _partsPrefab.name;

        // Parts are placed at the pieces' unrotated poses; the Rotate below then turns them
        // together with the pieces, since both sit under the root.
        SetSlicedParts(_targetRoot.transform);

        // Turns the whole rig 270 degrees about X as the last step; children keep their poses
        // relative to the root.
        _targetRoot.transform.Rotate(270, 0, 0);

    }

    /// <summary>
    /// Bakes the current pose of _renderer into a new mesh, shifts its vertices so the bounds
    /// centre sits at the local origin, and moves _target's object to that centre. For example,
    /// with a bounds centre of (0, 1.5, 0), vertex (0.1, 1.6, 0) becomes (0.1, 0.1, 0) and the
    /// object is placed at (0, 1.5, 0), so the piece pivots about its own middle.
    /// </summary>
    private void Swap()
    {
        _bakedMesh = new Mesh();

        // BakeMesh takes a snapshot of the skinned pose as it is now, so the model's pose when
        // BAKE runs is the one that gets frozen.
        _renderer.BakeMesh(_bakedMesh);
        var center = _bakedMesh.bounds.center;

        Vector3[] vertices = new Vector3[_bakedMesh.vertexCount];

        for (int i = 0; i < _bakedMesh.vertexCount; i++)
        {
            vertices[i] = _bakedMesh.vertices[i] - center;
        }

        _bakedMesh.vertices = vertices;
        // Recalculated so the bounds follow the shifted vertices; the logged centre should then be
        // near zero.
        _bakedMesh.RecalculateBounds();
        Debug.Log("MESH Center:"+ _bakedMesh.bounds.center);
        // Named after the source mesh, with a bake_ prefix.
        _bakedMesh.name = "bake_" + _renderer.sharedMesh.name;
        _target.sharedMesh = _bakedMesh;

        _target.gameObject.transform.position = center;
        // Added after the baked mesh is assigned, so the collider can size itself to the recentred
        // mesh.
        _target.gameObject.AddComponent<BoxCollider>();


    }
    /// <summary>
    /// Finds each piece by its exact name among root's direct children and links the pieces with
    /// their FixedJoints. It then gives each GoreSliceable the joints touching it and its
    /// neighbouring rigidbodies. A missing name makes Find return null and the .gameObject access
    /// throw, which ends the bake part way through.
    /// </summary>
    void SetJoints(Transform root)
    {
        head = root.Find("mesh_Head").gameObject.GetComponent<GoreSliceable>();
        leftSpine1 = root.Find("mesh_L_Spine1").gameObject;
        leftSpine = root.Find("mesh_L_Spine").gameObject;
        rightSpine1 = root.Find("mesh_R_Spine1").gameObject;
        rightSpine = root.Find("mesh_R_Spine").gameObject;
        leftPelvis = root.Find("mesh_L_Pelvis").gameObject;
        rightPelvis = root.Find("mesh_R_Pelvis").gameObject;
        leftHand = root.Find("mesh_L_Hand").gameObject;
        leftForeArm = root.Find("mesh_L_Forearm").gameObject;
        leftUpperArm = root.Find("mesh_L_UpperArm").gameObject;
        rightHand = root.Find("mesh_R_Hand").gameObject;
        rightForeArm = root.Find("mesh_R_Forearm").gameObject;
        rightUpperArm = root.Find("mesh_R_UpperArm").gameObject;
        leftFoot = root.Find("mesh_L_Foot").gameObject;
        leftCalf = root.Find("mesh_L_Calf").gameObject;
        leftThigh = root.Find("mesh_L_Thigh").gameObject;
        // Names are matched exactly as written here, including the space in the two right-leg
        // names.
        rightFoot = root.Find("mesh_R _Foot").gameObject;
        rightCalf = root.Find("mesh_R _Calf").gameObject;
        rightThigh = root.Find("mesh_R_Thigh").gameObject;

        // The head and the left and right upper spine form a closed loop: head to left, left to
        // right, right back to head.
        head.GetComponent<FixedJoint>().connectedBody = leftSpine1.GetComponent<Rigidbody>();
        leftSpine1.GetComponent<FixedJoint>().connectedBody = rightSpine1.GetComponent<Rigidbody>();
        rightSpine1.GetComponent<FixedJoint>().connectedBody = head.GetComponent<Rigidbody>();

        // Each limb is a chain toward the torso: hand to forearm to upper arm to upper spine, and
        // further down, foot to calf to thigh to pelvis.
        leftHand.GetComponent<FixedJoint>().connectedBody = leftForeArm.GetComponent<Rigidbody>();
        leftForeArm.GetComponent<FixedJoint>().connectedBody = leftUpperArm.GetComponent<Rigidbody>();
        leftUpperArm.GetComponent<FixedJoint>().connectedBody = leftSpine1.GetComponent<Rigidbody>();

        rightHand.GetComponent<FixedJoint>().connectedBody = rightForeArm.GetComponent<Rigidbody>();
        rightForeArm.GetComponent<FixedJoint>().connectedBody = rightUpperArm.GetComponent<Rigidbody>();
        rightUpperArm.GetComponent<FixedJoint>().connectedBody = rightSpine1.GetComponent<Rigidbody>();

        leftFoot.GetComponent<FixedJoint>().connectedBody = leftCalf.GetComponent<Rigidbody>();
        leftCalf.GetComponent<FixedJoint>().connectedBody = leftThigh.GetComponent<Rigidbody>();
        leftThigh.GetComponent<FixedJoint>().connectedBody = leftPelvis.GetComponent<Rigidbody>();

        rightFoot.GetComponent<FixedJoint>().connectedBody = rightCalf.GetComponent<Rigidbody>();
        rightCalf.GetComponent<FixedJoint>().connectedBody = rightThigh.GetComponent<Rigidbody>();
        rightThigh.GetComponent<FixedJoint>().connectedBody = rightPelvis.GetComponent<Rigidbody>();

        // The left pelvis's two joints connect across to the right pelvis and up to the left lower
        // spine.
        FixedJoint[] leftPelvisJoints = leftPelvis.GetComponents<FixedJoint>();
        leftPelvisJoints[0].connectedBody = rightPelvis.GetComponent<Rigidbody>();
        leftPelvisJoints[1].connectedBody = leftSpine.GetComponent<Rigidbody>();
            
        rightPelvis.GetComponent<FixedJoint>().connectedBody = rightSpine.GetComponent<Rigidbody>();

        leftSpine.GetComponent<FixedJoint>().connectedBody = leftSpine1.GetComponent<Rigidbody>();
        // The right lower spine's two joints connect across to the left lower spine and up to the
        // right upper spine.
        FixedJoint[] rightSpineJoints = rightSpine.GetComponents<FixedJoint>();
        rightSpineJoints[0].connectedBody = leftSpine.GetComponent<Rigidbody>();
        rightSpineJoints[1].connectedBody = rightSpine1.GetComponent<Rigidbody>();

        // From here each piece registers every joint that touches it, both its own and any
        // neighbour's joint connected to it; for example, the head lists its joint to the left
        // upper spine and the right upper spine's joint back to the head.
        head.AddJoint(head.GetComponent<FixedJoint>());
        head.AddJoint(rightSpine1.GetComponent<FixedJoint>());

        leftSpine1.GetComponent<GoreSliceable>().AddJoint(leftSpine1.GetComponent<FixedJoint>());
        leftSpine1.GetComponent<GoreSliceable>().AddJoint(head.GetComponent<FixedJoint>());
        leftSpine1.GetComponent<GoreSliceable>().AddJoint(leftUpperArm.GetComponent<FixedJoint>());
        leftSpine1.GetComponent<GoreSliceable>().AddJoint(leftSpine.GetComponent<FixedJoint>());

        
        rightSpine1.GetComponent<GoreSliceable>().AddJoint(rightSpine1.GetComponent<FixedJoint>());
        rightSpine1.GetComponent<GoreSliceable>().AddJoint(leftSpine1.GetComponent<FixedJoint>());
        rightSpine1.GetComponent<GoreSliceable>().AddJoint(rightUpperArm.GetComponent<FixedJoint>());
        rightSpine1.GetComponent<GoreSliceable>().AddJoint(rightSpineJoints[1]);

        leftHand.GetComponent<GoreSliceable>().AddJoint(leftHand.GetComponent<FixedJoint>());
        leftForeArm.GetComponent<GoreSliceable>().AddJoint(leftForeArm.GetComponent<FixedJoint>());
        leftForeArm.GetComponent<GoreSliceable>().AddJoint(leftHand.GetComponent<FixedJoint>());
        leftUpperArm.GetComponent<GoreSliceable>().AddJoint(leftUpperArm.GetComponent<FixedJoint>());
        leftUpperArm.GetComponent<GoreSliceable>().AddJoint(leftForeArm.GetComponent<FixedJoint>());

        rightHand.GetComponent<GoreSliceable>().AddJoint(rightHand.GetComponent<FixedJoint>());
        rightForeArm.GetComponent<GoreSliceable>().AddJoint(rightForeArm.GetComponent<FixedJoint>());
        rightForeArm.GetComponent<GoreSliceable>().AddJoint(rightHand.GetComponent<FixedJoint>());
        rightUpperArm.GetComponent<GoreSliceable>().AddJoint(rightUpperArm.GetComponent<FixedJoint>());
        rightUpperArm.GetComponent<GoreSliceable>().AddJoint(rightForeArm.GetComponent<FixedJoint>());

        leftFoot.GetComponent<GoreSliceable>().AddJoint(leftFoot.GetComponent<FixedJoint>());
        leftCalf.GetComponent<GoreSliceable>().AddJoint(leftCalf.GetComponent<FixedJoint>());
        leftCalf.GetComponent<GoreSliceable>().AddJoint(leftFoot.GetComponent<FixedJoint>());
        leftThigh.GetComponent<GoreSliceable>().AddJoint(leftThigh.GetComponent<FixedJoint>());
        leftThigh.GetComponent<GoreSliceable>().AddJoint(leftCalf.GetComponent<FixedJoint>());

        rightFoot.GetComponent<GoreSliceable>().AddJoint(rightFoot.GetComponent<FixedJoint>());
        rightCalf.GetComponent<GoreSliceable>().AddJoint(rightCalf.GetComponent<FixedJoint>());
        rightCalf.GetComponent<GoreSliceable>().AddJoint(rightFoot.GetComponent<FixedJoint>());
        rightThigh.GetComponent<GoreSliceable>().AddJoint(rightThigh.GetComponent<FixedJoint>());
        rightThigh.GetComponent<GoreSliceable>().AddJoint(rightCalf.GetComponent<FixedJoint>());

        leftPelvis.GetComponent<GoreSliceable>().AddJoint(leftPelvisJoints[0]);
        leftPelvis.GetComponent<GoreSliceable>().AddJoint(leftPelvisJoints[1]);
        leftPelvis.GetComponent<GoreSliceable>().AddJoint(leftThigh.GetComponent<FixedJoint>());
        
        rightPelvis.GetComponent<GoreSliceable>().AddJoint(rightPelvis.GetComponent<FixedJoint>());
        rightPelvis.GetComponent<GoreSliceable>().AddJoint(rightThigh.GetComponent<FixedJoint>());
        rightPelvis.GetComponent<GoreSliceable>().AddJoint(leftPelvisJoints[0]);

        leftSpine.GetComponent<GoreSliceable>().AddJoint(leftSpine.GetComponent<FixedJoint>());
        leftSpine.GetComponent<GoreSliceable>().AddJoint(leftPelvisJoints[1]);
        leftSpine.GetComponent<GoreSliceable>().AddJoint(rightSpineJoints[0]);

        rightSpine.GetComponent<GoreSliceable>().AddJoint(rightSpineJoints[0]);
        rightSpine.GetComponent<GoreSliceable>().AddJoint(rightSpineJoints[1]);
        rightSpine.GetComponent<GoreSliceable>().AddJoint(rightPelvis.GetComponent<FixedJoint>());

        // Bodies lists each piece's directly joined neighbours, and each array is sized to that
        // count: 1 for hands and feet, up to 4 for the upper spine pieces.
        head.Bodies = new Rigidbody[2];
        head.Bodies[0] = leftSpine1.GetComponent<Rigidbody>();
        head.Bodies[1] = rightSpine1.GetComponent<Rigidbody>();

        leftSpine1.GetComponent<GoreSliceable>().Bodies = new Rigidbody[4];
        leftSpine1.GetComponent<GoreSliceable>().Bodies[0] = head.GetComponent<Rigidbody>();
        leftSpine1.GetComponent<GoreSliceable>().Bodies[1] = leftUpperArm.GetComponent<Rigidbody>();
        leftSpine1.GetComponent<GoreSliceable>().Bodies[2] = rightSpine1.GetComponent<Rigidbody>();
        leftSpine1.GetComponent<GoreSliceable>().Bodies[3] = leftSpine.GetComponent<Rigidbody>();

        rightSpine1.GetComponent<GoreSliceable>().Bodies = new Rigidbody[4];
        rightSpine1.GetComponent<GoreSliceable>().Bodies[0] = head.GetComponent<Rigidbody>();
        rightSpine1.GetComponent<GoreSliceable>().Bodies[1] = rightUpperArm.GetComponent<Rigidbody>();
        rightSpine1.GetComponent<GoreSliceable>().Bodies[2] = leftSpine1.GetComponent<Rigidbody>();
        rightSpine1.GetComponent<GoreSliceable>().Bodies[3] = rightSpine.GetComponent<Rigidbody>();

        leftHand.GetComponent<GoreSliceable>().Bodies = new Rigidbody[1];
        leftHand.GetComponent<GoreSliceable>().Bodies[0] = leftForeArm.GetComponent<Rigidbody>();

        leftForeArm.GetComponent<GoreSliceable>().Bodies = new Rigidbody[2];
        leftForeArm.GetComponent<GoreSliceable>().Bodies[0] = leftHand.GetComponent<Rigidbody>();
        leftForeArm.GetComponent<GoreSliceable>().Bodies[1] = leftUpperArm.GetComponent<Rigidbody>();

        leftUpperArm.GetComponent<GoreSliceable>().Bodies = new Rigidbody[2];
        leftUpperArm.GetComponent<GoreSliceable>().Bodies[0] = leftForeArm.GetComponent<Rigidbody>();
        leftUpperArm.GetComponent<GoreSliceable>().Bodies[1] = leftSpine1.GetComponent<Rigidbody>();

        rightHand.GetComponent<GoreSliceable>().Bodies = new Rigidbody[1];
        rightHand.GetComponent<GoreSliceable>().Bodies[0] = rightForeArm.GetComponent<Rigidbody>();

        rightForeArm.GetComponent<GoreSliceable>().Bodies = new Rigidbody[2];
        rightForeArm.GetComponent<GoreSliceable>().Bodies[0] = rightHand.GetComponent<Rigidbody>();
        rightForeArm.GetComponent<GoreSliceable>().Bodies[1] = rightUpperArm.GetComponent<Rigidbody>();

        rightUpperArm.GetComponent<GoreSliceable>().Bodies = new Rigidbody[2];
        rightUpperArm.GetComponent<GoreSliceable>().Bodies[0] = rightForeArm.GetComponent<Rigidbody>();
        rightUpperArm.GetComponent<GoreSliceable>().Bodies[1] = rightSpine1.GetComponent<Rigidbody>();

        leftFoot.GetComponent<GoreSliceable>().Bodies = new Rigidbody[1];
        leftFoot.GetComponent<GoreSliceable>().Bodies[0] = leftCalf.GetComponent<Rigidbody>();

        leftCalf.GetComponent<GoreSliceable>().Bodies = new Rigidbody[2];
        leftCalf.GetComponent<GoreSliceable>().Bodies[0] = leftFoot.GetComponent<Rigidbody>();
        leftCalf.GetComponent<GoreSliceable>().Bodies[1] = leftThigh.GetComponent<Rigidbody>();

        leftThigh.GetComponent<GoreSliceable>().Bodies = new Rigidbody[2];
        leftThigh.GetComponent<GoreSliceable>().Bodies[0] = leftCalf.GetComponent<Rigidbody>();
        leftThigh.GetComponent<GoreSliceable>().Bodies[1] = leftPelvis.GetComponent<Rigidbody>();

        rightFoot.GetComponent<GoreSliceable>().Bodies = new Rigidbody[1];
        rightFoot.GetComponent<GoreSliceable>().Bodies[0] = rightCalf.GetComponent<Rigidbody>();

        rightCalf.GetComponent<GoreSliceable>().Bodies = new Rigidbody[2];
        rightCalf.GetComponent<GoreSliceable>().Bodies[0] = rightFoot.GetComponent<Rigidbody>();
        rightCalf.GetComponent<GoreSliceable>().Bodies[1] = rightThigh.GetComponent<Rigidbody>();

        rightThigh.GetComponent<GoreSliceable>().Bodies = new Rigidbody[2];
        rightThigh.GetComponent<GoreSliceable>().Bodies[0] = rightCalf.GetComponent<Rigidbody>();
        rightThigh.GetComponent<GoreSliceable>().Bodies[1] = rightPelvis.GetComponent<Rigidbody>();

        leftPelvis.GetComponent<GoreSliceable>().Bodies = new Rigidbody[3];
        leftPelvis.GetComponent<GoreSliceable>().Bodies[0] = leftThigh.GetComponent<Rigidbody>();
        leftPelvis.GetComponent<GoreSliceable>().Bodies[1] = rightPelvis.GetComponent<Rigidbody>();
        leftPelvis.GetComponent<GoreSliceable>().Bodies[2] = leftSpine.GetComponent<Rigidbody>();

        rightPelvis.GetComponent<GoreSliceable>().Bodies = new Rigidbody[3];
        rightPelvis.GetComponent<GoreSliceable>().Bodies[0] = rightThigh.GetComponent<Rigidbody>();
        rightPelvis.GetComponent<GoreSliceable>().Bodies[1] = leftPelvis.GetComponent<Rigidbody>();
        rightPelvis.GetComponent<GoreSliceable>().Bodies[2] = rightSpine.GetComponent<Rigidbody>();

        leftSpine.GetComponent<GoreSliceable>().Bodies = new Rigidbody[3];
        leftSpine.GetComponent<GoreSliceable>().Bodies[0] = leftSpine1.GetComponent<Rigidbody>();
        leftSpine.GetComponent<GoreSliceable>().Bodies[1] = rightSpine.GetComponent<Rigidbody>();
        leftSpine.GetComponent<GoreSliceable>().Bodies[2] = leftPelvis.GetComponent<Rigidbody>();

        rightSpine.GetComponent<GoreSliceable>().Bodies = new Rigidbody[3];
        rightSpine.GetComponent<GoreSliceable>().Bodies[0] = rightSpine1.GetComponent<Rigidbody>();
        rightSpine.GetComponent<GoreSliceable>().Bodies[1] = leftSpine.GetComponent<Rigidbody>();
        rightSpine.GetComponent<GoreSliceable>().Bodies[2] = rightPelvis.GetComponent<Rigidbody>();



    }

    /// <summary>
    /// Pairs fifteen pieces with their Top and Bottom parts found under root/GoreParts; hands and
    /// feet get none. It needs the fields set by SetJoints and the parts node instantiated in Bake.
    /// </summary>
    void SetSlicedParts(Transform root)
    {
        SetSlicedParts(head, root.Find("GoreParts/HeadTop").GetComponent<GoreSlicedPart>(), root.Find("GoreParts/HeadBottom").GetComponent<GoreSlicedPart>());
        SetSlicedParts(leftSpine1.GetComponent<GoreSliceable>(), root.Find("GoreParts/LeftSpine1Top").GetComponent<GoreSlicedPart>(), root.Find("GoreParts/LeftSpine1Bottom").GetComponent<GoreSlicedPart>());
        SetSlicedParts(leftSpine.GetComponent<GoreSliceable>(), root.Find("GoreParts/LeftSpineTop").GetComponent<GoreSlicedPart>(), root.Find("GoreParts/LeftSpineBottom").GetComponent<GoreSlicedPart>());
        SetSlicedParts(rightSpine1.GetComponent<GoreSliceable>(), root.Find("GoreParts/RightSpine1Top").GetComponent<GoreSlicedPart>(), root.Find("GoreParts/RightSpine1Bottom").GetComponent<GoreSlicedPart>());
        SetSlicedParts(rightSpine.GetComponent<GoreSliceable>(), root.Find("GoreParts/RightSpineTop").GetComponent<GoreSlicedPart>(), root.Find("GoreParts/RightSpineBottom").GetComponent<GoreSlicedPart>());
        SetSlicedParts(leftPelvis.GetComponent<GoreSliceable>(), root.Find("GoreParts/LeftPelvisTop").GetComponent<GoreSlicedPart>(), root.Find("GoreParts/LeftPelvisBottom").GetComponent<GoreSlicedPart>());
        SetSlicedParts(rightPelvis.GetComponent<GoreSliceable>(), root.Find("GoreParts/RightPelvisTop").GetComponent<GoreSlicedPart>(), root.Find("GoreParts/RightPelvisBottom").GetComponent<GoreSlicedPart>());
        SetSlicedParts(leftForeArm.GetComponent<GoreSliceable>(), root.Find("GoreParts/LeftForeArmTop").GetComponent<GoreSlicedPart>(), root.Find("GoreParts/LeftForeArmBottom").GetComponent<GoreSlicedPart>());
        SetSlicedParts(leftUpperArm.GetComponent<GoreSliceable>(), root.Find("GoreParts/LeftUpperArmTop").GetComponent<GoreSlicedPart>(), root.Find("GoreParts/LeftUpperArmBottom").GetComponent<GoreSlicedPart>());
        SetSlicedParts(rightForeArm.GetComponent<GoreSliceable>(), root.Find("GoreParts/RightForeArmTop").GetComponent<GoreSlicedPart>(), root.Find("GoreParts/RightForeArmBottom").GetComponent<GoreSlicedPart>());
        SetSlicedParts(rightUpperArm.GetComponent<GoreSliceable>(), root.Find("GoreParts/RightUpperArmTop").GetComponent<GoreSlicedPart>(), root.Find("GoreParts/RightUpperArmBottom").GetComponent<GoreSlicedPart>());
        SetSlicedParts(leftCalf.GetComponent<GoreSliceable>(), root.Find("GoreParts/LeftCalfTop").GetComponent<GoreSlicedPart>(), root.Find("GoreParts/LeftCalfBottom").GetComponent<GoreSlicedPart>());
        SetSlicedParts(leftThigh.GetComponent<GoreSliceable>(), root.Find("GoreParts/LeftThighTop").GetComponent<GoreSlicedPart>(), root.Find("GoreParts/LeftThighBottom").GetComponent<GoreSlicedPart>());
        SetSlicedParts(rightCalf.GetComponent<GoreSliceable>(), root.Find("GoreParts/RightCalfTop").GetComponent<GoreSlicedPart>(), root.Find("GoreParts/RightCalfBottom").GetComponent<GoreSlicedPart>());
        SetSlicedParts(rightThigh.GetComponent<GoreSliceable>(), root.Find("GoreParts/RightThighTop").GetComponent<GoreSlicedPart>(), root.Find("GoreParts/RightThighBottom").GetComponent<GoreSlicedPart>());



    }

    /// <summary>
    /// Stores the two parts on the sliceable, with part1 at index 0 and part2 at index 1, links
    /// both to its transform, and moves them onto its current position and rotation.
    /// </summary>
    void SetSlicedParts(GoreSliceable slice, GoreSlicedPart part1, GoreSlicedPart part2)
    {
        slice.SlicedParts = new GoreSlicedPart[2];
        slice.SlicedParts[0] = part1;
        slice.SlicedParts[1] = part2;
        slice.SlicedParts[0].LinkedTransform = slice.transform;
        slice.SlicedParts[1].LinkedTransform = slice.transform;
   
        slice.SlicedParts[0].transform.position = slice.transform.position;
        slice.SlicedParts[0].transform.rotation = slice.transform.rotation;
        slice.SlicedParts[1].transform.position = slice.transform.position;
        slice.SlicedParts[1].transform.rotation = slice.transform.rotation;   

    }

    /// <summary>
    /// Creates a "brain" object carrying a GoldenLimb, puts an instance of the brain prefab inside
    /// it, and parents the pair under the head so they move with it.
    /// </summary>
    void AddBrain()
    {
        var brainRoot = new GameObject("brain");
        brainRoot.AddComponent<GoldenLimb>();
        var modelBrain = Instantiate(_brainPrefab, head.transform.position, Quaternion.identity);
        brainRoot.transform.position = head.transform.position;
        // Parenting keeps world positions, so both objects stay at the head's position at the time
        // of the bake.
        brainRoot.transform.parent = head.transform;
        modelBrain.transform.parent = brainRoot.transform;
    }
}

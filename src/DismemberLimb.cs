/*
 * A limb spawned when a part pops, which can itself be split further. It keeps its own Part list,
 * listens to its child sliceables, and on a slice pops the listed sub-parts into new limb objects
 * before hiding the sliced piece. Every new limb inherits this limb's Container, shared
 * RootListReference list and materials, and its OnPopped receives this limb's listeners. The
 * nested Part class holds per-piece data: what to turn off, which prefab to spawn, which other
 * parts to check or hide by index, and which bodies to push. Container and RootListReference must
 * be set before PopPart runs, as the doll does when it spawns a limb.
 */
using UnityEngine;
using System.Collections.Generic;

public class DismemberLimb : MonoBehaviour
{
    /// <summary>
    /// Part hidden when a sliceable with PartIndex -1 is sliced; may be left null.
    /// </summary>
    [SerializeField] Part Root;
    /// <summary>
    /// Receives the push from PushRoot; optional.
    /// </summary>
    [SerializeField] Rigidbody _rootBody;

    public GameObject Container;
    public Material OriginalMaterial;
    public Material NewMaterial;

    /// <summary>
    /// Index in Parts used when PopPart is given -1.
    /// </summary>
    public int RootPart;
    [SerializeField] Part []Parts;

    /// <summary>
    /// Filled by the SETUP context menu. Start subscribes to each entry, and the array goes to
    /// OnPopped listeners when this limb is spawned.
    /// </summary>
    [SerializeField] public DismemberSliceable[]   _sliceables;

    /// <summary>
    /// Cursor for PopAll through Parts.
    /// </summary>
    int _nextLimb;

    public delegate void Popped (DismemberSliceable[]sliceables);
    public event Popped OnPopped;

    /// <summary>
    /// The owning doll's list of popped limbs, passed down the chain of spawned limbs.
    /// </summary>
    public List<DismemberLimb> RootListReference;

    /// <summary>
    /// Pops each listed sub-part, then hides the sliced piece: PartIndex -1 means the Root part,
    /// and any other value an entry of Parts.
    /// </summary>
    void HandleOnSliced (DismemberSliceable target, UnityEngine.Vector3 force, UnityEngine.Vector3 pos)
    {
        for(var i = 0;i < target.PartsToPop.Length; ++i)
        {
            PopPart(target.PartsToPop[i],force,pos);
        }
        if(target.Status.PartIndex == -1)
        {
            if(Root != null)
            {
                Root.Disable();
            }
        }
        else
        DisablePart(target.Status.PartIndex);
    }	
    
    [ContextMenu("SETUP")]
    void Setup() 
    {
        _sliceables = GetComponentsInChildren<DismemberSliceable>();
    }

    void Start () {

        for(var i = 0; i < _sliceables.Length; i++)
        {
            _sliceables[i].OnSliced+=HandleOnSliced;
        }

    }

    void Update () {
    }

    /// <summary>
    /// On every child renderer whose sharedMaterial is the original, the new material is assigned
    /// instead. The pair is stored so limbs popped from this one get the same swap.
    /// </summary>
    public void SetMaterial (Material originalMaterial, Material newMaterial)
    {
        OriginalMaterial = originalMaterial;
        NewMaterial = newMaterial;
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        for(int i = 0;i < renderers.Length; i++)
        {
            if(renderers[i].sharedMaterial == originalMaterial)
            {
                renderers[i].sharedMaterial = newMaterial;
            }
        }
    }
    /// <summary>
    /// Editor shortcuts that pop one Parts index with zero force; the index must exist in Parts.
    /// </summary>
    [ContextMenu("PopPart7")]
    void PopPart7()
    {
        PopPart(7);
    }  
    [ContextMenu("PopPart6")]
    void PopPart6()
    {
        PopPart(6);
    }   
    [ContextMenu("PopPart5")]
    void PopPart5()
    {
        PopPart(5);
    }    
    [ContextMenu("PopPart4")]
    void PopPart4()
    {
        PopPart(4);
    } 
    [ContextMenu("PopPart3")]
    void PopPart3()
    {
        PopPart(3);
    }
    [ContextMenu("PopPart2")]
    void PopPart2()
    {
        PopPart(2);
    }
    [ContextMenu("PopPart1")]
    void PopHand()
    {
        PopPart(1);
    }
    [ContextMenu("PopPart0")]
    void PopLowerArm()
    {
        PopPart(0);
    }
    /// <summary>
    /// -1 is mapped to RootPart inside PopPart.
    /// </summary>
    [ContextMenu("PopRoot")]
    void PopRoot()
    {
        PopPart(-1);
    }

    public void DisablePart(int index)
    {
        Parts[index].Disable();
    }

    /// <summary>
    /// Pops the Parts entry at the cursor and advances it, wrapping to 0. Returns null for
    /// already-popped or prefab-less parts, and on every call when Parts is empty.
    /// </summary>
    public DismemberLimb PopAll()
    {
        DismemberLimb newLimb = null;
        if(_nextLimb < Parts.Length)
        {
            newLimb = PopPart(_nextLimb);
            _nextLimb++;
            if(_nextLimb >= Parts.Length)
            {
                _nextLimb = 0;
            }
        }
        return newLimb;
    }

    DismemberLimb PopPart(int index)
    {
        return PopPart(index,Vector3.zero,Vector3.zero);
    }

    /// <summary>
    /// Same chain as the doll's Pop: spawn from this limb's hierarchy into Container, hide affected
    /// neighbours, register and wire the new limb, then push it. Unlike the doll version, this
    /// method does not call PushParts.
    /// </summary>
    DismemberLimb PopPart(int index, Vector3 force, Vector3 pos)
    {
        if(index == -1)
        {
            index = RootPart;
        }
        var part = Parts[index];
        // This limb's own hierarchy is the pose source for the new limb's bones.
        var limb = part.Pop(gameObject,Container);
        if(limb != null)
        {
            // Check if we should disable another limb due to popping this part
            if(part.PartsToCheckIfPopped.Length > 0)
            {
                for(int j = 0; j < part.PartsToCheckIfPopped.Length; j++)
                {
                    // Parallel arrays as in the doll: when the j-th checked part is popped, the
                    // j-th entry inside the new limb is hidden.
                    if(Parts[part.PartsToCheckIfPopped[j]].PartStatus.Status == DismemberLimbStatus.STATUS.POPPED)
                    {
                        limb.DisablePart(part.PoppedPartsToDisableIfPopped[j]);
                    }
                }
            }
            // Disable limbs because of the popping
            for(int i = 0; i < part.PartsToDisableIfPopped.Length; i++)
            {
                Parts[part.PartsToDisableIfPopped[i]].Disable();
            }
            // RootListReference must be set; a null list throws here.
            RootListReference.Add(limb);
            limb.Container = Container;
            limb.RootListReference = RootListReference;

            limb.SetMaterial(OriginalMaterial,NewMaterial);
            // Adds the delegate this limb's OnPopped holds right now. Listeners added to this limb
            // later are not reached by pops of the child.
            limb.OnPopped+=OnPopped;
            if (OnPopped != null)
            {
                OnPopped(limb._sliceables);
            }
            limb.PushRoot(force,pos);
            
        }
        return limb;
    }
	
    /// <summary>
    /// VelocityChange applies the vector as an instant velocity change, ignoring mass.
    /// </summary>
    public void PushRoot(Vector3 force, Vector3 pos)
    {
        if(_rootBody != null)
        {
            _rootBody.AddForceAtPosition(force,pos, ForceMode.VelocityChange);
        }
    }

    /// <summary>
    /// Serializable so each Part is edited inline in the inspector.
    /// </summary>
    [System.Serializable]
    public class Part {
        public GameObject PopPrefab;
        public Rigidbody[] BodiesToTurnOff;
        public Renderer[] RenderersToTurnOff;
        public Collider []CollidersToTurnOff;
        public GameObject[] NodesToDisable;
        /// <summary>
        /// This array and PoppedPartsToDisableIfPopped are read pairwise, so they need equal
        /// lengths; all index arrays refer to the owner's part list.
        /// </summary>
        public int[] PartsToCheckIfPopped;
        public int[] PartsToDisableIfPopped;
        public int[] PoppedPartsToDisableIfPopped;
        public Rigidbody[] PartsToPush;
        /// <summary>
        /// Its Status is the only record of whether this part is gone; Disable and Pop both check
        /// it.
        /// </summary>
        public DismemberLimbStatus PartStatus;

        /// <summary>
        /// Hides the part without spawning anything: renderers off, bodies made kinematic without
        /// gravity, colliders off, nodes deactivated, then marked popped. Once marked popped, later
        /// calls do nothing.
        /// </summary>
        public void Disable()
        {
            if(PartStatus.Status != DismemberLimbStatus.STATUS.POPPED)
            {
                for(int i = 0; i < RenderersToTurnOff.Length; i++)
                {
                    RenderersToTurnOff[i].enabled = false;
                }
                for(int i = 0; i < BodiesToTurnOff.Length; i++)
                {
                    BodiesToTurnOff[i].isKinematic = true;
                    BodiesToTurnOff[i].useGravity = false;
                }
                for(int i = 0; i < CollidersToTurnOff.Length; i++)
                {
                    CollidersToTurnOff[i].enabled = false;
                }

                for(int i = 0; i < NodesToDisable.Length; i++)
                {
                    NodesToDisable[i].SetActive(false);
                }
                PartStatus.Status = DismemberLimbStatus.STATUS.POPPED;
            }
        }

        [ContextMenu("Pop")]
        public DismemberLimb Pop(GameObject root, GameObject container)
        {
            GameObject popped = null;
            DismemberLimb limb = null;
            // Each part spawns at most once; once Status is POPPED, null is returned.
            if(PartStatus.Status != DismemberLimbStatus.STATUS.POPPED)
            {
                if(PopPrefab != null)
                {
                    // Spawned at the source root's pose, then parented to the container.
                    popped = Instantiate(PopPrefab,root.transform.position, root.transform.rotation);
                    popped.transform.parent = container.transform;
                    
                    if(popped != null)
                    {
                        limb = popped.GetComponent<DismemberLimb>();
                    }
                    // Bones are matched after parenting, by name.
                    TransferBipedTransforms(root, popped);
                }
                // Runs even without a prefab, so the part is hidden and marked popped either way.
                Disable();
            }
            return limb;
        }

        /// <summary>
        /// Copies pose, and velocity where both sides have a rigidbody, by matching GameObject
        /// names. Every target transform is compared with every source transform, so the cost is
        /// target count times source count, and when names repeat the last matching source wins.
        /// </summary>
        public void TransferBipedTransforms(GameObject source, GameObject target) 
        {
            Transform[] targetBipeds = target.GetComponentsInChildren<Transform>();
            Transform[] sourceBipeds = source.GetComponentsInChildren<Transform>();
            
            int targetCount = targetBipeds.Length;
            int sourceCount = sourceBipeds.Length;
            
            // Loop through all of the targeted biped transforms
            for (int i = 0; i < targetCount; i++) 
            {
                // The current targeted child stored in a variable
                Transform targetChild = targetBipeds[i];
                // Loop through all of the source biped transforms
                for (int j = 0; j < sourceCount; j++) 
                {
                    // The current source child stored in a variable
                    Transform sourceChild = sourceBipeds[j];
                    // Determine if the current targeted child has the same name as the source child
                    if (targetChild.gameObject.name.Equals (sourceChild.gameObject.name)) 
                    {
                        // Move the targeted child Transforms to the source child's
                        targetChild.position = sourceChild.position;
                        targetChild.rotation = sourceChild.rotation;
                        
                        // Get velocity from source transform's rigidbody - if it has one
                        Rigidbody targetRigid = targetChild.gameObject.GetComponent<Rigidbody>();
                        Rigidbody sourceRigid = sourceChild.gameObject.GetComponent<Rigidbody>();
                        if(targetRigid != null && sourceRigid != null)
                        {
                            targetRigid.velocity = sourceRigid.velocity;
                            targetRigid.angularVelocity = sourceRigid.angularVelocity;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Null entries are skipped; every body gets the same force and position.
        /// </summary>
        public void PushParts(Vector3 force, Vector3 pos)
        {
            for(int i = 0; i < PartsToPush.Length; i++)
            {
                Rigidbody body = PartsToPush[i];
                if(body != null)
                {
                    body.AddForceAtPosition(force,pos, ForceMode.VelocityChange);
                }
            }
        }
    }
}

/*
 * Coordinates the dismemberment of a whole ragdoll. Start maps nineteen serialized parts into a
 * table by their status index and subscribes to every child sliceable. Each slice becomes pops of
 * the parts the piece lists, followed by hiding the piece's own part. Popping asks a part to spawn
 * a separate limb object, which is then wired with container, shared popped list, material swap
 * and event forwarding, and pushed. Shoulders and spine halves go through paired methods, so
 * losing both sides also pops the head or pelvis. Context-menu entries only queue a part, which
 * Update pops on the next frame with zero force.
 */
using UnityEngine;
using System.Collections.Generic;


public class DismemberDoll : MonoBehaviour
{
    /// <summary>
    /// Each part's PartStatus.PartIndex decides its slot in _parts, so the indices set across these
    /// fields must be distinct and within 0..18.
    /// </summary>
    [SerializeField] DismemberLimb.Part Head;
    [SerializeField] DismemberLimb.Part LeftHand;
    [SerializeField] DismemberLimb.Part LeftLowerArm;
    [SerializeField] DismemberLimb.Part LeftUpperArm;
    [SerializeField] DismemberLimb.Part LeftShoulder;
    [SerializeField] DismemberLimb.Part LeftSpine;
    [SerializeField] DismemberLimb.Part LeftPelvis;
    [SerializeField] DismemberLimb.Part LeftThigh;
    [SerializeField] DismemberLimb.Part LeftCalf;
    [SerializeField] DismemberLimb.Part LeftFoot;
    [SerializeField] DismemberLimb.Part RightHand;
    [SerializeField] DismemberLimb.Part RightLowerArm;
    [SerializeField] DismemberLimb.Part RightUpperArm;
    [SerializeField] DismemberLimb.Part RightShoulder;
    [SerializeField] DismemberLimb.Part RightSpine;
    [SerializeField] DismemberLimb.Part RightPelvis;
    [SerializeField] DismemberLimb.Part RightThigh;
    [SerializeField] DismemberLimb.Part RightCalf;
    [SerializeField] DismemberLimb.Part RightFoot;
    /// <summary>
    /// Pelvis is not placed in _parts, so no index reaches it; only PopPelvis pops it, once both
    /// spine halves are gone.
    /// </summary>
    [SerializeField] DismemberLimb.Part Pelvis;

    /// <summary>
    /// Index-to-part table filled in Start; HandleOnSliced, Pop(int), Disable(int) and every part's
    /// index arrays resolve through it.
    /// </summary>
    DismemberLimb.Part []_parts;

    /// <summary>
    /// Pending request set by the context-menu methods and cleared by Update, which performs the
    /// pop on the next frame.
    /// </summary>
    bool _pop;
    DismemberLimb.Part _partToPop;

    [SerializeField] DismemberSliceable[]   _sliceables;
    [SerializeField] GameObject _bipedRoot;
    [SerializeField] GoldenLimbs _goldenLimbs;
    [SerializeField] public Material OriginalMaterial;
    [SerializeField] public Material NewMaterial;

    public delegate void Popped (DismemberSliceable[]sliceables);
    public event Popped OnPopped;
    /// <summary>
    /// Handed to every spawned limb as RootListReference, so limbs popped from limbs are recorded
    /// in this same list.
    /// </summary>
    [SerializeField] List<DismemberLimb> _poppedParts = new List<DismemberLimb>();

    /// <summary>
    /// Cursor for PopAll; wraps back to 0 after the last slot of _parts.
    /// </summary>
    int _nextPop;

    [ContextMenu("SETUP")]
    void Setup() 
    {
        // Must be run from the context menu before play, because Start subscribes only to the
        // sliceables cached here.
        _sliceables = GetComponentsInChildren<DismemberSliceable>();
    }
    /// <summary>
    /// Pops every part the sliced piece lists first, then hides the piece's own part, all with the
    /// same force and position. For example, a sliceable with PartsToPop {1} and PartIndex 2 spawns
    /// a limb for part 1 and then hides part 2 in place.
    /// </summary>
    void HandleOnSliced (DismemberSliceable target, UnityEngine.Vector3 force, UnityEngine.Vector3 pos)
    {
        for(var i = 0;i < target.PartsToPop.Length; ++i)
        {
            Pop(target.PartsToPop[i],force,pos);
        }
        Disable(target.Status.PartIndex, force, pos);
        
    }

    void Start () {
        for(var i = 0; i < _sliceables.Length; i++)
        {
            _sliceables[i].OnSliced+=HandleOnSliced;
        }
        // Size 19 matches the nineteen parts assigned below; a PartIndex of 19 or more throws
        // here.
        _parts = new DismemberLimb.Part[19];
        _parts[Head.PartStatus.PartIndex] = Head;
        _parts[LeftHand.PartStatus.PartIndex] = LeftHand;
        _parts[LeftLowerArm.PartStatus.PartIndex] = LeftLowerArm;
        _parts[LeftUpperArm.PartStatus.PartIndex] = LeftUpperArm;
        _parts[LeftShoulder.PartStatus.PartIndex] = LeftShoulder;
        _parts[LeftSpine.PartStatus.PartIndex] = LeftSpine;

        _parts[LeftPelvis.PartStatus.PartIndex] = LeftPelvis;
        _parts[LeftThigh.PartStatus.PartIndex] = LeftThigh;
        _parts[LeftCalf.PartStatus.PartIndex] = LeftCalf;
        _parts[LeftFoot.PartStatus.PartIndex] = LeftFoot;  

        _parts[RightHand.PartStatus.PartIndex] = RightHand;
        _parts[RightLowerArm.PartStatus.PartIndex] = RightLowerArm;
        _parts[RightUpperArm.PartStatus.PartIndex] = RightUpperArm;
        _parts[RightShoulder.PartStatus.PartIndex] = RightShoulder;
        _parts[RightSpine.PartStatus.PartIndex] = RightSpine;

        _parts[RightPelvis.PartStatus.PartIndex] = RightPelvis;
        _parts[RightThigh.PartStatus.PartIndex] = RightThigh;
        _parts[RightCalf.PartStatus.PartIndex] = RightCalf;
        _parts[RightFoot.PartStatus.PartIndex] = RightFoot;       
        
    }

    void Update () {
        if(_pop)
        {
            _pop = false;
            // Only the left shoulder goes through its pairing check here; any other queued part
            // goes straight to Pop(Part).
            if(_partToPop == LeftShoulder)
            {
                PopLeftShoulder(Vector3.zero,Vector3.zero);
            }
            else
            Pop(_partToPop,Vector3.zero,Vector3.zero);
        }
    }       
    
    /// <summary>
    /// Slice entry by index: shoulders and spine halves go through their pairing checks, and any
    /// other part is popped directly. The index must be a valid slot in _parts.
    /// </summary>
    public void Pop(int index, Vector3 force, Vector3 pos)
    {
        var part = _parts[index];
        if(part == LeftShoulder)
        {
            Debug.Log("Left shoulder:"+force);
            PopLeftShoulder(force,pos);
        }
        else if(part == RightShoulder)
        {
            Debug.Log("Right shoulder:"+force);
            PopRightShoulder(force,pos);
        }
        else if (part == LeftSpine)
        {
            PopLeftSpine(force,pos);
        }
        else if(part == RightSpine)
        {
            PopRightSpine(force,pos);
        }
        else
        Pop(_parts[index],force,pos);
    }  
    
    /// <summary>
    /// Like Pop(int), but hides the part in place instead of spawning a limb. The paired parts
    /// still go through their checks, and the part's push bodies are pushed whichever branch ran.
    /// </summary>
    public void Disable(int index, Vector3 force, Vector3 pos)
    {
        var part = _parts[index];
        if(part == LeftShoulder)
        {
            PopLeftShoulder(force,pos,true);
        }
        else if(part == RightShoulder)
        {
            PopRightShoulder(force,pos,true);
        }
        else if (part == LeftSpine)
        {
            PopLeftSpine(force,pos,true);
        }
        else if(part == RightSpine)
        {
            PopRightSpine(force,pos,true);
        }
        else
        Disable(_parts[index]);
        
        part.PushParts(force,pos);
    }     

    /// <summary>
    /// Pops the part at the cursor and advances it. Returns null when that part was already popped
    /// or has no prefab, so after one full pass over all 19 slots every call returns null.
    /// </summary>
    public DismemberLimb PopAll()
    {
        var limb = Pop(_parts[_nextPop],Vector3.zero,Vector3.zero);
        _nextPop++;
        if(_nextPop >= _parts.Length)
        {
            _nextPop = 0;
        }
        return limb;
    }
    [ContextMenu("PopHead")]
    public void Pop0()
    {
        _partToPop = Head;
        _pop = true;
    }
    [ContextMenu("PopLeftHand")]
    public void Pop1()
    {
        _partToPop = LeftHand;
        _pop = true;
    }
    [ContextMenu("PopLeftLowerArm")]
    public void Pop2()
    {
        _partToPop = LeftLowerArm;
        _pop = true;
    }
    [ContextMenu("PopLeftUpperArm")]
    public void Pop3()
    {
        _partToPop = LeftUpperArm;
        _pop = true;
    }
    [ContextMenu("PopLeftShoulder")]
    public void Pop4()
    {
        _partToPop = LeftShoulder;
        _pop = true;
    }
    /// <summary>
    /// If the right shoulder is already marked popped, the head pops and SetLimbs is called on the
    /// golden limbs before the left shoulder is popped or only hidden.
    /// </summary>
    public void PopLeftShoulder(Vector3 force,Vector3 pos, bool disable=false)
    {
        if(RightShoulder.PartStatus.Status == DismemberLimbStatus.STATUS.POPPED)
        {
            Pop(Head,force,pos);
            _goldenLimbs.SetLimbs();
        }
        if(disable)
        Disable(LeftShoulder);
        else
        Pop(LeftShoulder,force,pos);
    } 
    
    /// <summary>
    /// Mirror of PopLeftShoulder: the head pops only when the left shoulder is already marked
    /// popped.
    /// </summary>
    [ContextMenu("PopRightShoulder")]
    public void PopRightShoulder(Vector3 force,Vector3 pos, bool disable=false)
    {
        if(LeftShoulder.PartStatus.Status == DismemberLimbStatus.STATUS.POPPED)
        {
            Pop(Head,force,pos);
            _goldenLimbs.SetLimbs();
        }

        if(disable)
        Disable(RightShoulder);
        else
        Pop(RightShoulder,force,pos);
    }

    /// <summary>
    /// When the right spine half is already popped, the pelvis pops first; then the left half is
    /// popped or only hidden.
    /// </summary>
    [ContextMenu("PopLeftSpine")]
    public void PopLeftSpine(Vector3 force,Vector3 pos, bool disable=false)
    {
        if(RightSpine.PartStatus.Status == DismemberLimbStatus.STATUS.POPPED)
        {
            PopPelvis(force,pos);
        }
        if(disable)
        Disable(LeftSpine);
        else
        Pop(LeftSpine,force,pos);
    }    

    /// <summary>
    /// Mirror of PopLeftSpine, keyed on the left spine half.
    /// </summary>
    [ContextMenu("PopRightSpine")]
    public void PopRightSpine(Vector3 force,Vector3 pos, bool disable=false)
    {
        if(LeftSpine.PartStatus.Status == DismemberLimbStatus.STATUS.POPPED)
        {
            PopPelvis(force,pos);
        }

        if(disable)
        Disable(RightSpine);
        else
        Pop(RightSpine,force,pos);
    }  

    public void PopPelvis(Vector3 force,Vector3 pos)
    {
        Pop(Pelvis,force,pos);
    }     

    void Disable(DismemberLimb.Part part)
    {
        part.Disable();
    }
    
    /// <summary>
    /// Forwards pops reported by a spawned limb to this doll's own listeners, so subscribers also
    /// see limbs split off limbs.
    /// </summary>
    void HandleOnPopped(DismemberSliceable[]sliceables)
    {
        if (OnPopped != null)
        {
            OnPopped(sliceables);
        }
    }

    /// <summary>
    /// Spawns a limb from the part, using the biped root as pose source and this object as parent.
    /// Part.Pop returns null if the part was already popped or has no prefab; in the no-prefab case
    /// the part is still hidden and marked popped. The part's push bodies are pushed either way.
    /// </summary>
    DismemberLimb Pop(DismemberLimb.Part part,Vector3 force, Vector3 pos)
    {
        var limb = part.Pop(_bipedRoot,gameObject);
        if(limb != null)
        {
            DisablePoppedPart(part, limb);
            limb.PushRoot(force,pos);
            limb.Container = gameObject;
            // Sharing the list means limbs that later pop from this limb add themselves to
            // _poppedParts.
            limb.RootListReference = _poppedParts;
            limb.SetMaterial(OriginalMaterial,NewMaterial);
            // Chains the new limb's own pops to this doll's OnPopped.
            limb.OnPopped+=HandleOnPopped;
            if (OnPopped != null)
            {
                // Listeners receive the sliceables of the new limb object, not of this doll.
                OnPopped(limb._sliceables);
            }
            
            _poppedParts.Add(limb);
        }
        part.PushParts(force,pos);
        return limb;
    }
	
    /// <summary>
    /// PartsToCheckIfPopped and PoppedPartsToDisableIfPopped are read as parallel arrays. For each
    /// neighbour already popped, the matching sub-part inside the new limb is hidden; e.g. checks
    /// {3} with {1} hides the limb's part 1 when doll part 3 is gone. PartsToDisableIfPopped then
    /// hides doll parts that go with this one.
    /// </summary>
    private void DisablePoppedPart(DismemberLimb.Part part, DismemberLimb limb)
    {
        // Check if we should disable another limb due to popping this part
        if(part.PartsToCheckIfPopped.Length > 0)
        {
            for(int j = 0; j < part.PartsToCheckIfPopped.Length; j++)
            {
                if(_parts[part.PartsToCheckIfPopped[j]].PartStatus.Status == DismemberLimbStatus.STATUS.POPPED)
                {
                    limb.DisablePart(part.PoppedPartsToDisableIfPopped[j]);
                }
            }
        }
        // Disable limbs because of the popping
        for(int i = 0; i < part.PartsToDisableIfPopped.Length; i++)
        {
            // Part.Disable returns early for parts already marked popped, so a part that is gone
            // is left as it is.
            _parts[part.PartsToDisableIfPopped[i]].Disable();
        }
    }
}

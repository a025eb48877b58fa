/*
 * Per-part record of an index and whether the part is still attached.
 */
using UnityEngine;

public class DismemberLimbStatus : MonoBehaviour {

    public int PartIndex;
    public STATUS Status;

    public enum STATUS {ATTACHED, POPPED}
}

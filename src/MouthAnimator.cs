/*
 * Swings the local rotation toward random Euler targets drawn per axis from the Min/Max ranges. A
 * new target is picked once within 5 degrees of the current one.
 */
using UnityEngine;

public class MouthAnimator : MonoBehaviour 
{

    public float MinX;
    public float MaxX;
    [SerializeField]
    private Vector3 _target;

    public float MinY = 180;
    public float MinZ = 288;
    public float MaxY = 180;
    public float MaxZ = 288;
    public float Speed = 10;
	// Use this for initialization
	void Start () 
    {

        Retarget();
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Example: at 60 fps with Speed 10, each frame covers about a sixth of the remaining
        // rotation.
        transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(_target), Time.deltaTime * Speed);
        if (Vector3.Distance(transform.localRotation.eulerAngles, _target) < 5.0f)
            Retarget();

	}

    void Retarget()
    {
        _target.x = Random.Range(MinX, MaxX);
        _target.y = Random.Range(MinY, MaxY);
        _target.z = Random.Range(MinZ, MaxZ);
    }
}

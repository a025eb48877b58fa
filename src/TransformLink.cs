/*
 * Each frame, moves this object to the linked Transform's position, leaving rotation untouched.
 */
using UnityEngine;

public class TransformLink : MonoBehaviour
{

    [SerializeField]
    Transform _transform;

    void Start()
    {  
    }

    void Update()
    {
        transform.position = _transform.position;
    }
}

/*
 * Slice target for animal body parts: Slice passes the four cut points to OnSlice subscribers,
 * then plays the animal-hit sound even when nobody is subscribed.
 */
using UnityEngine;
using Ixrito.RightSlice;

public class FluffySlicable : MonoBehaviour, ISliceable
{
    public delegate void SliceEvent( Vector3 nearStart, Vector3 nearEnd, Vector3 farStart, Vector3 farEnd );

    public SliceEvent OnSlice;

    public bool PassedThroughBoundsTrigger;

    void Start()
    {

    }

    void Update()
    {

    }

    public void Slice( Vector3 nearStart, Vector3 nearEnd, Vector3 farStart, Vector3 farEnd )
    {
        if( OnSlice != null )
        {
            OnSlice( nearStart, nearEnd, farStart, farEnd );
        }

        SoundManager.Play(SoundManager.SOUND.ANIMAL_HIT);
    }

}

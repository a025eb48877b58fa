using UnityEngine;

/// <summary>
/// Sits on a camera border. A sliceable leaving it the first time has come into view; leaving it
/// again, it has gone off screen.
/// </summary>
public class BoundsTrigger : MonoBehaviour
{
	void OnTriggerExit(Collider other)
	{
		GoreSliceable gore = other.GetComponent<GoreSliceable>();
		if (gore != null)
		{
			if (gore.PassedThroughBoundsTrigger)
				gore.GoneOffScreen();
			else
				gore.PassedThroughBoundsTrigger = true;
		}

		DismemberSliceable dismember = other.GetComponent<DismemberSliceable>();
		if (dismember != null)
		{
			if (dismember.PassedThroughBoundsTrigger)
				dismember.GoneOffScreen();
			else
				dismember.PassedThroughBoundsTrigger = true;
		}
	}
}

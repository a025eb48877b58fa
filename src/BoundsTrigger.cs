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
			Pass(ref gore.PassedThroughBoundsTrigger, gore.GoneOffScreen);
		}

		DismemberSliceable dismember = other.GetComponent<DismemberSliceable>();
		if (dismember != null)
		{
			Pass(ref dismember.PassedThroughBoundsTrigger, dismember.GoneOffScreen);
		}
	}

	static void Pass(ref bool passedThrough, System.Action goneOffScreen)
	{
		if (passedThrough)
			goneOffScreen();
		else
			passedThrough = true;
	}
}

/*
 * Fits the camera's viewport to a target aspect ratio once, at start. When the screen is
 * relatively taller than the desired ratio, the view is letterboxed: it keeps full width with bars
 * above and below. In every other case the camera keeps the full screen. Later screen resizes are
 * not tracked.
 */
using UnityEngine;

public class AspectRatioLocker : MonoBehaviour 
{
	[SerializeField]
	private Camera _camera;

	public int DesiredAspectWidth;
	public int DesiredAspectHeight;
	private bool _changeAspectRatio;

	private void Start () 
	{
		Lock();
	}
	
	private void Update () 
	{

	}
	
	private void Lock()
	{
		float desiredRatio = (float)DesiredAspectWidth / (float)DesiredAspectHeight;
		float currentRatio = (float)Screen.width / (float)Screen.height;
		
		float scaleHeight = 1.0f / Screen.width;
		float scaleWidth = 1.0f / Screen.height;
		
		// Exact float comparison, so any difference at all, however small, counts as a mismatch.
		_changeAspectRatio = !(currentRatio == desiredRatio);
		
		if (_changeAspectRatio)
		{
			scaleHeight = currentRatio / desiredRatio;
			scaleWidth = desiredRatio / currentRatio;
			
			// Example: desired 16:9 (1.778) on a 4:3 screen (1.333) gives scaleHeight 0.75 and
			// scaleWidth 1.333. The rect then starts at y 0.125 with height 0.75, centred
			// vertically.
			if (scaleHeight < scaleWidth)
			{
				_camera.rect = new Rect(0, (1 - scaleHeight) / 2, 1, scaleHeight);
			}
			else
			{
				_camera.rect = new Rect(0, 0, 1, 1);
			}
		}
	}
}

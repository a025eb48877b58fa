using UnityEngine;

namespace Ixrito.UI
{
	//Locks fov to make all devices get same horizontal fov. should be added onto camera
	public partial class FOVLocker : MonoBehaviour
	{
		private void Lock()
		{
			//calculate new vertical fov to maintain still the Deisred aspect ratio
			float x = DesiredAspectWidth / (_camera.aspect * DesiredAspectHeight);
			// DesiredFOV is treated as horizontal; halve it to radians, scale its tangent by x,
			// then double back to degrees for Unity's vertical fieldOfView.
			_newFOV =  Mathf.Atan( x * Mathf.Tan( DesiredFOV / 360 * Mathf.PI ) ) / Mathf.PI * 360;
			// Compared against the current fieldOfView, so with Continuous the outcome depends on
			// the previous frame.
			if ( _newFOV < _camera.fieldOfView )         //for device that has narrower aspect - mobile
			{
				if ( AllowSmallerFOV )
				{
					_camera.fieldOfView = _newFOV;
				}
				else
				{
					_camera.fieldOfView = DesiredFOV;
				}
			}
			else
			{
				_camera.fieldOfView = _newFOV;
			}
		}

		void Start()
		{
			Lock();
		}

		void Update ()
		{
			if ( Continuous )
			{
				Lock ();
			}
	    }
	}
}

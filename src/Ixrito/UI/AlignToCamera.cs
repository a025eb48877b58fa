/*
 * Moves the container to a set viewport spot of the camera on start, and every frame when
 * Continuous is on.
 */
using UnityEngine;

namespace Ixrito.UI
{
	public partial class AlignToCamera : MonoBehaviour
	{
		public AlignToCamera ()
		{
			_viewPortPos = Vector3.zero;
		}

		void Start()
		{
			Align();
		}
		
	    void Update()
		{
			if ( Continuous )
			{
				Align();
			}
	    }
		
		
	    private void Align()
		{
			if ( _camera != null && _container != null )
			{
				_viewPortPos.x = ScreenXPercentage;
				_viewPortPos.y = ScreenYPercentage;
				// Viewport z is distance from the camera, so this world z gap keeps the
				// container's depth for a camera facing world +z.
				_viewPortPos.z = _container.transform.position.z - _camera.transform.position.z;
				_container.transform.position = _camera.ViewportToWorldPoint( _viewPortPos );
			}
		}
	}
}

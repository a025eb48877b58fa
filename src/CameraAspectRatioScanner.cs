/*
 * Keeps four border transforms aimed along the edges of a camera's view. Start records each
 * border's starting Euler angles. Update recomputes when the camera's aspect or vertical field of
 * view changes, and then overwrites only the yaw of the left and right borders and the pitch of
 * the top and bottom ones, so the other axes keep their scene values. Each border is optional and
 * skipped when unassigned, but the camera must be set.
 */
using UnityEngine;

public class CameraAspectRatioScanner : MonoBehaviour
{
    #region members
	[SerializeField] private Camera             _camera;
    [SerializeField] private Transform          _cameraBorderLeft;
    [SerializeField] private Transform          _cameraBorderRight;
    [SerializeField] private Transform          _cameraBorderTop;
    [SerializeField] private Transform          _cameraBorderBottom;

    /// <summary>
    /// Cached Euler angles; only one axis of each is rewritten, and the rest keep what Start read.
    /// </summary>
    private Vector3                             _LeftBorderRotation;
    private Vector3                             _RightBorderRotation;
    private Vector3                             _TopBorderRotation;
    private Vector3                             _BottomBorderRotation;

    public float AspectRatio;
    public float FieldOfView;
    public float Angle;
	#endregion // members

    // Use this for initialization
	void Start () 
	{
        if (_cameraBorderLeft != null)
        {
            _LeftBorderRotation = _cameraBorderLeft.rotation.eulerAngles;
        }

        if (_cameraBorderRight != null)
        {
            _RightBorderRotation = _cameraBorderRight.rotation.eulerAngles;
        }

        if (_cameraBorderBottom != null)
        {
            _BottomBorderRotation = _cameraBorderBottom.rotation.eulerAngles;
        }

        if (_cameraBorderTop != null)
        {
            _TopBorderRotation = _cameraBorderTop.rotation.eulerAngles;
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Recomputes only on change; with the public fields still at zero, the first frame
        // recomputes.
        if (AspectRatio != _camera.aspect || FieldOfView != _camera.fieldOfView)
        {
            FieldOfView = _camera.fieldOfView;
            AspectRatio = _camera.aspect;

            // Gives half the horizontal view angle in degrees as atan(aspect × tan(vertical FOV /
            // 2)). With FOV 60 and aspect 16/9, tan 30° is 0.577; times 1.778 that is 1.026, and
            // its atan is about 45.7°. The side borders then get yaw ∓45.7 and the top and bottom
            // get pitch ∓30.
            Angle = Mathf.Atan(AspectRatio * Mathf.Tan(FieldOfView * Mathf.PI / 360)) * 180 / Mathf.PI;

            _LeftBorderRotation.y   = -Angle;
            _RightBorderRotation.y  = Angle;
            _TopBorderRotation.x    = -_camera.fieldOfView / 2f;
            _BottomBorderRotation.x = _camera.fieldOfView / 2f;

            if (_cameraBorderLeft != null)
            {
                 _cameraBorderLeft.rotation     = Quaternion.Euler(_LeftBorderRotation);
            }

            if (_cameraBorderRight != null)
            {
                _cameraBorderRight.rotation     = Quaternion.Euler(_RightBorderRotation);
            }

            if (_cameraBorderBottom != null)
            {
                _cameraBorderBottom.rotation    = Quaternion.Euler(_BottomBorderRotation);
            }

            if (_cameraBorderTop != null)
            {
                _cameraBorderTop.rotation       = Quaternion.Euler(_TopBorderRotation);
            }
    }
	}
}

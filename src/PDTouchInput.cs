/*
 * Casts a ray from the mouse through _camera, against only the layers that camera renders, and
 * messages whatever is hit: down on press, up on release. If the release lands on a different
 * object or on nothing, the object pressed earlier first gets a leave message, so its PDTouch
 * cancels instead of firing OnUp.
 */
using UnityEngine;

public class PDTouchInput : MonoBehaviour
{
	[SerializeField]
	Camera _camera;
	GameObject _lastDown;

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			RaycastHit hit;
			Ray ray = _camera.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit, float.PositiveInfinity, _camera.cullingMask))
			{
				_lastDown = hit.transform.gameObject;
				hit.transform.gameObject.SendMessage("OnPDTouchDown", SendMessageOptions.DontRequireReceiver);
			}
		}
		else if (Input.GetMouseButtonUp(0))
		{
			RaycastHit hit;
			Ray ray = _camera.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit, float.PositiveInfinity, _camera.cullingMask))
			{
				if (hit.transform.gameObject != _lastDown && _lastDown != null)
				{
					_lastDown.SendMessage("OnPDTouchLeave", SendMessageOptions.DontRequireReceiver);
					_lastDown = null;
				}

				hit.transform.gameObject.SendMessage("OnPDTouchUp", SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				if (_lastDown != null)
				{
					_lastDown.SendMessage("OnPDTouchLeave", SendMessageOptions.DontRequireReceiver);
					_lastDown = null;
				}
			}
		}
	}
}

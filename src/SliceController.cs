using UnityEngine;

using Ixrito.RightSlice;

public class SliceController : Slicer
{
	[SerializeField] private Camera	_bladeCamera;
	[SerializeField] private GameObject _spinningBlade;

	[SerializeField] private SlashEffectManager _slashEffect;

	[SerializeField] private Nudge	_nudge;

	private bool _runningOnTouchDevice;
	private bool _showBlade;
	private bool _hideBlade;
	
	private float _sliceSoundRepeatDelay = 1.0f;
	private bool _repeatSliceSound;
	private float _timeToRepeatSliceSound;

	private static float		_timeStamp;

	private enum STATE { BLADE_HIDDEN, BLADE_SHOWN };
	private STATE _state;

	private static int	_hit = 0;

	private void HandleOnSliced(ISliceable target, Vector3 start, Vector3 end)
	{
		if (_nudge != null)
		{
			_nudge.Push(-(end - start));
		}

		if (_slashEffect != null)
		{
			_slashEffect.Slash(end, start, end);
		}
	}

	void OnDestroy()
	{
		OnSliced -= HandleOnSliced;
	}

	void Start()
	{
		_runningOnTouchDevice = Application.platform != RuntimePlatform.WindowsEditor;

		Initialize();
		OnSliced += HandleOnSliced;
	}
	
	void Update()
	{
		Vector3 touchLocation = Vector3.zero;

		if (_spinningBlade != null)
		{
			_hideBlade = true;
			
			if (Radius >= 0.5f)
			{
				if (!_runningOnTouchDevice)
				{
					if (Input.GetMouseButton(0))
					{
						touchLocation = Input.mousePosition;
						_showBlade = true;
						_hideBlade = false;
					}
				}
				else if (Input.touchCount > 0)
				{
					touchLocation = Input.GetTouch(0).position;
					_showBlade = true;
					_hideBlade = false;
				}
			}
			
			switch (_state)
			{
			case STATE.BLADE_HIDDEN:
				if (_showBlade)
				{
					_showBlade = false;
					_hideBlade = false;
					
					// Calculate the world point
					touchLocation.z = _spinningBlade.transform.position.z - _bladeCamera.transform.position.z;
					_spinningBlade.transform.position = _bladeCamera.ScreenToWorldPoint(touchLocation);
					
					_spinningBlade.SetActive(true);
					
					_state = STATE.BLADE_SHOWN;              
				}
				break;
				
			case STATE.BLADE_SHOWN:
				if (_hideBlade)
				{
					_hideBlade = false;
					_showBlade = false;
					
					_spinningBlade.SetActive(false);
					
					_state = STATE.BLADE_HIDDEN;              
				}
				else
				{
					// Calculate the world point
					touchLocation.z = _spinningBlade.transform.position.z - _bladeCamera.transform.position.z;
					_spinningBlade.transform.position = _bladeCamera.ScreenToWorldPoint(touchLocation);
				}
				break;
			}
		}

		if (_repeatSliceSound && Time.unscaledTime >= _timeToRepeatSliceSound)
		{
			SoundManager.Play(SoundManager.SOUND.SLICE);
			_timeToRepeatSliceSound = Time.unscaledTime + _sliceSoundRepeatDelay;
		}
	}

	protected override void PlaySliceSound()
	{
		_repeatSliceSound = true;
		_timeToRepeatSliceSound = Time.unscaledTime;
	}
	
	protected override void PlayHitSound()
	{
		#if UNITY_EDITOR
		Debug.Log("Hit zombie!");
		#endif
		
		// Play next sound on the list.
		if (Time.unscaledTime >= _timeStamp)
		{
			switch (_hit)
			{
			case 0:
				SoundManager.Play(SoundManager.SOUND.GORE1);
				_hit++;
				break;
			case 1:
				SoundManager.Play(SoundManager.SOUND.GORE2);
				_hit++;
				break;
			case 2:
				SoundManager.Play(SoundManager.SOUND.GORE3);
				_hit = 0;
				break;
			}
			_timeStamp = Time.unscaledTime + 0.1f;
		}
	}
	
	protected override void StopSliceSound()
	{
		_repeatSliceSound = false;
	}
	
}

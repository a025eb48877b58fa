/*
 * Shows a splat's renderers for LifeTime seconds after ShowSplat, then hides them again. The timer
 * runs on scaled level time, so it holds still while the game is paused. A ShowSplat call while
 * the splat is visible stays pending and shows it again right after it hides.
 */
using UnityEngine;

public class Splat : MonoBehaviour 
{
	public float LifeTime = 5f;

	private float _timeToHide;
	private bool _show;
	private Renderer[] _renderers;

	private enum STATE
	{
		HIDDEN,
		VISIBLE
	}

	STATE _state;

	private void Start()
	{
		// Cached once, so renderers added later are not toggled.
		_renderers = GetComponentsInChildren<Renderer>();
	}

	private void Update()
	{
		switch (_state)
		{
			case STATE.HIDDEN:
				if (_show)
				{
					_show = false;

					for (int i = 0; i < _renderers.Length; i++)
					{
						_renderers[i].enabled = true;
					}

					_timeToHide = Time.timeSinceLevelLoad + LifeTime;

					_state = STATE.VISIBLE;
				}
				break;
				
			case STATE.VISIBLE:
				
				if (Time.timeSinceLevelLoad >= _timeToHide)
				{
					for (int i = 0; i < _renderers.Length; i++)
					{
						_renderers[i].enabled = false;
					}
					
					_state = STATE.HIDDEN;
				}
				
				break;
		}
	}

	public void ShowSplat()
	{
		_show = true;
	}
}

using UnityEngine;
using UnityEngine.UI;			// Needed for UI components

/// <summary>
/// Waits _holdTime, signs in (or lets the player skip), starts ads, then loads _levelToLoad.
/// </summary>
public class SplashManager : MonoBehaviour
{
	[SerializeField]
	private string _levelToLoad = "MainMenu";	// Name of level to load after splash (Inspector Set).

	[SerializeField] private Authenticate	_auth;
	[SerializeField] private UniAds			_ads;
	[SerializeField] private Text			_loading;
	private bool							_authDone;
	
	[SerializeField] private Text			_authenticating;
	
	[SerializeField] private GameObject		_skipButton;

	// Splash should display for at least 1 second.
	private float _holdTime = 1.0f;
	
	// State machine for when to transition to new Level
	private enum STATE { LIMBO, HOLDING, AUTHENTICATING, INITIALIZING_ADS, LOADING };		// Phases in splash.
	private STATE _state;										// Current state.
	private float _timeToGo;									// Time to transition to new Level.

	void Start ()
	{
	}
	
	void Update ()
	{
		switch(_state)
		{
		case STATE.LIMBO:
			// Determine when to transition to new Level.
			_timeToGo = Time.timeSinceLevelLoad + _holdTime;

			_state = STATE.HOLDING;
			break;

		case STATE.HOLDING:
			// Transition to new Level
			if (Time.timeSinceLevelLoad >= _timeToGo)
			{
				_authenticating.enabled = true;
				_skipButton.SetActive(true);
				_authDone = false;
				// Subscribed once, since this state is passed through only once.
				_auth.OnDone += OnAuthDone;
				_auth.Go();

				_state = STATE.AUTHENTICATING;
			}
			break;

		case STATE.AUTHENTICATING:
			if (_authDone)
			{
				_authenticating.enabled = false;
				_skipButton.SetActive(false);
				_loading.enabled = true;
				// Ad setup is started but not awaited; the next frame loads the level.
				_ads.Initialize();

				_state = STATE.INITIALIZING_ADS;
			}
			break;

		case STATE.INITIALIZING_ADS:
			Application.LoadLevel(_levelToLoad);

			_state = STATE.LOADING;
			break;
		}
	}

	private void OnAuthDone()
	{
		_authDone = true;
	}

	public void OnSkip()
	{
		// Skipping only marks sign-in done; the sign-in attempt is not cancelled and OnAuthDone
		// may still fire later.
		_authDone = true;
	}

}

/*
 * Runs one round of the slicing game as a per-frame state machine: it wires the menu buttons on
 * its first Update, waits for the countdown, starts the wave manager for the chosen mode, and
 * while playing times the slow-motion and wide-blade power-ups. When lives run out it moves
 * through a cooldown, a game over message, an ad and the retry menu, while Escape or the pause
 * button opens a pause menu that freezes time. Button and ad callbacks only raise boolean flags,
 * which Update reads and clears, so every reaction happens inside Update in the current state.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class TheGame : MonoBehaviour
{
	public enum MODE { HIGHSCORE, ZEN };
	/// <summary>
	/// Static, so the mode chosen before this scene loads is read here; ZEN turns off automatic
	/// power-ups in Start and gets FleshParts 3 instead of 25.
	/// </summary>
	public static MODE	GameMode = MODE.HIGHSCORE;

	/// <summary>
	/// Set in Start and cleared in OnDestroy, so other objects reach the running game only while
	/// this scene is alive.
	/// </summary>
	public static		TheGame		Instance;
	
	[SerializeField]	private FloatTo			_dontCutTheBones;
	[SerializeField]	private SliceController[]	_slicers;
	[SerializeField]	private CountDown		_countDown;
	[SerializeField]	private MelsaNo.Ads.AdMob		_adMob;
	[SerializeField]	private AudioSource			_musicSource;
	[SerializeField]	public GameObject			_hud;
						
	[SerializeField]	private WaveManager			_classicModeWaves;
	[SerializeField]	private WaveManager			_zenModeWaves;
	public				int							ZenTime = 120;

	[SerializeField]	private ScoreManager		_scoreManager;

	//	Game Over
	public				float						GameOverDisplayTime = 3.0f;
	[SerializeField]	private GameObject			_gameOverMessage;

	// Pause the game
	[SerializeField]	private PDTouch				_pauseButton;
	private bool								_pause;

	// Retry menu
	[SerializeField]	private GameObject			_retryMenu;
	[SerializeField]	private PDTouch				_retryButton;
	private bool								_retry;
	[SerializeField]	private PDTouch				_retryQuitButton;

	// Pause Menu
	[SerializeField]	private GameObject			_pauseMenu;
	[SerializeField]	private PDTouch				_resumeButton;
	private bool								_resume;
	[SerializeField]	private PDTouch				_restartButton;
	private bool								_restart;
	[SerializeField]	private PDTouch				_mainMenuButton;
	private bool								_quit;
	[SerializeField]	private PDTouch				_soundToggle;
	[SerializeField]	private Toggle				_sound;
	private bool								_toggleSound;
	[SerializeField]	private PDTouch				_musicToggle;
	[SerializeField]	private Toggle				_music;
	private bool								_toggleMusic;
	[SerializeField]	private PDTouch				_leaderboard;
	private bool								_showLeaderboard;

	// Zen Time
	private float							_zenTimeLeft;
	[SerializeField]	private TextMesh		_timerText;

	[SerializeField]	private SpawnSettings	_powerUpSpawner;

	public float GameCooldownTime;
	private float _timeToGoToGameOver;
	private float _timeToGoToRetryMenu;

	private bool					_countDownDone;
	private enum STATE { INITIALIZING, PRE_WARM, PLAYING, GAME_COOLDOWN, GAME_OVER, SHOWING_AD, SHOWING_RETRY_MENU, SHOWING_PAUSE_MENU };
	private STATE					_state;
	private bool					_adDone;

	private bool					_activateSlowMo = false;
	private bool					_slowMoOn = false;
	private float					_timeToDeactivateSlowMo;
	public float					SlowMoTimeScale = 0.1f;
	public float					SlowMoTime = 5.0f;
	[SerializeField]	FloatTo		_slowMoMessage;
	[SerializeField]	TextMesh	_slowMoTimer;

	/// <summary>
	/// Time scale in force when the pause menu opened, restored on resume so a running slow-motion
	/// keeps its scale.
	/// </summary>
	private float					_beforePauseTimeScale;

	private bool					_activateWideBlade = false;
	private bool					_wideBladeOn = false;
	private float					_timeToDeactivateWideBlade;
	public float					WideBladeTime = 5.0f;
	[SerializeField]	FloatTo		_bladeMessage;
	[SerializeField]	TextMesh	_bladeTimer;

	/// <summary>
	/// Only raises a flag; it is applied on the next Update that runs in PLAYING.
	/// </summary>
	public void ActivateWideBlade()
	{
		_activateWideBlade = true;
	}

	public void ActivateSlowMo()
	{
		_activateSlowMo = true;
	}
	
	private void OnCountDownDone()
	{
		_countDownDone = true;
	}

	void Start()
	{
		Instance = this;

		_scoreManager.OnMultiplierIncreased += OnMultiplierIncreased;
		_adMob.AdDone += OnAdDone;

		_timerText.text = string.Empty;
		_musicSource.volume = PDSound.IsMusicOn() ? 1.0f : 0.0f;

		// Reactive power-up. Hold off on power-ups for Zen Mode.
		if (GameMode == MODE.ZEN)
		{
			_powerUpSpawner.Automatic = false;
		}
	}

	void OnDestroy()
	{
		_adMob.AdDone -= OnAdDone;
		Instance = null;
	}

	void Update()
	{
		switch(_state)
		{
		// Runs once, on the first Update, subscribing every button handler before the countdown
		// starts; the music toggle may be left unassigned.
		case STATE.INITIALIZING:
			_retryButton.OnUp += OnRetry;
			_retryQuitButton.OnUp += OnMainMenu;

			_pauseButton.OnUp += OnPause;
			_resumeButton.OnUp += OnResume;
			_restartButton.OnUp += OnRestart;
			_mainMenuButton.OnUp += OnMainMenu;
			if (_musicToggle != null)
			{
				_musicToggle.OnUp += OnToggleMusic;
			}
			_soundToggle.OnUp += OnToggleSound;
			_leaderboard.OnUp += OnLeaderboard;

			UnityEngine.Random.seed = System.Environment.TickCount;

			_scoreManager.Reset();

			// _countDownDone is cleared before the countdown starts, so only this countdown's
			// completion moves PRE_WARM on.
			ChangeState(STATE.PRE_WARM);
			_countDownDone = false;
			_countDown.OnDone += OnCountDownDone;
			_countDown.Go();

			SoundManager.Play(SoundManager.SOUND.BACKGROUND);
			break;

		case STATE.PRE_WARM:
			if (_countDownDone)
			{
				_countDownDone = false;

				if (GameMode == MODE.HIGHSCORE)
				{
					_scoreManager.FleshParts = 25;
					_classicModeWaves.Go();
				}
				else if (GameMode == MODE.ZEN)
				{
					_scoreManager.FleshParts = 3;
					_zenModeWaves.Go();
				}
				_zenTimeLeft = ZenTime;

				ChangeState(STATE.PLAYING);
			}
			break;

		case STATE.PLAYING:
			if (_activateSlowMo)
			{
				_activateSlowMo = false;
				_slowMoTimer.gameObject.SetActive(true);
				_slowMoMessage.Go();

				_slowMoOn = true;
				_timeToDeactivateSlowMo = Time.unscaledTime + SlowMoTime;
				Time.timeScale = SlowMoTimeScale;
				// Scaling the physics step with the time scale keeps about 50 physics steps per
				// real second: with SlowMoTimeScale 0.1 the step is 0.002, and 0.1 game seconds
				// per real second divided by 0.002 gives 50.
				Time.fixedDeltaTime = SlowMoTimeScale / 50.0f;
			}
			if (_slowMoOn)
			{
				// The unscaled clock makes slow-motion last SlowMoTime real seconds even though
				// game time runs slower.
				if (Time.unscaledTime >= _timeToDeactivateSlowMo)
				{
					Time.timeScale = 1.0f;
					_slowMoOn = false;
					Time.fixedDeltaTime = 0.02f;	// Reset to default.
					_slowMoTimer.gameObject.SetActive(false);
				}
				else
				{
					float slowMoTimeLeft = _timeToDeactivateSlowMo - Time.unscaledTime;
					// Shown as minutes and whole seconds: 4.3 seconds left gives 0 and 4, printed
					// as 00:04.
					_slowMoTimer.text = ((int)(slowMoTimeLeft / 60)).ToString("D2") + ":" + ((int)(slowMoTimeLeft % 60)).ToString("D2");
				}
			}

			if (_activateWideBlade)
			{
				_activateWideBlade = false;
				_bladeMessage.Go();
				_bladeTimer.gameObject.SetActive(true);

				_wideBladeOn = true;
				_timeToDeactivateWideBlade = Time.unscaledTime + WideBladeTime;

				// SliceController shows its spinning blade only while Radius is at least 0.5, so
				// this is what makes the wide blade appear; 0.05 on expiry hides it again.
				for (int c = 0; c < _slicers.Length; c++)
				{
					_slicers[c].Radius = 0.5f;
				}
			}
			if (_wideBladeOn)
			{
				if (Time.unscaledTime >= _timeToDeactivateWideBlade)
				{
					_bladeTimer.gameObject.SetActive(false);
					_wideBladeOn = false;
					
					for (int c = 0; c < _slicers.Length; c++)
					{
						_slicers[c].Radius = 0.05f;
					}
				}
				else
				{
					float bladeTimeLeft = _timeToDeactivateWideBlade - Time.unscaledTime;
					_bladeTimer.text = ((int)(bladeTimeLeft / 60)).ToString("D2") + ":" + ((int)(bladeTimeLeft % 60)).ToString("D2");
				}
			}

			// Lives are checked before pause, so a frame that both loses the last life and
			// requests pause goes to the cooldown; both wave managers are stopped whatever the
			// mode.
			if (_scoreManager.Lives <= 0)
			{
				_classicModeWaves.Stop();
				_zenModeWaves.Stop();
				ChangeState(STATE.GAME_COOLDOWN);
			}
			else if (_pause || Input.GetKeyDown(KeyCode.Escape))
			{
				_pause = false;
				ChangeState(STATE.SHOWING_PAUSE_MENU);
			}
			break;

		case STATE.SHOWING_PAUSE_MENU:
			// Escape both opens and closes this menu since GetKeyDown is true for a single frame;
			// each branch of this chain handles one flag, so two taps in one frame are handled on
			// following frames.
			if (_resume || Input.GetKeyDown(KeyCode.Escape))
			{
				_resume = false;

				Time.timeScale = _beforePauseTimeScale;
				
				if (GameMode == MODE.HIGHSCORE)
				{
					_classicModeWaves.Resume();
				}
				else if (GameMode == MODE.ZEN)
				{
					_zenModeWaves.Resume();
				}

				_pauseMenu.SetActive(false);
				ChangeState(STATE.PLAYING);
			}
			else if (_toggleSound)
			{
				_toggleSound = false;

				// The value returned by PDSound.ToggleSound sets the toggle graphic, while the
				// pool volumes follow PDSound.IsSoundOn.
				_sound.SetOn(PDSound.ToggleSound());
				SoundManager.SoundOn(PDSound.IsSoundOn());

				if (PDSound.IsSoundOn())
				{
					SoundManager.Play(SoundManager.SOUND.BACKGROUND);
				}
			}
			else if (_toggleMusic)
			{
				_toggleMusic = false;

				if (PDSound.ToggleMusic())
				{
					_music.SetOn(true);
					_musicSource.volume = 1.0f;
				}
				else
				{
					_music.SetOn(false);
					_musicSource.volume = 0.0f;
				}

			}
			else if (_restart)
			{
				_restart = false;

				// Time scale and physics step are global Time settings that carry across scene
				// loads, so they are reset here or the next scene would start frozen.
				Time.timeScale = 1.0f;
				Time.fixedDeltaTime = 0.02f;
				Loading.LevelToLoad = "game";
				Application.LoadLevel("loading");
			}
			else if (_showLeaderboard)
			{
				_showLeaderboard = false;

				Leaderboards.ShowLeaderboards(true);
			}
			else if (_quit)
			{
				_quit = false;

				Time.timeScale = 1.0f;
				Time.fixedDeltaTime = 0.02f;
				Loading.LevelToLoad = "selection_menu";
				Application.LoadLevel("loading");
			}
			break;

		case STATE.GAME_COOLDOWN:
			// Entering GAME_COOLDOWN reset timeScale to 1, so this scaled clock counts
			// GameCooldownTime in real seconds.
			if (Time.timeSinceLevelLoad >= _timeToGoToGameOver)
			{
				_gameOverMessage.SetActive(true);
				_timeToGoToRetryMenu = Time.timeSinceLevelLoad + GameOverDisplayTime;
				// Set directly rather than through ChangeState, as neither GAME_OVER nor
				// SHOWING_AD has entry or exit work.
				_state = STATE.GAME_OVER;
			}
			break;

		case STATE.GAME_OVER:
			if (Time.timeSinceLevelLoad >= _timeToGoToRetryMenu)
			{
				_gameOverMessage.SetActive(false);

				_adDone = false;

				// Unity Ads shows a video when supported and ready; otherwise the interstitial
				// component is used, and its AdDone event, handled by OnAdDone, ends the wait.
				if (Advertisement.isSupported && Advertisement.IsReady("video"))
				{
					Advertisement.Show("video",
						new ShowOptions(){resultCallback = 
						(ShowResult result) =>
						{
							// Any show result, including skipped or failed, ends the wait.
							_adDone = true;
						}});
				}
				else
				{
					// Show Admob ad. Startapp fails a lot. More reliable.
					_adMob.ShowInterstitial();
				}

				_state = STATE.SHOWING_AD;
			}
			break;

		case STATE.SHOWING_AD:
			if (_adDone)
			{
				_adDone = false;

				// Clears taps made while the ad was up so the retry menu starts with no pending
				// choice.
				_retry = false;
				_quit = false;

				// Calculations that have to be done after the game is over (won't slow down gameplay)
				Leaderboards.SubmitScore(0, _scoreManager.Score);

				_retryMenu.SetActive(true);

				_scoreManager.SetResults(0);

				ChangeState(STATE.SHOWING_RETRY_MENU);
			}
			break;

		case STATE.SHOWING_RETRY_MENU:
			if (_retry)
			{
				_retry = false;

				Time.timeScale = 1.0f;
				Loading.LevelToLoad = "game";
				Application.LoadLevel("loading");
			}
			else if (_quit || Input.GetKeyDown(KeyCode.Escape))
			{
				_quit = false;

				Time.timeScale = 1.0f;
				Loading.LevelToLoad = "selection_menu";
				Application.LoadLevel("loading");
			}
			break;
		}
	}

	/// <summary>
	/// Exit work for the current state runs first, then entry work for newState, and only then is
	/// _state assigned.
	/// </summary>
	private void ChangeState(STATE newState)
	{
		// - exit
		switch(_state)
		{
		case STATE.SHOWING_PAUSE_MENU:
			for (int s = 0; s < _slicers.Length; s++)
			{
				_slicers[s].Paused = false;
			}
			break;
		}

		// - enter
		switch(newState)
		{
		case STATE.SHOWING_PAUSE_MENU:
			_resume = false;

			// Prevent slicer from slicing
			for (int s = 0; s < _slicers.Length; s++)
			{
				_slicers[s].Paused = true;
			}
			
			if (GameMode == MODE.HIGHSCORE)
			{
				_classicModeWaves.Pause();
			}
			else if (GameMode == MODE.ZEN)
			{
				_zenModeWaves.Pause();
			}

			// Saved before zeroing so resume restores it; a zero scale also stops
			// timeSinceLevelLoad while paused.
			_beforePauseTimeScale = Time.timeScale;
			Time.timeScale = 0.0f;
			_pauseMenu.SetActive(true);
			_pauseButton.gameObject.SetActive(false);

			if (_music != null)
			{
				_music.SetOn(PDSound.IsMusicOn());
			}
			_sound.SetOn(PDSound.IsSoundOn());
			break;

		case STATE.SHOWING_RETRY_MENU:
			_pauseButton.gameObject.SetActive(false);
			break;

		case STATE.PLAYING:
			_pause = false;
			_pauseButton.gameObject.SetActive(true);
			break;

		// Cooldown stops slicing, shrinks the blade and returns timeScale and the physics step to
		// their defaults, so a slow-motion cannot stretch the cooldown.
		case STATE.GAME_COOLDOWN:
			for (int s = 0; s < _slicers.Length; s++)
			{
				_slicers[s].Paused = true;
				_slicers[s].Radius = 0.05f;	// Return the blade to the smallest.
			}

			SoundManager.Play(SoundManager.SOUND.GAME_OVER);

			// Stop powerups.
			_powerUpSpawner.Automatic = false;

			// Return to original timeScale to slow down cool-down time.
			Time.timeScale = 1.0f;
			Time.fixedDeltaTime = 0.02f;

			_timeToGoToGameOver = Time.timeSinceLevelLoad + GameCooldownTime;
			_pauseButton.gameObject.SetActive(false);

			_slowMoTimer.gameObject.SetActive(false);
			_bladeTimer.gameObject.SetActive(false);

			break;

		// In ZEN the bones warning plays while the countdown runs.
		case STATE.PRE_WARM:
			if (GameMode == MODE.ZEN)
			{
				_dontCutTheBones.Go();
			}
			break;
		}
		_state = newState;
	}

	private void OnPause()
	{
		_pause = true;
	}
	
	private void OnResume()
	{
		_resume = true;
	}
	
	private void OnRetry()
	{
		_retry = true;
	}

	private void OnRestart()
	{
		_restart = true;
	}

	private void OnMainMenu()
	{
		_quit = true;
	}

	private void OnToggleMusic()
	{
		_toggleMusic = true;
	}

	private void OnToggleSound()
	{
		_toggleSound = true;
	}

	private void OnLeaderboard()
	{
		_showLeaderboard = true;
	}

	public void Miss()
	{
	}

	public void OnMultiplierIncreased()
	{
	}

	/// <summary>
	/// Raised by the interstitial component; the Unity Ads path sets the same flag from its
	/// callback.
	/// </summary>
	private void OnAdDone()
	{
		_adDone = true;
	}
}

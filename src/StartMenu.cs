/*
 * Wires the start, sound and high-score buttons' release events to menu actions, with only the
 * start button required, and unhooks them on destroy. Start hands the target scene and a
 * one-second delay to Loading before opening the loading scene. The sound button flips the stored
 * setting and mirrors it on the toggle.
 */
using UnityEngine;

public class StartMenu : MonoBehaviour
{
	public string StartButtonScene;
	[SerializeField]
	PDTouch _start;
	[SerializeField]
	PDTouch _sound;
	[SerializeField]
	Toggle _soundToggle;
	[SerializeField]
	PDTouch _highScore;
	
	// Use this for initialization
	void Start()
	{
		_start.OnUp += OnStart;
		if (_sound != null)
			_sound.OnUp += OnSound;
		if (_highScore != null)
			_highScore.OnUp += OnHighScore;
		if (_soundToggle != null)
			_soundToggle.SetOn(PDSound.IsSoundOn());
	}

	void OnDestroy()
	{
		_start.OnUp -= OnStart;
		if (_sound != null)
			_sound.OnUp -= OnSound;
		if (_highScore != null)
			_highScore.OnUp -= OnHighScore;
	}
	
	// Update is called once per frame
	void Update()
	{
	}
	
	void OnStart()
	{
		Debug.Log("START");

		Loading.Delay = 1f;
		Loading.LevelToLoad = StartButtonScene;
		Application.LoadLevel("loading");
	}

	void OnSound()
	{
		Debug.Log("TOGGLE_SOUND");
		bool soundOn = PDSound.ToggleSound();
		if (_soundToggle != null)
			_soundToggle.SetOn(soundOn);
	}

	void OnHighScore()
	{
		Debug.Log("HIGHSCORE");
		Leaderboards.ShowLeaderboards(true);
	}
}

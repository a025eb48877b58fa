/*
 * Drives the splash, main menu and pause screens with simulated taps, keys and waits of game time,
 * then checks the on-screen labels, Time.timeScale and logged output. Labels are matched as an
 * object name, a colon and the shown text. Each test first loads a scene or starts a round with
 * Play. Most assertions only hold at the times the waits reach.
 */
using UnityEngine;
using Xunit;

/// <summary>Start, main menu and pause: jobs 1, 2 and 4.</summary>
public class MenuTests : GameTest
{
	[Fact]
	public void SplashSkipsSignInToTheMainMenu()
	{
		Player.Load("splash");
		// At 1.2 seconds sign-in is still running, so the skip tap has to land before it gives up.
		Player.Wait(1.2f);
		Assert.True(Shows("Authenticating: Signing in..."));
		Assert.True(Player.Tap("SkipButton"));
		Player.Wait(0.1f);
		Assert.True(Shows("StartButton: Start"));
	}

	[Fact]
	public void SplashGoesOnUnsignedWhenSignInGivesUpAndSetsUpAdsWithTheAppId()
	{
		string log = Logged(() =>
		{
			Player.Load("splash");
			// At 3.5 seconds the menu is still absent, and one second later it is shown, so
			// sign-in gives up in between. The log covers the whole load so that the ads start-up
			// line is captured.
			Player.Wait(3.5f);
			Assert.False(Shows("StartButton: Start"));
			Player.Wait(1f);
		});
		Assert.True(Shows("StartButton: Start"));
		Assert.Contains("Ads: initialized with app id android-game-id", log);
	}

	[Fact]
	public void MenuTogglesSoundAndStartsARoundThroughLoading()
	{
		Player.Load("selection_menu");
		Player.Frame();
		Assert.True(Shows("SoundButtonOn: Sound: on"));
		Player.Tap("SoundButton");
		Assert.True(Shows("SoundButtonOff: Sound: off"));
		// The button must change the setting held by PDSound, not only its own label.
		Assert.False(PDSound.IsSoundOn());

		Player.Tap("StartButton");
		Assert.True(Shows("LoadingText: Loading..."));
		// 1.2 seconds is enough for loading to finish and for the countdown to begin at 3.
		Player.Wait(1.2f);
		Assert.NotNull(GameObject.Find("TheGame"));
		Assert.True(Shows("Digit3Text: 3"));
	}

	[Fact]
	public void PauseTogglesSoundAndMusicThenResumes()
	{
		Play();
		Player.Key(KeyCode.Escape);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Shows("ResumeButton: Resume"));

		Player.Tap("SoundToggle");
		Player.Tap("MusicToggle");
		Assert.True(Shows("SoundToggleOff: Sound: off"));
		Assert.True(Shows("MusicToggleOff: Music: off"));
		// With music toggled off, the track keeps playing muted rather than stopping.
		Assert.True(Shows("playing: music (muted)"));
		Assert.Contains("Leaderboards:", Logged(() => Player.Tap("LeaderboardButton")));

		Player.Tap("ResumeButton");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Shows("ResumeButton: Resume"));
		Assert.True(Shows("PauseButton: Pause"));
	}

	[Fact]
	public void PauseButtonThenMainMenuGoesBackToTheMenu()
	{
		Play();
		Player.Tap("PauseButton");
		Assert.True(Shows("MainMenuButton: Main menu"));
		Player.Tap("MainMenuButton");
		Until(() => Shows("StartButton: Start"), 2f);
		// The pause set timeScale to 0, so leaving through the main menu must put it back to 1.
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void PauseRestartStartsTheRoundAgainWithMusicKeptOff()
	{
		Play();
		Player.Key(KeyCode.Escape);
		Player.Tap("MusicToggle");
		Player.Tap("RestartButton");
		Until(() => Shows("Digit3Text: 3"), 2f);
		// The music setting chosen before the restart must survive into the new round's countdown.
		Player.Wait(1f);
		Assert.True(Shows("playing: music (muted)"));
	}
}

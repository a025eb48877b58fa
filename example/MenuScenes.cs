/*
 * Builds the three scenes before a round, each with its own camera and objects, linked by scene
 * name: the splash loads "selection_menu" and the start menu's button loads "game".
 */
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>The scenes before a round: the splash, the main menu and the loading screen.</summary>
public static class MenuScenes
{
	public static void Splash()
	{
		// A mask of -1 has every bit set.
		Camera camera = Camera("Main Camera", -1);
		Add<PDTouchInput>(Obj("TouchInput"), "_camera", camera);

		GameObject canvas = Obj("Canvas");
		// Both texts start disabled and the skip button inactive; SplashManager receives all
		// three.
		Text authenticating = Add<Text>(Obj("Authenticating", canvas.transform), "text", "Signing in...", "enabled", false);
		Text loading = Add<Text>(Obj("Loading", canvas.transform), "text", "Loading...", "enabled", false);
		// The last argument, 0, puts the button on layer 0, like the main menu's buttons.
		PDTouch skip = Button("SkipButton", null, "Skip", 0f, -3f, 0);
		skip.gameObject.SetActive(false);

		Authenticate auth = Obj("Authenticate").AddComponent<Authenticate>();
		UniAds ads = Add<UniAds>(Obj("UniAds"), "_appIDAndroid", "android-game-id", "_appIDIOS", "ios-game-id");
		SplashManager splash = Add<SplashManager>(Obj("SplashManager"),
			"_levelToLoad", "selection_menu", "_auth", auth, "_ads", ads, "_loading", loading,
			"_authenticating", authenticating, "_skipButton", skip.gameObject);
		// The skip button's click is wired to OnSkip, as the editor's event list would.
		skip.OnUp += splash.OnSkip;
	}

	public static void SelectionMenu()
	{
		Camera camera = Camera("Main Camera", -1);
		Add<PDTouchInput>(Obj("TouchInput"), "_camera", camera);
		Text("Title", null, "Main menu", 0f, 3f, 0);
		PDTouch start = Button("StartButton", null, "Start", 0f, 1f, 0);
		Toggle sound = Switch("SoundButton", null, "Sound", 0f, -0.5f);
		// Switch takes no layer argument, so the switch's layer is set to 0 afterwards to match
		// the buttons made with 0.
		sound.gameObject.layer = 0;
		PDTouch highScore = Button("HighScoreButton", null, "High score", 0f, -2f, 0);
		// The sound switch is passed twice: as its PDTouch and as its Toggle.
		Add<StartMenu>(Obj("StartMenu"), "StartButtonScene", "game", "_start", start,
			"_sound", sound.GetComponent<PDTouch>(), "_soundToggle", sound, "_highScore", highScore);
	}

	public static void Loading()
	{
		// The camera is made but no reference to it is kept.
		Camera("Main Camera", -1);
		Add<Text>(Obj("LoadingText"), "text", "Loading...");
		Obj("Loading").AddComponent<Loading>();
	}
}

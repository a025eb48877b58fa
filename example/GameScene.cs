/*
 * Builds the whole round scene in code: cameras, HUD, menus, sounds, slicer, splats, spawners and
 * waves, then hands them all to one TheGame component as its fields. Components get their fields
 * as name and value pairs when they are added, so objects are wired by direct reference rather
 * than looked up later. Game runs top to bottom, and the order matters where one step reads
 * another's result. The score manager is made before the waves that take it, and Spawning's
 * Spawners runs before Waves reads its spawner managers. Message, Borders and Waves are helpers
 * that Game calls.
 */
using System;
using Ixrito.UI;
using UnityEngine;
using static Build;

/// <summary>The round: everything TheGame and its spawners, zombies, slicer and HUD need.</summary>
public static class GameScene
{
	public static void Game()
	{
		// This holder is shared: the splat prefab and everything Spawning builds are placed under
		// it.
		Transform prefabs = Prefabs();

		GameObject rig = Obj("CameraRig");
		// The two masks are complements: ~(1 << UiLayer) has every bit but the UI one set, and 1
		// << UiLayer has only that bit.
		Camera main = Camera("Main Camera", ~(1 << UiLayer), rig.transform);
		Camera gui = Camera("GUI Camera", 1 << UiLayer, rig.transform);
		Add<AspectRatioLocker>(main.gameObject, "_camera", main, "DesiredAspectWidth", 16, "DesiredAspectHeight", 9);
		Add<FOVLocker>(main.gameObject, "_camera", main, "DesiredFOV", 60f);
		// The nudge sits on the rig, the parent of both cameras, and this same Nudge is later
		// given to the slice controller as _nudge.
		Nudge nudge = Add<Nudge>(rig, "Distance", 0.2f, "Speed", 10f, "ReturnSpeed", 5f);
		Add<PDTouchInput>(Obj("TouchInput"), "_camera", gui);
		// Borders computes its angles once, from the main camera's field of view and aspect as
		// they stand when it is called.
		Borders(main);
		// The floor is a plain, non-trigger collider 60 units wide, 12 units below the origin, on
		// the floor layer.
		Add<BoxCollider>(Obj("Floor", null, 0f, -12f, 0f, FloorLayer), "size", new Vector3(60f, 1f, 10f));

		// HUD
		GameObject hud = Obj("HUD", null, 0f, 0f, 0f, UiLayer);
		TextMesh scoreText = Text("Score", hud.transform, "0", -8f, 5f);
		TextMesh multiplierText = Text("Multiplier", hud.transform, "x0", -8f, 4.2f);
		// The anchor is given the score text as its container and a screen position of 10% across
		// and 92% up, for the GUI camera.
		Add<AlignToCamera>(Obj("ScoreAnchor", hud.transform, 0f, 0f, 0f, UiLayer), "_camera", gui, "_container", scoreText.gameObject,
			"ScreenXPercentage", 0.1f, "ScreenYPercentage", 0.92f);
		// Life icons go at x = i - 1, so -1, 0 and 1 on y 5, and ScoreManager receives them in
		// that order as _lifeIcons.
		LifeLostAnimation[] lives = new LifeLostAnimation[3];
		for (int i = 0; i < lives.Length; i++)
			lives[i] = Text("Life" + (i + 1), hud.transform, "life", i - 1f, 5f).gameObject.AddComponent<LifeLostAnimation>();
		TextMesh zenTimer = Text("ZenTimer", hud.transform, string.Empty, 0f, 4.2f);
		TextMesh slowMoTimer = Text("SlowMoTimer", hud.transform, string.Empty, -3f, 4.2f);
		// The slow-motion and blade timers and the pause button start inactive; TheGame receives
		// each of them.
		slowMoTimer.gameObject.SetActive(false);
		TextMesh bladeTimer = Text("BladeTimer", hud.transform, string.Empty, 3f, 4.2f);
		bladeTimer.gameObject.SetActive(false);
		PDTouch pauseButton = Button("PauseButton", hud.transform, "Pause", 8f, 5f);
		pauseButton.gameObject.SetActive(false);
		Add<WorldSpaceAlignToCamera>(Obj("PauseAnchor", hud.transform, 0f, 0f, 0f, UiLayer), "_camera", gui, "_container", pauseButton.gameObject,
			"ScreenXPercentage", 0.9f, "ScreenYPercentage", 0.92f);
		// The game over text has no parent, so it is not under the HUD object and is shown or
		// hidden on its own.
		TextMesh gameOver = Text("GameOver", null, "GAME OVER", 0f, 1f);
		gameOver.gameObject.SetActive(false);

		// Retry menu with the results
		GameObject retry = Obj("RetryMenu", null, 0f, 0f, 0f, UiLayer);
		// Results are laid out in two columns, x -3 and 3, with rows from y 4 down to 1; every
		// text starts as "0".
		ResultScreen results = Add<ResultScreen>(Obj("ResultScreen", retry.transform, 0f, 0f, 0f, UiLayer),
			"_score", Text("ResultScore", retry.transform, "0", -3f, 4f),
			"_zombiesKilled", Text("ResultKills", retry.transform, "0", -3f, 3f),
			"_limbsCut", Text("ResultLimbs", retry.transform, "0", -3f, 2f),
			"_perfect", Text("ResultPerfect", retry.transform, "0", -3f, 1f),
			"_highestCombo", Text("ResultCombo", retry.transform, "0", 3f, 4f),
			"_headsFirst", Text("ResultHeads", retry.transform, "0", 3f, 3f),
			"_goldBones", Text("ResultGoldBones", retry.transform, "0", 3f, 2f),
			"_highScore", Text("ResultHighScore", retry.transform, "0", 3f, 1f));
		PDTouch retryButton = Button("RetryButton", retry.transform, "Retry", -3f, -3f);
		PDTouch retryQuit = Button("RetryQuitButton", retry.transform, "Quit", 3f, -3f);
		// Each menu is deactivated only after its children are made, so the children themselves
		// stay active under an inactive parent.
		retry.SetActive(false);

		// Pause menu
		GameObject pause = Obj("PauseMenu", null, 0f, 0f, 0f, UiLayer);
		PDTouch resume = Button("ResumeButton", pause.transform, "Resume", 0f, 3f);
		PDTouch restart = Button("RestartButton", pause.transform, "Restart", 0f, 2f);
		PDTouch mainMenu = Button("MainMenuButton", pause.transform, "Main menu", 0f, 1f);
		Toggle sound = Switch("SoundToggle", pause.transform, "Sound", 0f, 0f);
		Toggle music = Switch("MusicToggle", pause.transform, "Music", 0f, -1f);
		PDTouch leaderboard = Button("LeaderboardButton", pause.transform, "Leaderboard", 0f, -2f);
		pause.SetActive(false);

		// One ScoreManager is shared: the waves' target settings and TheGame receive this same
		// instance. It gets the score text's transform as ScoreTargetPos and the multiplier text's
		// object as GoldLimbMultiplierTargetPos.
		ScoreManager scoreManager = Add<ScoreManager>(Obj("ScoreManager"), "_scoreText", scoreText, "_multiplierText", multiplierText,
			"_lifeIcons", lives, "_resultScreen", results, "ScoreTargetPos", scoreText.transform,
			"GoldLimbMultiplierTargetPos", multiplierText.gameObject);

		// Count-down digits: each a mover with its text below it
		string[] words = { "3", "2", "1", "GO!" };
		GameObject[] digits = new GameObject[words.Length];
		for (int i = 0; i < words.Length; i++)
		{
			// Names drop a trailing "!", so "GO!" gives an object DigitGO with a child text
			// DigitGOText; the others become Digit3, Digit2 and Digit1.
			digits[i] = Obj("Digit" + words[i].TrimEnd('!'), null, 0f, 0f, 0f, UiLayer);
			Add<CountDownDigit>(digits[i], "Speed", 10f, "DisplayTime", 0.5f);
			Text("Digit" + words[i].TrimEnd('!') + "Text", digits[i].transform, words[i], 0f, 0f);
		}
		// CountDown receives the digits in the order of words: 3, 2, 1, then GO!.
		CountDown countDown = Add<CountDown>(Obj("CountDown"), "_objects", digits);

		// One Sound is made for every value of SoundManager.SOUND, so a new enum value gets a
		// sound here with no other change.
		SoundManager.SOUND[] names = (SoundManager.SOUND[])Enum.GetValues(typeof(SoundManager.SOUND));
		SoundManager.Sound[] sounds = new SoundManager.Sound[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			bool background = names[i] == SoundManager.SOUND.BACKGROUND;
			// Each clip is named by its value in lower case. The background sound loops with a 60
			// second clip in group 0; the rest get 0.5 second clips spread over groups 1 to 9 by
			// index, e.g. index 10 gives 1 + 10 % 9 = 2.
			sounds[i] = new SoundManager.Sound { Name = names[i], Clip = Clip(names[i].ToString().ToLower(), background ? 60f : 0.5f), Loop = background, Group = background ? 0 : 1 + i % 9 };
		}
		Add<SoundManager>(Obj("SoundManager"), "Sounds", sounds);
		// The music has its own looping source with a 120 second clip, handed to TheGame as
		// _musicSource.
		AudioSource musicSource = Add<AudioSource>(Obj("Music"), "clip", Clip("music", 120f), "loop", true);
		Add<Moaner>(Obj("Moaner"), "_moans", Arr(Clip("moan1", 2f), Clip("moan2", 2.5f), Clip("moan3", 3f)));
		MelsaNo.Ads.AdMob adMob = Obj("AdMob").AddComponent<MelsaNo.Ads.AdMob>();

		// Slicing
		GameObject slicerObject = Obj("Slicer");
		// The trail and the spinning blade are children of the slicer object, and the blade starts
		// inactive.
		LineRenderer trail = Obj("Trail", slicerObject.transform).AddComponent<LineRenderer>();
		GameObject blade = Obj("SpinningBlade", slicerObject.transform);
		Add<SpriteRenderer>(blade, "sprite", Sprite("blade", 1f));
		blade.SetActive(false);
		// BladeGlow is not a child of the blade; TransformLink is given the blade's transform
		// instead.
		Add<TransformLink>(Obj("BladeGlow"), "_transform", blade.transform);
		GameObject slashObject = Obj("SlashEffect");
		Add<SpriteRenderer>(slashObject, "sprite", Sprite("slash", 2f));
		SlashEffectManager slash = slashObject.AddComponent<SlashEffectManager>();
		// The main camera serves as both _camera and _bladeCamera. Slices run between z 10 and z 8
		// with a radius of 0.05, and mouse input is on.
		SliceController slicer = Add<SliceController>(slicerObject, "_camera", main, "_lineRenderer", trail, "FarSliceZ", 10f, "NearSliceZ", 8f,
			"Radius", 0.05f, "MouseInput", true, "_bladeCamera", main, "_spinningBlade", blade, "_slashEffect", slash, "_nudge", nudge);

		// Splats
		GameObject splat = Obj("Splat", prefabs);
		Add<Rigidbody>(splat, "isKinematic", true);
		Add<SpriteRenderer>(Obj("SplatSprite", splat.transform), "sprite", Sprite("splat"), "enabled", false);
		splat.AddComponent<Splat>();
		GameObject splatter = Obj("SplatterManager");
		// Two pools, each holding up to 5 splats, both with OffsetZ -1.
		Add<SplatterManager>(splatter, "_splats", Arr(
			Add<SplatPool>(Obj("SplatPool1", splatter.transform), "_splatterPrefab", splat, "MaxSplats", 5, "OffsetZ", -1f),
			Add<SplatPool>(Obj("SplatPool2", splatter.transform), "_splatterPrefab", splat, "MaxSplats", 5, "OffsetZ", -1f)));

		// Spawning and waves
		Spawning spawning = new Spawning(prefabs);
		spawning.Spawners();
		WaveManager classic = Waves("ClassicWaves", spawning, scoreManager, false);
		WaveManager zen = Waves("ZenWaves", spawning, scoreManager, true);
		// Power-ups spawn automatically from 8 seconds in, one at a time, every 12 to 20 seconds.
		SpawnSettings powerUps = Add<SpawnSettings>(Obj("PowerUpSettings"), "Spawner", spawning.PowerUps, "Automatic", true,
			"StartDelay", 8f, "MinInterval", 12f, "MaxInterval", 20f, "MinAmount", 1, "MaxAmount", 1);

		// Messages that float in
		FloatTo dontCutTheBones = Message("DontCutTheBones", "Don't cut the bones!");
		FloatTo slowMoMessage = Message("SlowMoMessage", "Slow motion!");
		FloatTo bladeMessage = Message("BladeMessage", "Wide blade!");

		// The sound and music switches are each passed twice: as their Toggle, and as the PDTouch
		// on the same object.
		Add<TheGame>(Obj("TheGame"), "_dontCutTheBones", dontCutTheBones, "_slicers", Arr(slicer), "_countDown", countDown,
			"_adMob", adMob, "_musicSource", musicSource, "_hud", hud, "_classicModeWaves", classic, "_zenModeWaves", zen,
			"_scoreManager", scoreManager, "GameCooldownTime", 2f, "_gameOverMessage", gameOver.gameObject, "_pauseButton", pauseButton,
			"_retryMenu", retry, "_retryButton", retryButton, "_retryQuitButton", retryQuit, "_pauseMenu", pause,
			"_resumeButton", resume, "_restartButton", restart, "_mainMenuButton", mainMenu,
			"_soundToggle", sound.GetComponent<PDTouch>(), "_sound", sound, "_musicToggle", music.GetComponent<PDTouch>(), "_music", music,
			"_leaderboard", leaderboard, "_timerText", zenTimer, "_powerUpSpawner", powerUps,
			"_slowMoMessage", slowMoMessage, "_slowMoTimer", slowMoTimer, "_bladeMessage", bladeMessage, "_bladeTimer", bladeTimer);
	}

	/// <summary>A text that floats in from above the screen when told to, holds, and jumps back.</summary>
	static FloatTo Message(string name, string text)
	{
		// Each message starts at y 8, does not move at start, floats at speed 5 to y 2.5, holds
		// for 1.5 seconds and does not stay at its target.
		TextMesh t = Text(name, null, text, 0f, 8f);
		return Add<FloatTo>(t.gameObject, "_floatSpeed", 5f, "_target", new Vector3(0f, 2.5f, 0f), "GoAtStart", false,
			"StayAtTarget", false, "HoldTime", 1.5f);
	}

	/// <summary>
	/// Thin triggers along the four edges of the view at the zombies' depth, on pivots at the camera
	/// that CameraAspectRatioScanner turns.
	/// </summary>
	static void Borders(Camera camera)
	{
		GameObject borders = Obj("CameraBorders", null, 0f, 0f, 0f, BorderLayer);
		// depth is the camera's z with its sign flipped: for a camera at z -10 it is 10, the
		// distance to the plane z = 0.
		float depth = -camera.transform.position.z;
		float half = camera.fieldOfView / 2f;
		// half is half the vertical field of view, and side is half the horizontal one, from
		// tan(side) = aspect × tan(half). At 60 degrees and 16:9, tan 30° ≈ 0.577, times 1.778 ≈
		// 1.026, so side ≈ 45.7 degrees.
		float side = (float)(Math.Atan(camera.aspect * Math.Tan(half * Math.PI / 180.0)) * 180.0 / Math.PI);
		Transform Border(string name, Vector3 euler, float angle, Vector3 size)
		{
			// Each pivot sits at the camera's z, turned by its edge's angle, so a trigger placed
			// along the pivot's local z lies along that edge of the view.
			GameObject pivot = Obj(name, borders.transform, 0f, 0f, camera.transform.position.z, BorderLayer);
			pivot.transform.rotation = Quaternion.Euler(euler);
			// The trigger sits depth / cos(angle) from the pivot, the slant length that reaches
			// depth along z. With depth 10 and side 45.7 this is about 14.3.
			GameObject edge = Obj(name + "Trigger", pivot.transform, 0f, 0f, depth / (float)Math.Cos(angle * Math.PI / 180.0), BorderLayer);
			Add<BoxCollider>(edge, "isTrigger", true, "size", size);
			edge.AddComponent<BoundsTrigger>();
			return pivot.transform;
		}
		// Left and right turn about y by -side and +side, and top and bottom about x by -half and
		// +half. Side triggers are thin in x and tall, while top and bottom triggers are wide in
		// x.
		Add<CameraAspectRatioScanner>(borders, "_camera", camera,
			"_cameraBorderLeft", Border("BorderLeft", new Vector3(0f, -side, 0f), side, new Vector3(0.5f, 40f, 6f)),
			"_cameraBorderRight", Border("BorderRight", new Vector3(0f, side, 0f), side, new Vector3(0.5f, 40f, 6f)),
			"_cameraBorderTop", Border("BorderTop", new Vector3(-half, 0f, 0f), half, new Vector3(40f, 0.5f, 6f)),
			"_cameraBorderBottom", Border("BorderBottom", new Vector3(half, 0f, 0f), half, new Vector3(40f, 0.5f, 6f)));
	}

	/// <summary>
	/// The classic waves grow from a zombie at a time to crowds with decoys; zen is one endless wave
	/// of zombies only.
	/// </summary>
	static WaveManager Waves(string name, Spawning spawning, ScoreManager scoreManager, bool zen)
	{
		GameObject manager = Obj(name);
		// Each wave is a child of the manager with two SpawnSettings children, Targets and Decoys;
		// only Targets gets the score manager. flesh becomes FleshParts, while maxTargets and
		// maxDecoys become the MaxAmount values.
		Wave Wave(string waveName, float duration, bool loop, int flesh, int maxTargets, int maxDecoys)
		{
			GameObject w = Obj(waveName, manager.transform);
			Add<SpawnSettings>(Obj("Targets", w.transform), "_scoreManager", scoreManager, "Spawner", spawning.Targets, "StartDelay", 1f,
				"MinInterval", 2f, "MaxInterval", 3.5f, "MinAmount", 1, "MaxAmount", maxTargets, "FleshParts", flesh);
			Add<SpawnSettings>(Obj("Decoys", w.transform), "Spawner", spawning.Decoys, "StartDelay", 4f,
				"MinInterval", 5f, "MaxInterval", 8f, "MinAmount", 1, "MaxAmount", maxDecoys);
			return Add<Wave>(w, "Duration", duration, "Loop", loop, "DelayAfterWave", 1f);
		}
		if (zen)
		{
			// Zen has one looping wave with duration 0, up to 2 targets and 3 flesh parts, and its
			// manager is given only the target spawner.
			Wave("ZenWave", 0f, true, 3, 2, 0);
			return Add<WaveManager>(manager, "_targetSpawner", spawning.Targets);
		}
		// Classic runs a 20 second wave, then a 30 second wave, then a third that loops with
		// duration 0. Flesh parts grow 4, 6, 8, and the largest target amount grows 1, 2, 3.
		Wave("Wave1", 20f, false, 4, 1, 0);
		Wave("Wave2", 30f, false, 6, 2, 1);
		Wave("Wave3", 0f, true, 8, 3, 1);
		// Only the classic manager is given the decoy and power-up spawners.
		return Add<WaveManager>(manager, "_targetSpawner", spawning.Targets, "_decoySpawner", spawning.Decoys, "_powerUpSpawner", spawning.PowerUps);
	}
}

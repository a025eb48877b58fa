/*
 * Plays whole rounds and checks several flows: losing every life through to the retry menu,
 * quitting with a submitted score, Zen mode, wave progress and the object pool. Where the timing
 * depends on play, Until waits for a condition up to a time limit instead of using a fixed wait.
 * Wave and pool state is read from public fields and from private fields named as strings.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A whole round and its spawning: jobs 3, 6 and 13's leaderboard.</summary>
public class RoundTests : RoundTest
{
	[Fact]
	public void LosingEveryLifeEndsTheRoundThroughTheAdAtTheRetryMenu()
	{
		string log = Logged(() =>
		{
			Play();
			ScoreManager score = Get<ScoreManager>("ScoreManager");
			// No input is given, so lives are lost only to objects left uncut.
			Until(() => score.Lives == 0, 60f);
			// The pause button must disappear as soon as the lives run out.
			Assert.False(Shows("PauseButton: Pause"));
			Until(() => Shows("GameOver: GAME OVER"), 3f);
			Until(() => Shows("RetryButton: Retry"), 4f);
		});
		// The interstitial fails to load, yet the flow must still reach the retry menu with the
		// game-over text gone.
		Assert.Contains("AdMob: the interstitial failed to load", log);
		Assert.False(Shows("GameOver: GAME OVER"));
		// The result screen must repeat the score shown on the HUD.
		Assert.Equal(Text("Score"), Text("ResultScore"));

		Player.Tap("RetryButton");
		Until(() => Shows("Digit3Text: 3"), 2f);
		Until(() => Shows("PauseButton: Pause"), 6f);
	}

	[Fact]
	public void RetryMenuQuitGoesBackToTheMenuWhoseHighScoreButtonShowsTheBest()
	{
		Play();
		ScoreManager score = Get<ScoreManager>("ScoreManager");
		score.IncreaseMultiplier();
		score.SubmitScore(41);
		// The score was submitted first, so three lost lives end the round with 41 recorded.
		for (int i = 0; i < 3; i++) score.DecreaseLives();
		Until(() => Shows("RetryQuitButton: Quit"), 8f);

		Player.Tap("RetryQuitButton");
		Until(() => Shows("StartButton: Start"), 2f);
		string log = Logged(() => Player.Tap("HighScoreButton"));
		Assert.Contains("board 0: ", log);
		// The number after "board 0: " up to the newline is parsed. It must be at least 41; a
		// higher stored best also passes.
		Assert.True(int.Parse(log.Split("board 0: ")[1].Split('\n')[0].Trim()) >= 41);
	}

	[Fact]
	public void ZenModeWarnsOfBonesAndHoldsBackPowerUps()
	{
		// The mode is set before the scene loads so that the round starts in Zen.
		TheGame.GameMode = TheGame.MODE.ZEN;
		Player.Load("game");
		Player.Wait(1f);
		Assert.True(Shows("DontCutTheBones: Don't cut the bones!"));
		Assert.False(Get<SpawnSettings>("PowerUpSettings").Automatic);
		// Once a ragdoll is awake, Zen asks for 3 flesh parts and the classic waves stay IDLE.
		Until(() => Player.Objects(false).Any(o => o.GetComponent<SpawnableRagdoll>() != null && !o.GetComponent<SpawnableObject>().IsSleeping()), 10f);
		Assert.Equal(3, Get<ScoreManager>("ScoreManager").FleshParts);
		Assert.Equal("IDLE", Build.Get<object>(Get<WaveManager>("ClassicWaves"), "_state").ToString());
	}

	[Fact]
	public void WavesMoveOnAndDriveTheSpawners()
	{
		Play();
		// Nothing falls out of play, so no life is lost on the way.
		foreach (string edge in new[] { "Floor", "BorderLeftTrigger", "BorderRightTrigger", "BorderTopTrigger", "BorderBottomTrigger" })
			Player.Find(edge).GetComponent<Collider>().enabled = false;
		WaveManager waves = Get<WaveManager>("ClassicWaves");
		Assert.Equal(0, waves._currentWaveIndex);
		// Wave 0 asks for 4 flesh parts. After 22 seconds, wave 1 asks for 6.
		Assert.Equal(4, Get<ScoreManager>("ScoreManager").FleshParts);
		Player.Wait(22f);
		Assert.Equal(1, waves._currentWaveIndex);
		Assert.Equal(6, Get<ScoreManager>("ScoreManager").FleshParts);
		// The target spawner's picks reached more than one launcher.
		int launched = new[] { "GoreSpawner", "DismemberSpawner", "SpawnZombieSpawner" }
			.Count(s => Player.Find(s).GetComponentsInChildren<SpawnableRagdoll>().Any(r => Build.Get<GameObject>(r, "_ragdollInstance") != null));
		// A launcher counts as used when one of its ragdolls holds an instance.
		Assert.True(launched >= 2);
	}

	[Fact]
	public void PausedWavesSpawnNothingUntilResumed()
	{
		Play();
		Player.Key(KeyCode.Escape);
		SpawnableObject[] pool = Player.Objects(false).Select(o => o.GetComponent<SpawnableObject>()).Where(s => s != null).ToArray();
		Vector3[] before = pool.Select(s => s.transform.position).ToArray();
		Player.Wait(5f);
		// Positions are compared element by element. Nothing moves in five paused seconds, and at
		// least one object moves after play resumes.
		Assert.Equal(before, pool.Select(s => s.transform.position).ToArray());
		Player.Key(KeyCode.Escape);
		Player.Wait(5f);
		Assert.NotEqual(before, pool.Select(s => s.transform.position).ToArray());
	}

	[Fact]
	public void PooledObjectsWakeOnlyAtAClearSpotAndSleepWhenTheyDie()
	{
		Quiet();
		ObjectSpawner spawner = Player.Find("BarrelSpawner").GetComponent<ObjectSpawner>();
		SpawnableObject barrel = Player.Find("Barrel(Clone)").GetComponent<SpawnableObject>();
		// The 4-unit-wide block at x 3, y -7 covers the spawn spot, so the barrel has to stay
		// asleep.
		GameObject block = Build.Obj("Block", null, 3f, -7f);
		Build.Add<BoxCollider>(block, "size", new Vector3(4f, 1f, 1f));
		spawner.Spawn();
		Player.Wait(1f);
		Assert.True(barrel.IsSleeping());

		UnityEngine.Object.DestroyImmediate(block);
		spawner.Spawn();
		Player.Wait(0.5f);
		Assert.False(barrel.IsSleeping());
		// With the spot clear, the barrel wakes between x 1.5 and 4.1 and moves upward faster than
		// 5.
		Assert.InRange(barrel.transform.position.x, 1.5f, 4.1f);
		Assert.True(barrel.GetComponent<Rigidbody>().velocity.y > 5f);
		barrel.Die();
		Player.Wait(0.1f);
		Assert.True(barrel.IsSleeping());
		// Die must put the barrel back to sleep with its collider off and its body kinematic.
		Assert.False(barrel.GetComponent<Collider>().enabled);
		Assert.True(barrel.GetComponent<Rigidbody>().isKinematic);
	}
}

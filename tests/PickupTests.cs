/*
 * Checks decoys, power-ups and the gold bonus inside a running round. Each test launches a single
 * object from a named spawner, cuts it with a swipe and then reads the ScoreManager, the slicer
 * radius, the time scale and the physics step. Several private fields are read through Build.Get
 * by their names as strings. Renaming those fields therefore breaks the tests when they run rather
 * than when they compile.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Decoys, power-ups and the gold bonus: jobs 10, 11 and 12.</summary>
public class PickupTests : RoundTest
{
	[Theory]
	[InlineData("FluffySpawner", "Bip001 Body", "AnimalHit(Clone)")]
	[InlineData("BarrelSpawner", "Barrel(Clone)", "Explosion(Clone)")]
	public void CuttingADecoyCostsALifeAndTheMultiplier(string spawner, string part, string effect)
	{
		Quiet();
		// The multiplier is raised first so that its reset to 0 can be seen, and lives drop from 3
		// to 2 after a single cut.
		Score.IncreaseMultiplier();
		Launch(spawner, part);
		Player.Swipe(part);
		Player.Wait(0.1f);
		Assert.Equal(2, Score.Lives);
		Assert.Equal(0, Score.Multiplier);
		Assert.NotNull(GameObject.Find(effect));
	}

	[Fact]
	public void DecoysFallingUncutCostNothing()
	{
		Quiet();
		Player.Find("FluffySpawner").GetComponent<ObjectSpawner>().Spawn();
		Player.Find("BarrelSpawner").GetComponent<ObjectSpawner>().Spawn();
		// Six seconds lets both decoys fall out of play uncut. The barrel must end up back asleep
		// in its pool.
		Player.Wait(6f);
		Assert.Equal(3, Score.Lives);
		Assert.True(Player.Find("Barrel(Clone)").GetComponent<SpawnableObject>().IsSleeping());
	}

	[Fact]
	public void APowerUpGivesItsEffectForItsTimeThenEnds()
	{
		Quiet(true);
		GameObject powerUp = Launch("PowerUpLauncher", "PowerUp(Clone)");
		// The test does not pick the power-up type, so it reads the private _type and checks
		// whichever effect that turns out to be.
		bool blade = Build.Get<object>(powerUp.GetComponent<SpawnablePowerUp>(), "_type").ToString() == "BLADE_SAW";
		Player.Swipe("PowerUp(Clone)");
		Player.Wait(1f);
		SliceController slicer = Get<SliceController>("Slicer");
		if (blade)
		{
			// 0.5 is the wide blade's radius; the normal radius checked later is 0.05.
			Assert.Equal(0.5f, slicer.Radius);
			Assert.True(Shows("BladeTimer: 00:03"));
			// The spinning blade shows while the wide blade is held down.
			Player.Press(640f, 360f);
			Player.Frame();
			Assert.True(Player.Find("SpinningBlade").activeSelf);
			Player.Release();
			Player.Frame();
			Assert.False(Player.Find("SpinningBlade").activeSelf);
		}
		else
		{
			Assert.Equal(0.1f, Time.timeScale);
			Assert.True(Shows("SlowMoTimer: 00:03"));
		}
		// After 4.5 more seconds both effects must have ended and the timers must be hidden, not
		// left showing 00:00.
		Player.Wait(4.5f);
		Assert.Equal(0.05f, slicer.Radius);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Shows("BladeTimer: 00:00") || Shows("SlowMoTimer: 00:00"));
	}

	[Fact]
	public void PauseFreezesTimeButNotThePowerUpClocks()
	{
		Quiet(true);
		// Slow motion sets timeScale to 0.1, and pausing drops it to 0.
		TheGame.Instance.ActivateSlowMo();
		Player.Frame();
		Player.Key(KeyCode.Escape);
		Assert.Equal(0f, Time.timeScale);
		// Activations while paused wait for play to resume.
		TheGame.Instance.ActivateWideBlade();
		Player.Wait(1f);
		// The wide blade asked for during the pause is not applied until play resumes, so the
		// radius stays 0.05.
		Assert.Equal(0.05f, Get<SliceController>("Slicer").Radius);
		Player.Key(KeyCode.Escape);
		Assert.Equal(0.1f, Time.timeScale);
		Player.Frame();
		Assert.Equal(0.5f, Get<SliceController>("Slicer").Radius);
		// The slow motion clock ran on while paused.
		Player.Wait(4f);
		// One paused second plus four played seconds, counted from the activation, outlast the
		// effect.
		Assert.Equal(1f, Time.timeScale);
		// 0.02 is the physics step that must return once slow motion ends.
		Assert.Equal(0.02f, Time.fixedDeltaTime);
	}

	[Fact]
	public void SlowMotionsPhysicsStepEndsWithTheRoundOrARestart()
	{
		Quiet(true);
		TheGame.Instance.ActivateSlowMo();
		Player.Frame();
		// Setting lives to 0 ends the round while slow motion is still running. The step must be
		// restored anyway.
		Score.Lives = 0;
		Player.Frame();
		Assert.Equal(0.02f, Time.fixedDeltaTime);

		// A fresh round is started so the restart path can be checked on its own.
		Quiet(true);
		TheGame.Instance.ActivateSlowMo();
		Player.Frame();
		Player.Key(KeyCode.Escape);
		Player.Tap("RestartButton");
		Assert.Equal(0.02f, Time.fixedDeltaTime);
	}

	[Fact]
	public void AGoldenLimbBreaksIntoBonusPiecesThatDoubleTheMultiplier()
	{
		Quiet();
		// Only the head's golden limb is left on the prefab, and it is sure to turn gold.
		GameObject prefab = Player.Find("DismemberDoll");
		// A chance of 1 makes the gold certain. Removing every other golden limb from the prefab
		// leaves the head as the only source of gold.
		prefab.GetComponent<GoldenLimbs>().ChanceForGoldenLimb = 1f;
		foreach (GoldenLimb limb in prefab.GetComponentsInChildren<GoldenLimb>(true))
			if (limb.transform.parent.name != "Bip01 Head") UnityEngine.Object.DestroyImmediate(limb.gameObject);
		Launch("DismemberSpawner", "Bip01 Head");
		Player.Swipe("Bip01 Head");
		Player.Wait(1.2f);
		// This value is the multiplier after the head cut, before any gold piece is cut.
		int multiplier = Score.Multiplier;
		Assert.True(multiplier > 0);
		GameObject piece = Player.FindShown("GoldPiece0");
		Assert.NotNull(piece.GetComponent<BonusSliceable>());
		Player.Swipe("GoldPiece0");
		Player.Wait(0.1f);
		// Each piece cut doubles it; the swipe may catch both pieces.
		int pieces = Count(Score, "_goldBones");
		Assert.InRange(pieces, 1, 2);
		// Each piece shifts the value left by one bit. For example, a multiplier of 2 with both
		// pieces cut becomes 2 << 2 = 8.
		Assert.Equal(multiplier << pieces, Score.Multiplier);
		Assert.NotNull(GameObject.Find("GoldHit(Clone)"));
	}
}

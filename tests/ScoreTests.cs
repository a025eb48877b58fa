/*
 * Drives the ScoreManager of a freshly loaded game scene and checks its properties, HUD lines and
 * result texts. The last test needs no scene and checks only the random caches.
 */
using UnityEngine;
using Xunit;

/// <summary>ScoreManager's rules, on the game scene's HUD: job 13.</summary>
public class ScoreTests : GameTest
{
	/// <summary>
	/// Loads the scene and runs one frame before the lookup, which needs an active object named
	/// exactly ScoreManager.
	/// </summary>
	static ScoreManager Score()
	{
		Player.Load("game");
		Player.Frame();
		return GameObject.Find("ScoreManager").GetComponent<ScoreManager>();
	}

	[Fact]
	public void PointsCountTimesTheMultiplierOnTheHud()
	{
		ScoreManager score = Score();
		// The multiplier starts at x0, so two increases give x2 and 3 points score 3 × 2 = 6.
		score.IncreaseMultiplier();
		score.IncreaseMultiplier();
		score.SubmitScore(3);
		Assert.True(Shows("Score: 6"));
		Assert.True(Shows("Multiplier: x2"));

		// Doubling x2 gives x4, so 1 point adds 4 for 10. After the reset to x0, the 5 points add
		// nothing.
		score.DoubleMultiplier();
		score.SubmitScore(1);
		Assert.Equal(10, score.Score);
		score.ResetMultiplier();
		score.SubmitScore(5);
		Assert.Equal(10, score.Score);
		Assert.True(Shows("Multiplier: x0"));

		// Reset clears the score and restores 3 lives.
		score.Reset();
		Assert.Equal(0, score.Score);
		Assert.Equal(3, score.Lives);
	}

	[Fact]
	public void ALostLifeTurnsItsIconAwayAndLivesStopAtZero()
	{
		ScoreManager score = Score();
		score.DecreaseLives();
		// The wait lets the lost icon turn before the HUD is read. Life3 is the icon lost from 3
		// lives.
		Player.Wait(2f);
		Assert.Equal(2, score.Lives);
		Assert.False(Shows("Life3: life"));
		Assert.True(Shows("Life2: life"));

		// Three more losses from 2 would reach -1, but lives are expected to stop at 0.
		score.DecreaseLives();
		score.DecreaseLives();
		score.DecreaseLives();
		Assert.Equal(0, score.Lives);
	}

	[Fact]
	public void ResultsShowTheRoundAndKeepTheHighScore()
	{
		ScoreManager score = Score();
		// Combo keeps the peak multiplier: 1, 2, 3, then a reset to 0 and back to 1. So 7 points
		// at x1 score 7 while the combo shows 3.
		score.IncreaseMultiplier();
		score.IncreaseMultiplier();
		score.IncreaseMultiplier();
		score.ResetMultiplier();
		score.IncreaseMultiplier();
		score.SubmitScore(7);
		score.IncreaseKillCount();
		score.IncreaseLimbCount();
		score.IncreaseLimbCount();
		score.IncreaseHeadCount();
		score.IncreasePerfectCount();
		score.IncreaseGoldBoneCount();
		score.SetResults(0);
		Assert.Equal("7", Text("ResultScore"));
		Assert.Equal("1", Text("ResultKills"));
		Assert.Equal("2", Text("ResultLimbs"));
		Assert.Equal("1", Text("ResultPerfect"));
		Assert.Equal("3", Text("ResultCombo"));
		Assert.Equal("1", Text("ResultHeads"));
		Assert.Equal("1", Text("ResultGoldBones"));
		Assert.Equal("7", Text("ResultHighScore"));

		// After Reset, a round of 2 points leaves the earlier high score of 7 in place.
		score.Reset();
		score.IncreaseMultiplier();
		score.SubmitScore(2);
		score.SetResults(0);
		Assert.Equal("2", Text("ResultScore"));
		Assert.Equal("7", Text("ResultHighScore"));
	}

	[Fact]
	public void RandomCachesCycleWithinTheirBounds()
	{
		// Max is exclusive for ints, so 0 to 3 yields 0 to 2, and after CacheSize draws the same
		// sequence repeats.
		RandomRangeCacheInt ints = new RandomRangeCacheInt { Min = 0, Max = 3, CacheSize = 50 };
		int[] first = new int[50];
		for (int i = 0; i < 50; i++)
		{
			first[i] = ints.Value();
			Assert.InRange(first[i], 0, 2);
		}
		for (int i = 0; i < 50; i++) Assert.Equal(first[i], ints.Value());

		// Floats stay within 14 to 16, and with three cached values the fourth draw repeats the
		// first.
		RandomRangeCacheFloat floats = new RandomRangeCacheFloat { Min = 14f, Max = 16f, CacheSize = 3 };
		float a = floats.Value(), b = floats.Value(), c = floats.Value();
		Assert.All(new[] { a, b, c }, v => Assert.InRange(v, 14f, 16f));
		Assert.Equal(a, floats.Value());
	}
}

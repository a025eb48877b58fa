using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine with the example's scenes for each test; the engine and the game's statics are
/// shared, so tests run one at a time.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		Player.Reset();
		Scenes.Register();
		TheGame.GameMode = TheGame.MODE.HIGHSCORE;
		Loading.Delay = 0f;
		SpawnZombie.SliceForce = 3f;
		SpawnableRagdoll.Drag = 1.1f;
		SpawnableRagdoll.ForceFactor = 1.6f;
	}

	public void Dispose()
	{
		Assert.Empty(Player.Errors);
		Player.Reset();
	}

	protected static T Get<T>(string name) where T : Component { return Player.Find(name).GetComponent<T>(); }

	protected static bool Shows(string line) { return Player.Show().Contains(line); }

	protected static string Text(string name) { return Get<TextMesh>(name).text; }

	/// <summary>The game scene past its countdown, in play.</summary>
	protected static void Play()
	{
		Player.Load("game");
		Player.Wait(4.5f);
	}

	/// <summary>What the game logs while the action runs.</summary>
	protected static string Logged(Action action)
	{
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return log.ToString();
	}

	/// <summary>Frames until the condition holds, failing after the time given.</summary>
	protected static void Until(Func<bool> condition, float seconds = 10f)
	{
		for (float t = 0f; !condition(); t += Player.FrameTime)
		{
			Assert.True(t < seconds, "timed out");
			Player.Frame();
		}
	}
}

/// <summary>The game scene with no spawning of its own, so a test launches what it needs.</summary>
public abstract class RoundTest : GameTest
{
	protected ScoreManager Score;

	/// <summary>Loads the round; with play, waits out the countdown too.</summary>
	protected void Quiet(bool play = false)
	{
		Player.Load("game");
		foreach (GameObject go in Player.Objects(true))
		{
			SpawnSettings settings = go.GetComponent<SpawnSettings>();
			if (settings != null)
			{
				settings.MaxAmount = 0;
				settings.Automatic = false;
				Build.Set(settings, "_scoreManager", null);
			}
		}
		Score = Get<ScoreManager>("ScoreManager");
		Player.Wait(play ? 4.5f : 0.1f);
	}

	/// <summary>
	/// Launches one object from the named spawner and waits until the named part is on screen and
	/// past the top of its flight, so the rest of the body falls away from a swipe's trail.
	/// </summary>
	protected GameObject Launch(string spawner, string part)
	{
		Player.Find(spawner).GetComponent<ObjectSpawner>().Spawn();
		GameObject shown = null;
		float last = float.MinValue;
		Until(() =>
		{
			shown = Player.FindShown(part);
			Vector3? p = Player.ScreenPoint(shown);
			bool falling = p != null && p.Value.y > 150f && p.Value.y < last;
			last = p == null ? float.MinValue : p.Value.y;
			return falling;
		}, 5f);
		return shown;
	}

	protected static int Count(ScoreManager score, string count) { return Build.Get<int>(score, count); }
}

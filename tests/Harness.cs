using System;
using System.Collections.Generic;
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

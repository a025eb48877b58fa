// Stand-ins for the outside services the game calls: the video ad service, the AdMob interstitial,
// player sign-in and the leaderboards. No such service is reachable here; each answers as it
// would when it cannot reach its server.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	/// <summary>No ad network is reachable: not supported, and never ready.</summary>
	public static class Advertisement
	{
		public static bool isSupported { get { return false; } }

		public static void Initialize(string appId)
		{
			Debug.Log("Ads: initialized with app id " + appId + "; no ad network is reachable");
		}

		public static bool IsReady(string zoneId) { return false; }

		public static void Show(string zoneId, ShowOptions options)
		{
			if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Failed);
		}
	}
}

namespace MelsaNo.Ads
{
	/// <summary>No ad can load here, so an interstitial reports done as a failed load does.</summary>
	public class AdMob : MonoBehaviour
	{
		public event Action AdDone;

		public void ShowInterstitial()
		{
			Debug.Log("AdMob: the interstitial failed to load");
			if (AdDone != null) AdDone();
		}
	}
}

/// <summary>Player sign-in. No sign-in service is reachable, so Go ends unsigned after a timeout.</summary>
public class Authenticate : MonoBehaviour
{
	public event Action OnDone;
	public float Timeout = 3f;

	public void Go()
	{
		Debug.Log("Sign-in: trying");
		StartCoroutine(GiveUp());
	}

	IEnumerator GiveUp()
	{
		float end = Time.unscaledTime + Timeout;
		while (Time.unscaledTime < end) yield return null;
		Debug.Log("Sign-in: no service reachable; not signed in");
		if (OnDone != null) OnDone();
	}
}

/// <summary>The leaderboard service: keeps the best score submitted per board for the run.</summary>
public static class Leaderboards
{
	static readonly SortedDictionary<int, int> _best = new SortedDictionary<int, int>();

	public static void SubmitScore(int board, int score)
	{
		int best;
		if (!_best.TryGetValue(board, out best) || score > best) _best[board] = score;
	}

	public static void ShowLeaderboards(bool show)
	{
		Debug.Log("Leaderboards:");
		foreach (KeyValuePair<int, int> board in _best) Debug.Log("  board " + board.Key + ": " + board.Value);
	}
}

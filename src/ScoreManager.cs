using UnityEngine;

/// <summary>
/// Keeps the round's score, multiplier, lives and counts, shows them on the HUD, and fills the
/// result screen when the round ends.
/// </summary>
public class ScoreManager : MonoBehaviour
{
	public delegate void MultiplierIncreased();
	public event MultiplierIncreased OnMultiplierIncreased;

	public int Score;
	public int Lives;
	public int Multiplier;
	public int FleshParts = 11;
	public int HeadShotScore = 2;
	public int PerfectScore = 2;

	// Where score popups and gold bonus effects fly to.
	public Transform	ScoreTargetPos;
	public GameObject	GoldLimbMultiplierTargetPos;

	[SerializeField]	private TextMesh			_scoreText;
	[SerializeField]	private TextMesh			_multiplierText;
	// One icon a life; the icon of a lost life plays its animation.
	[SerializeField]	private LifeLostAnimation[]	_lifeIcons;
	[SerializeField]	private ResultScreen		_resultScreen;

	private int _kills;
	private int _limbs;
	private int _heads;
	private int _perfects;
	private int _goldBones;
	private int _highestCombo;

	/// <summary>
	/// Score and multiplier 0, every life back, counts 0.
	/// </summary>
	public void Reset()
	{
		Score = 0;
		Multiplier = 0;
		Lives = _lifeIcons.Length;
		_kills = _limbs = _heads = _perfects = _goldBones = _highestCombo = 0;
		UpdateHud();
	}

	/// <summary>
	/// Adds the points times the multiplier.
	/// </summary>
	public void SubmitScore(int points)
	{
		Score += points * Multiplier;
		UpdateHud();
	}

	public void IncreaseMultiplier()
	{
		Multiplier++;
		KeepCombo();
		if (OnMultiplierIncreased != null)
		{
			OnMultiplierIncreased();
		}
	}

	public void DoubleMultiplier()
	{
		Multiplier *= 2;
		KeepCombo();
	}

	public void ResetMultiplier()
	{
		Multiplier = 0;
		UpdateHud();
	}

	/// <summary>
	/// One life fewer; the icon of the life lost plays its animation.
	/// </summary>
	public void DecreaseLives()
	{
		if (Lives <= 0)
		{
			return;
		}

		Lives--;
		_lifeIcons[Lives].Go();
	}

	public void IncreaseKillCount() { _kills++; }
	public void IncreaseLimbCount() { _limbs++; }
	public void IncreaseHeadCount() { _heads++; }
	public void IncreasePerfectCount() { _perfects++; }
	public void IncreaseGoldBoneCount() { _goldBones++; }

	/// <summary>
	/// Keeps the board's high score and fills the result screen.
	/// </summary>
	public void SetResults(int board)
	{
		string key = "HIGHSCORE_" + board;
		int highScore = PlayerPrefs.GetInt(key, 0);
		if (Score > highScore)
		{
			highScore = Score;
			PlayerPrefs.SetInt(key, highScore);
		}

		_resultScreen.SetResults(Score, _kills, _limbs, _perfects, _highestCombo, _heads, _goldBones, highScore);
	}

	private void KeepCombo()
	{
		if (Multiplier > _highestCombo)
		{
			_highestCombo = Multiplier;
		}
		UpdateHud();
	}

	private void UpdateHud()
	{
		_scoreText.text = Score.ToString();
		_multiplierText.text = "x" + Multiplier;
	}
}

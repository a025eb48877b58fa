/*
 * Shows end-of-game statistics. SetResults writes each integer as plain text into its own
 * TextMesh. All eight fields must be assigned. The headFirst argument goes to _headsFirst.
 */
using UnityEngine;

public class ResultScreen : MonoBehaviour 
{

	[SerializeField]
	private TextMesh _score;

	[SerializeField]
	private TextMesh _zombiesKilled;

	[SerializeField]
	private TextMesh _limbsCut;

	[SerializeField]
	private TextMesh _perfect;

	[SerializeField]
	private TextMesh _highestCombo;

	[SerializeField]
	private TextMesh _headsFirst;

	[SerializeField]
	private TextMesh _goldBones;

	[SerializeField]
	private TextMesh _highScore;

	private void Start()
	{
				
	}

	private void Update()
	{
		
	}

	public void SetResults(int score, int zombiesKilled, int limbsCut, int perfect, int highestCombo, int headFirst, int goldBones, int highScore)
	{
		_score.text = score.ToString();
		_zombiesKilled.text = zombiesKilled.ToString();
		_limbsCut.text = limbsCut.ToString();
		_perfect.text = perfect.ToString();
		_highestCombo.text = highestCombo.ToString();
		_headsFirst.text = headFirst.ToString();
		_goldBones.text = goldBones.ToString();
		_highScore.text = highScore.ToString();
	}
}

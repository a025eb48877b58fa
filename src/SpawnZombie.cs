/*
 * Adds scoring to a pooled ragdoll: when it gets up, it gathers its GoreSliceable parts and
 * listens for slices, floor hits and parts leaving the screen. Flesh slices raise the multiplier
 * and score, with bonuses for a head on the first hit and for cutting every countable part. Bone
 * slices reset the multiplier and cost a life. A floor hit, or all parts leaving the screen
 * untouched, ends it as a miss, costing a life only when nothing was hit.
 */
using UnityEngine;

public class SpawnZombie : SpawnableRagdoll
{
	[SerializeField]
	GoreSliceable[] _parts;
	[SerializeField]
	GameObject _multiplierPrefab;
	[SerializeField]
	GameObject _perfectPrefab;
	[SerializeField]
	GameObject _headShotPrefab;
	[SerializeField]
	UINumber _scorePrefab;
	[SerializeField]
	GameObject _boneSplatPrefab;
	FiletZombie _filetZombie;
	int _totalFleshParts;
	int _hit;
	bool _die;
	int _partsOffScreen;
	public static float SliceForce = 3f;
	ScoreManager _scoreManager;

	protected override void Init()
	{
		GameObject scoreManagerObj = GameObject.Find("ScoreManager");
		if (scoreManagerObj != null)
		{
			_scoreManager = scoreManagerObj.GetComponent<ScoreManager>();
		}

		base.Init();
	}

	void OnDestroy()
	{
		if (_parts != null)
		{
			for (int i = 0; i < _parts.Length; i++)
			{
				_parts[i].OnSliced -= OnSlice;
				_parts[i].OnOffScreen -= OnOffScreen;
			}
		}
	}

	void OnHitFloor()
	{
		_die = true;
	}

	void OnOffScreen()
	{
		_partsOffScreen++;

		// Once any part was hit, parts leaving the screen no longer end the zombie here.
		if (_hit == 0 && _partsOffScreen >= _parts.Length)
			_die = true;
	}

	void SlicePart(Vector3 partPos, string partName, bool isBone)
	{
		if (isBone)
		{
			Debug.Log("BONE SLICE!");
			if (_boneSplatPrefab != null)
			{
				partPos.z -= 0.2f;
				Instantiate(_boneSplatPrefab, partPos, Quaternion.identity);
				partPos.z += 0.2f;
			}

			_scoreManager.ResetMultiplier();
			_scoreManager.DecreaseLives();

			SoundManager.Play(SoundManager.SOUND.ZOMBIE_MISS);
		}
		else if (_hit < _parts.Length && _hit < _scoreManager.FleshParts)
		{
			_hit++;

			_scoreManager.IncreaseMultiplier();
			_scoreManager.IncreaseLimbCount();

			UINumber number = Instantiate(_scorePrefab, partPos, Quaternion.identity);
			number.GetComponent<FloatTo>()._target = _scoreManager.ScoreTargetPos.position;
			
			// Score starts as the multiplier and is only multiplied by whole-number bonuses, so
			// the division below is exact: with Multiplier 3 and HeadShotScore 2, 6 is shown and 2
			// is submitted.
			int score = _scoreManager.Multiplier;
			
			if (_hit == 1)
			{
				_scoreManager.IncreaseKillCount();

				if (partName.Equals("Bip001 Head"))
				{
					_scoreManager.IncreaseHeadCount();

					if (_headShotPrefab != null)
						Instantiate(_headShotPrefab, partPos, Quaternion.identity);
					
					SoundManager.Play(SoundManager.SOUND.PERFECT);
					score *= _scoreManager.HeadShotScore;
				}
			}

			if (_hit == _parts.Length || _hit == _scoreManager.FleshParts)
			{
				_scoreManager.IncreasePerfectCount();

				if (_perfectPrefab != null)
					Instantiate(_perfectPrefab, partPos, Quaternion.identity);
				
				SoundManager.Play(SoundManager.SOUND.PERFECT);
				score *= _scoreManager.PerfectScore;
				Die();
			}
			
			// SubmitScore multiplies the bonuses by the multiplier, so the shown score is added.
			_scoreManager.SubmitScore(score / _scoreManager.Multiplier);
			number.SetNumber(score);
		}
	}

	void OnSlice(GoreSliceable part)
	{
		SlicePart(part.transform.position, part.gameObject.name, part.IsBone);
	}

	protected override void Wake()
	{
		// Clear slice listener.
		if (_parts != null)
		{
			for (int i = 0; i < _parts.Length; i++)
			{
				_parts[i].OnSliced -= OnSlice;
			}
		}
		
		_partsOffScreen = 0;
		_die = false;

		base.Wake();
	}

	protected override void GetUp()
	{
		// The flesh parts must be set before the parts list is gathered, as it may change which
		// Sliceables exist.
		_filetZombie = GetComponentInChildren<FiletZombie>();
		if (_filetZombie != null)
			_filetZombie.SetZombie(_scoreManager.FleshParts);

		_parts = GetComponentsInChildren<GoreSliceable>();

		// Add slice listener.
		if (_parts != null)
		{
			for (int i = 0; i < _parts.Length; i++)
			{
				_parts[i].OnSliced += OnSlice;
				_parts[i].OnHitFloor += OnHitFloor;
				_parts[i].OnOffScreen += OnOffScreen;
			}
		}

		_hit = 0;

		base.GetUp();
	}

	protected override void Sleep()
	{
		base.Sleep();
	}

	protected override void OnUpdate()
	{
		if (_die)
		{
			_die = false;
			Die();
			// Miss is reported for every death here, even after some parts were hit; a life is
			// lost only when none were.
			TheGame.Instance.Miss();
			
			if (_hit == 0)
			{
				_scoreManager.DecreaseLives();
				SoundManager.Play(SoundManager.SOUND.ZOMBIE_MISS);
			}
		}
	}

	void OnTriggerEnter(Collider collision)
	{
		// A trigger on layer 9 ends the zombie the same way a part's floor hit does.
		if (collision.gameObject.layer == 9)
		{
			OnHitFloor();
		}
	}
}

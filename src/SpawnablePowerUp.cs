/*
 * A pooled pickup that, when woken, picks one of two power types at random, shows the matching
 * mesh or sprite and is launched as a physics body. Slicing it sets a flag that the next OnUpdate
 * acts on: it plays a sound, spawns the hit effect, starts the power through TheGame and returns
 * the object to sleep. Touching layer 9 only returns it to sleep.
 */
using UnityEngine;
using Ixrito.RightSlice;

public class SpawnablePowerUp : SpawnableObject, ISliceable
{
	enum TYPE
	{
		BLADE_SAW,
		BULLET_TIME,
	}
	TYPE _type;
	enum GRAPHIC_MODE
	{
		MESH,
		SPRITE,
	}
	[SerializeField]
	GRAPHIC_MODE _graphicMode;
	[SerializeField]
	Mesh[] _meshes;
	[SerializeField]
	MeshFilter _meshFilter;
	[SerializeField]
	MeshRenderer _meshRenderer;
	[SerializeField]
	Sprite[] _sprites;
	[SerializeField]
	SpriteRenderer _spriteRenderer;
	[SerializeField]
	Rigidbody _body;
	[SerializeField]
	Collider _collider;
	[SerializeField]
	float _minPush = 1f;
	[SerializeField]
	float _maxPush = 1f;
	[SerializeField]
	float _minPushX = 1f;
	public float MinPushX
	{
		get { return _minPushX; }
		set { _minPushX = value; }
	}
	[SerializeField]
	float _maxPushX = 1f;
	public float MaxPushX
	{
		get { return _maxPushX; }
		set { _maxPushX = value; }
	}
	float _forceFactor = 1.6f;
	float _drag = 1.1f;
	[SerializeField]
	GameObject _hitPrefab;
	
	public void Slice(Vector3 nearStart, Vector3 nearEnd, Vector3 farStart, Vector3 farEnd)
	{
		_die = true;
	}

	bool _die;
	TheGame _game;

	protected override void Sleep()
	{
		_collider.enabled = false;
		_body.isKinematic = true;
		// Moves it back onto its parent's origin while it sleeps.
		transform.localPosition = Vector3.zero;
		base.Sleep();
	}

	void SetGraphic()
	{
		// Index 0 of _meshes and _sprites belongs to BLADE_SAW and index 1 to BULLET_TIME, so the
		// array for the mode in use needs both entries.
		switch (_type)
		{
			case TYPE.BLADE_SAW:
				if (_graphicMode == GRAPHIC_MODE.MESH)
				{
					_spriteRenderer.enabled = false;
					_meshRenderer.enabled = true;
					_meshFilter.sharedMesh = _meshes[0];
				}
				else if (_graphicMode == GRAPHIC_MODE.SPRITE)
				{
					_spriteRenderer.enabled = true;
					_meshRenderer.enabled = false;
					_spriteRenderer.sprite = _sprites[0];
				}
				break;
			case TYPE.BULLET_TIME:
				if (_graphicMode == GRAPHIC_MODE.MESH)
				{
					_spriteRenderer.enabled = false;
					_meshRenderer.enabled = true;
					_meshFilter.sharedMesh = _meshes[1];
				}
				else if (_graphicMode == GRAPHIC_MODE.SPRITE)
				{
					_spriteRenderer.enabled = true;
					_meshRenderer.enabled = false;
					_spriteRenderer.sprite = _sprites[1];
				}
				break;
			default:
				break;
		}
	}

	protected override void Wake()
	{
		// The integer overload excludes the upper bound, so this yields 0 or 1 with even odds.
		switch (Random.Range(0, 2))
		{
			case 0:
				_type = TYPE.BLADE_SAW;
				break;
			case 1:
				_type = TYPE.BULLET_TIME;
				break;
			default:
				break;
		}
		SetGraphic();


		_body.drag = _drag;

		_body.isKinematic = false;
		_body.useGravity = true;
		_body.angularVelocity = Vector3.zero;
		_body.velocity = Vector3.zero;

		base.Wake();
	}

	protected override void GetUp()
	{
		// A one-time velocity change, applied the frame after Wake re-enabled physics: with every
		// push value at its default of 1, the object starts at velocity (1.6, 1.6, 0).
		_body.AddForceAtPosition(
			new Vector3(Random.Range(_minPushX * _forceFactor, _maxPushX * _forceFactor), Random.Range(_minPush * _forceFactor, _maxPush * _forceFactor), 0),
			transform.position,
			ForceMode.VelocityChange);

		_collider.enabled = true;

		base.GetUp();
	}

	protected override void Init()
	{
		_game = GameObject.Find("TheGame").GetComponent<TheGame>();

		base.Init();
	}

	protected override void OnUpdate()
	{
		if (_die)
		{
			_die = false;
			SoundManager.Play(SoundManager.SOUND.POWER_PICKUP);
			if (_hitPrefab != null)
				Instantiate(_hitPrefab, transform.position, Quaternion.identity);

			switch (_type)
			{
				case TYPE.BLADE_SAW:
					_game.ActivateWideBlade();	
					break;
				case TYPE.BULLET_TIME:
					_game.ActivateSlowMo();
					break;
				default:
					break;
			}

			_collider.enabled = false;

			Die();
		}
	}

	void OnCollisionEnter(Collision collision)
	{
		if (collision.gameObject.layer == 9)
		{
			Die();
		}
	}
}

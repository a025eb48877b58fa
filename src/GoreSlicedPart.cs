/*
 * Pre-made chunk that appears when its parent part is cut. Slice names the transform to copy and
 * sets a flag. In LIMBO, the next Update pops the chunk: it snaps it to that transform, shows the
 * mesh, makes it physical, throws it with PopForce and attaches optional particles. After 0.5 s of
 * unscaled time, Stack hides and freezes it again and it returns to LIMBO, ready to pop again.
 */
using UnityEngine;
using System.Collections;

public class GoreSlicedPart : MonoBehaviour
{
	[SerializeField]
	private Mesh[] _meshes;

	[SerializeField]
	private MeshFilter _meshFilter;

	[SerializeField]
	private Renderer _renderer;

	[SerializeField]
	private Rigidbody _rigidbody;

	[SerializeField]
	private GameObject _particlePrefab;

	public Vector3 PopForce = new Vector3(2.5f, 5f, 0f);

	[SerializeField]
	public Transform LinkedTransform;

	private int _meshIndex;
	
	private float _timeToDie;
	private float _timeToLive = 0.5f;
	
	private enum STATE
	{
		LIMBO,
		POPPED
	}

	private STATE _state;
	private bool _pop;

	public void Slice(Transform linkedTransform)
	{
		LinkedTransform = linkedTransform;
		_pop = true;
	}

	private void Pop()
	{
		transform.position = LinkedTransform.position;
		transform.rotation = LinkedTransform.rotation;
		
		// _meshIndex keeps its default of 0 here, so the first mesh is used and _meshes must not
		// be empty.
		_meshFilter.sharedMesh = _meshes[_meshIndex];

		if (_renderer != null)
		{
			_renderer.enabled = true;
		}

		if (_rigidbody != null)
		{
			_rigidbody.isKinematic = false;
			_rigidbody.useGravity = true;
			// The impulse is applied at the chunk's own position, so it moves the chunk without
			// adding spin.
			_rigidbody.AddForceAtPosition(PopForce, transform.position, ForceMode.Impulse);
		}

		if (_particlePrefab != null)
		{
			GameObject op = Instantiate(_particlePrefab, LinkedTransform.position, Quaternion.identity);
			// Parenting makes the particles follow the flying chunk.
			op.transform.parent = gameObject.transform;
		}	
	}
	
	private void Stack()
	{
		if (_renderer != null)
		{
			_renderer.enabled = false;
		}
		
		if (_rigidbody != null)
		{
			_rigidbody.isKinematic = true;
			_rigidbody.useGravity = false;
		}
	}
	
	private void Start()
	{
	}

	private void Update()
	{
		switch (_state)
		{
			case STATE.LIMBO:
				if (_pop)
				{
					_pop = false;
					_state = STATE.POPPED;
					Pop();
					_timeToDie = Time.unscaledTime + _timeToLive;
				}
				break;
				
			case STATE.POPPED:
				if (Time.unscaledTime >= _timeToDie)
				{
					Stack();
					// A Slice that arrives while popped is dropped here rather than queued.
					_pop = false;
					_state = STATE.LIMBO;
				}
				break;
		}

	}
}

using UnityEngine;

/// <summary>
/// Launches _body upward with a spin at Start, then moves child bodies whose names start with 'B'
/// from kinematic to physics over consecutive FixedUpdates.
/// </summary>
public class TestForces : MonoBehaviour
{
	[SerializeField] private Rigidbody _body;
	public float Force;
	public ForceMode mode;
	public bool Launch;
	public bool Go;
	private bool _go;
	public GameObject Doll;

	private bool _launch;

	void Start()
	{
		_body.AddForceAtPosition(new Vector3(0.0f, Force, 0.0f), gameObject.transform.position, mode);
		// Torque is a fifth of the launch force, negative about z.
		_body.AddTorque(new Vector3(0.0f, 0.0f, -Force/5.0f), mode);
	}
	
	void FixedUpdate()
	{
		// This is to simulate a smooth transition to ragdoll upon death.
		if (_go)
		{
			_go = false;
			// Setting _go delays the ragdoll by one physics step: Go is then handled on the
			// following FixedUpdate.
			Go = true;
		}
		else if (Go)
		{
			Go = false;

			// Find all child bodies and turn on physics for them. Allow them to swing to where we want it to.
			// Now, let's us Colliders w/o Rigidbodies, and start off with the character limp.
			Rigidbody[] bodies = GetComponentsInChildren<Rigidbody>();
			for (int b = 0; b < bodies.Length; b++)
			{
				// Names must be non-empty or name[0] throws; only 'B' children are switched.
				if (bodies[b] != _body && bodies[b].gameObject.name[0].Equals('B'))
				{
					bodies[b].isKinematic = false;
					bodies[b].useGravity = true;
					// Copying the root velocity lets the limbs carry on the motion instead of
					// dropping from rest.
					bodies[b].velocity = _body.velocity;
					bodies[b].angularVelocity = _body.angularVelocity;
				}
			}
		}
		else if (Launch)
		{
			Launch = false;
			_launch = true;

			// Find all child bodies and turn on physics for them. Allow them to swing to where we want it to.
			// Now, let's us Colliders w/o Rigidbodies, and start off with the character limp.
			Rigidbody[] bodies = GetComponentsInChildren<Rigidbody>();
			for (int b = 0; b < bodies.Length; b++)
			{
				if (bodies[b] != _body && bodies[b].gameObject.name[0].Equals('B'))
				{
					bodies[b].isKinematic = false;
					bodies[b].useGravity = true;
				}
			}
		}
		else if (_launch)
		{
			// The second step copies velocity after the limbs became dynamic, then freezes the
			// root so the limbs carry the body.
			_launch = false;

			// This needs to be here or the body loses velocity.
			Rigidbody[] bodies = GetComponentsInChildren<Rigidbody>();
			for (int b = 0; b < bodies.Length; b++)
			{
				if (bodies[b] != _body && bodies[b].gameObject.name[0].Equals('B'))
				{
					bodies[b].velocity = _body.velocity;
					bodies[b].angularVelocity = _body.angularVelocity;
				}
			}

			_body.isKinematic = true;
			_body.useGravity = false;
		}
	}
}

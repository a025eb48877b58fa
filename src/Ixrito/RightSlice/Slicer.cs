/*
 * Turns one pointer, either the mouse or a chosen touch finger, into a rolling trail of points at
 * two depths in front of the camera. Each frame it scans the gaps between consecutive trail points
 * with rays and a sphere sweep, and passes every ISliceable component hit to Slice and OnSliced,
 * at most once per object per frame. Initialize must be called first: it allocates the ring
 * buffers and starts a coroutine that runs, in order, input sampling, scanning, drawing the
 * LineRenderer and ageing of points. Subclasses can override the sound hooks.
 */
using UnityEngine;
using System.Collections;

namespace Ixrito.RightSlice
{
	public interface ISliceable
	{
		/// <summary>
		/// Receives the near and far endpoints of the trail segment whose scan hit this object.
		/// </summary>
		void Slice(Vector3 nearStart, Vector3 nearEnd, Vector3 farStart, Vector3 farEnd);
	}

	public class Slicer : MonoBehaviour
	{
		public bool IgnoreTimeScale = true;
		public float SampleTime = .01f;
		public float LifeTime = .1f;
		[Tooltip("LayerMask: Select the layers that can be sliced")]
		[SerializeField] LayerMask _layerMask = -1;
		
		Vector3 _newPoint = Vector3.zero;
		int _head = -1; // Last entry index in the rolling array
		
		[SerializeField] Camera _camera;
		public int MaxLength = 20;
		public float FarSliceZ = 1;
		public float NearSliceZ = .3f;
		public float Radius = .1f;
		public int FingerId;
		public bool MouseInput;
		float _timeToSample = 0;
		
		[SerializeField] LineRenderer _lineRenderer;
		
		/// <summary>
		/// The three arrays are parallel ring buffers of capacity MaxLength that share one index;
		/// the _length valid entries end at _head, which is the newest.
		/// </summary>
		Vector3[] _farPoints;
		Vector3[] _nearPoints;
		float[] _lifeTime;
		
		int _length;
		bool _reset;
		
		Vector3 _directionStartFar;
		Vector3 _directionEndFar;
		Vector3 _directionStartNear;
		Vector3 _directionEndNear;

		System.Collections.Generic.List<ISliceable> _ignoreList = new System.Collections.Generic.List<ISliceable>();

		public delegate void Sliced(ISliceable target, Vector3 start, Vector3 end);
		public event Sliced OnSliced;
				
		public bool Paused;
		
		public void GetHeadPos(ref Vector3 pos) { pos = _farPoints[_head]; }

		Coroutine _instance;
		bool runningOnTouchDevice;
		
		/// <summary>
		/// The _instance check means later calls neither reallocate the buffers nor start a second
		/// loop, so changing MaxLength afterwards has no effect.
		/// </summary>
		public void Initialize()
		{
			if (_instance == null)
			{
				_farPoints = new Vector3[MaxLength];
				_nearPoints = new Vector3[MaxLength];
				_lifeTime = new float[MaxLength];
				for (int i = 0; i < MaxLength; i++)
				{
					_farPoints[i] = Vector3.zero;
					_farPoints[i].z = FarSliceZ;
					
					_nearPoints[i] = Vector3.zero;
					_nearPoints[i].z = NearSliceZ;
					_lifeTime[i] = 0;
				}
							
				if (IgnoreTimeScale) _timeToSample = Time.unscaledTime + SampleTime;
				else _timeToSample = Time.timeSinceLevelLoad + SampleTime;
				// Every platform except the Windows editor is treated as touch input.
				runningOnTouchDevice = (Application.platform != RuntimePlatform.WindowsEditor);
				_instance = StartCoroutine(UpdateLoop());
			}
		}

		private IEnumerator UpdateLoop()
		{
			while (true)
			{
				TheLoop();
				
				yield return null;
			}
		}
		
		void TheLoop()
		{
			bool sample = false;
			// The meaning is inverted: active stays true while nothing is pressed and becomes
			// false while the mouse button or the tracked finger is down.
			bool active = true;
			float x = 0;
			float y = 0;
			
			// Input
			if (!Paused)
			{
				if (!(runningOnTouchDevice) && MouseInput)
				{
					if (Input.GetMouseButton(0))
						active = false;
				}
				else
				{
					if (Input.touchCount > 0)
					{
						
						// Stops at the first touch whose fingerId equals FingerId.
						for (int i = 0; i < Input.touchCount && active != false; i++)
						{
							var touch = Input.GetTouch(i);
							if (touch.fingerId == FingerId)
							{
								active = false;
								x = touch.position.x;
								y = touch.position.y;
								sample = true;
							}
						}
					}
				}
				
				float now;
				if (IgnoreTimeScale)
					now = Time.unscaledTime;
				else
					now = Time.timeSinceLevelLoad;
				
				// Both mouse and touch samples are throttled to one per SampleTime. With 0.01 s
				// and frames about 0.0167 s apart, every frame takes a sample.
				if (now >= _timeToSample)
				{
					if (!(runningOnTouchDevice))
					{
						if (!active)
						{
							x = Input.mousePosition.x;
							y = Input.mousePosition.y;
							sample = true;
						}
					}
					else
					{
						//Nothing on touch screen	
					}
					
					_timeToSample = now + SampleTime;
				}
				else
					sample = false;
			}
		
			// Releasing the pointer flags _reset, so the next stroke starts fresh instead of
			// joining the old points.
			if (active)
			{
				_reset = true;
				StopSliceSound();
			}
			else
			{
				if (sample)
				{
					_newPoint.x = x;
					_newPoint.y = y;
					_newPoint.z = FarSliceZ;
					
					Vector3 point = _camera.ScreenToWorldPoint(_newPoint);
					
					// A new slot is used only when the pointer has moved more than 0.01 world
					// units from the head, or when the trail is empty. Otherwise the head point is
					// overwritten. From the initial -1, the head wraps to 0 on the first sample.
					if (_length <= 0 || Vector3.Distance(_farPoints[_head], point) > 0.01f)
					{
						if (_head < (MaxLength - 1))
						{
							_head++;
						}
						else
						{
							_head = 0;
						}
						_length++;
					}
					
					_farPoints[_head].x = point.x;
					_farPoints[_head].y = point.y;
					_farPoints[_head].z = point.z;
					
					_newPoint.z = NearSliceZ;
					
					point = _camera.ScreenToWorldPoint(_newPoint);
					
					_nearPoints[_head].x = point.x;
					_nearPoints[_head].y = point.y;
					_nearPoints[_head].z = point.z;
					_lifeTime[_head] = LifeTime;
					
					if (_reset)
					{
						PlaySliceSound();
						_reset = false;
						// Cuts the trail to this single point so the scan does not link the new
						// stroke to stale points.
						_length = 1;
					}
				}
			}
			
			// The cap follows MaxLength, for example 20 gives 10, which is the number of
			// LineRenderer positions that SetTrail writes.
			if (_length > MaxLength / 2) _length = MaxLength / 2;

			ScanTrail();
			
			SetTrail();
			
			Decay();
		}
		
		protected virtual void PlaySliceSound() { }

		protected virtual void PlayHitSound() { }

		protected virtual void StopSliceSound() { }

		/// <summary>
		/// Subtracts the frame time from the stored lifetimes and shortens the trail by the loop
		/// position of the last expired entry found. For example, with length 5 and expired entries
		/// at positions 0 and 2, the length drops to 3.
		/// </summary>
		void Decay()
		{
			float dt;
			if (IgnoreTimeScale) dt = Time.unscaledDeltaTime;
			else dt = Time.deltaTime;
			
			int iStartDecay = 0;
			int index = _head - _length;
			
			if (index < 0) index += MaxLength;
			
			for (int i = 0; i < _length; i++)
			{
				if (index >= MaxLength) index = 0;
				_lifeTime[index] -= dt;
				
				if (_lifeTime[index] <= 0)
					iStartDecay = i;
				
				index++;
			}
			
			_length -= iStartDecay;
			if ( _length < 0 ) _length = 0;
		}

		/// <summary>
		/// Walks the trail pairs from oldest to newest. Each pair is covered by the near-to-far
		/// edge of the older point, a Radius sphere sweep along the far edge, a ray along the near
		/// edge and two diagonals. Only the last pair also closes with the newer point's
		/// near-to-far edge.
		/// </summary>
		void ScanTrail()
		{
			Vector3 farOne;
			Vector3 farTwo;
			Vector3 nearOne;
			Vector3 nearTwo;
			int index = _head;
			bool slicedSomething;
			
			_ignoreList.Clear();
			
			if (_length > 0) index -= (_length - 1);
			
			if (index < 0) index += MaxLength;
			
			for (int i = 0; i < _length - 1; i++)
			{
				farOne = _farPoints[index];
				nearOne = _nearPoints[index];
				index++;
				
				if (index >= MaxLength) index = 0;
				farTwo = _farPoints[index];
				nearTwo = _nearPoints[index];
					
				
				// These fields are stored so that ScanLine can pass this segment's corners to
				// Slice and OnSliced.
				_directionStartFar = farOne;
				_directionEndFar = farTwo;
				_directionStartNear = nearOne;
				_directionEndNear = nearTwo;
				
				slicedSomething = false;

				if (ScanLine(ref nearOne, ref farOne, false, 0f))
					slicedSomething = true;

				if (ScanLine(ref farOne, ref farTwo, true, Radius))
					slicedSomething = true;

				if (ScanLine(ref nearOne, ref nearTwo, false, 0f))
					slicedSomething = true;

				if (ScanLine(ref nearOne, ref farTwo, false, 0f))
					slicedSomething = true;

				if (ScanLine(ref nearTwo, ref farOne, false, 0f))
					slicedSomething = true;

				if (i == _length - 2)
				{	
					if (ScanLine(ref nearTwo, ref farTwo, false, 0f))
						slicedSomething = true;					
				}

				if (slicedSomething)
					PlayHitSound();
			}
		}

		bool InIgnoreList(ISliceable obj)
		{
			bool inList = false;

			if (obj != null)
			{
				int i;
				int count = _ignoreList.Count;
				if (count > 0)
				{
					for (i = 0; i < count && inList == false; i++)
					{
						if (_ignoreList[i] == obj)
							inList = true;
					}
				}
			}

			return inList;
		}

		/// <summary>
		/// A bubble sort that repeats passes until one makes no swap. It orders hits by the
		/// distance from start to each hit object's transform position, not to the hit point.
		/// </summary>
		void Sort(ref Vector3 start, ref RaycastHit[] hits)
		{
			bool repeat = true;
			while (repeat)
			{
				repeat = false;
				var hit1 = new RaycastHit();
				var hit2 = new RaycastHit();
				float distance1;
				float distance2;

				for (int i = 0; i < hits.Length - 1; i++)
				{
					hit1 = hits[i];
					hit2 = hits[i + 1];
					
					distance1 = Vector3.Distance(start, hit1.transform.position);
					distance2 = Vector3.Distance(start, hit2.transform.position);
					if (distance2 < distance1)
					{
						repeat = true;
						hits[i] = hit2;
						hits[i + 1] = hit1;
					}
				}
			}
		}

		/// <summary>
		/// Uses SphereCastAll when capsule is set and RaycastAll otherwise, along start to end.
		/// Objects are sliced nearest first, and anything already in _ignoreList this frame is
		/// skipped.
		/// </summary>
		bool ScanLine(ref Vector3 start, ref Vector3 end, bool capsule, float radius)
		{
			RaycastHit[] hits;
			if (capsule)
				hits = Physics.SphereCastAll(start, radius, end - start, Vector3.Distance(start, end), _layerMask);
			else
				hits = Physics.RaycastAll(start, end - start, Vector3.Distance(start, end), _layerMask);			
			
			bool slicedSomething = false;
					
			if (hits != null)
			{
				Sort(ref start, ref hits);
				
				int length = hits.Length;
				ISliceable sliceable;
							
				for (int i = 0; i < length; i++)
				{
					sliceable = hits[i].collider.gameObject.GetComponent<ISliceable>();
					if (sliceable != null)
					{						
						if (!InIgnoreList(sliceable))
						{
							_ignoreList.Add(sliceable);
							sliceable.Slice(_directionStartNear, _directionEndNear, _directionStartFar, _directionEndFar);
							if (OnSliced != null)
								OnSliced(sliceable, _directionStartFar, _directionEndFar);
							slicedSomething = true;
						}
					}
				}
			}
			return slicedSomething;
		}
		
		/// <summary>
		/// Writes up to MaxLength/2 far points, newest first, and then repeats the last written
		/// point in the remaining positions. When the trail is empty, the padding uses slot 0.
		/// </summary>
		void SetTrail()
		{
			int j = 0;
			int index = 0;
			if (_head >= 0)
			{
				_lineRenderer.SetWidth(Radius * 2, 0.005f);
				
				for (int i = 0; i < _length; i++)
				{
					if ((j < (MaxLength / 2)) )
					{					
						index = _head - i;
						if (index < 0) index += MaxLength;
						
						_lineRenderer.SetPosition(j, _farPoints[index]);
						j++;
					}
				}
				for (; j < (MaxLength / 2); j++)
				{
					_lineRenderer.SetPosition(j, _farPoints[index]);
				}
			}
		}
	}
}

// Stand-in for the game engine's rendering, camera, screen and audio (UnityEngine, UnityEngine.UI):
// nothing is drawn or heard here; these components hold what the game sets, the camera does the
// projection maths, and audio sources keep time so the host can list what plays.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object { }

	public class Material : Object
	{
		public Material(string name) { this.name = name; }
	}

	public class Sprite : Object
	{
		public Bounds bounds;
		public Sprite(string name, Vector3 size) { this.name = name; bounds = new Bounds(Vector3.zero, size); }
	}

	public class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0];
		Bounds _bounds;

		public Mesh() { name = string.Empty; }

		/// <summary>A copy, each time it is read.</summary>
		public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = (Vector3[])value.Clone(); } }
		public int vertexCount { get { return _vertices.Length; } }
		/// <summary>Changed only by RecalculateBounds.</summary>
		public Bounds bounds { get { return _bounds; } }

		public void RecalculateBounds()
		{
			if (_vertices.Length == 0) { _bounds = new Bounds(); return; }
			Vector3 min = _vertices[0], max = _vertices[0];
			foreach (Vector3 v in _vertices)
			{
				min = Vector3.Min(min, v);
				max = Vector3.Max(max, v);
			}
			_bounds = new Bounds((min + max) * 0.5f, max - min);
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;

		/// <summary>Copies the shared mesh's vertices into the given mesh.</summary>
		public void BakeMesh(Mesh mesh)
		{
			mesh.vertices = sharedMesh.vertices;
			mesh.RecalculateBounds();
		}
	}

	public class LineRenderer : Renderer
	{
		public float startWidth, endWidth;
		public List<Vector3> positions = new List<Vector3>();

		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }

		public void SetPosition(int index, Vector3 position)
		{
			while (positions.Count <= index) positions.Add(Vector3.zero);
			positions[index] = position;
		}
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
	}

	public class ParticleSystem : Component
	{
		/// <summary>Seconds simulated by hand; nothing is drawn.</summary>
		public float simulated;

		public void Simulate(float t, bool withChildren, bool restart)
		{
			simulated = restart ? t : simulated + t;
		}
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	/// <summary>Perspective, looking along its local +Z.</summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public int cullingMask = -1;

		public float aspect { get { return Screen.width * rect.width / (Screen.height * rect.height); } }

		float HalfHeight(float z) { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f) * z; }

		/// <summary>Viewport x and y run 0 to 1; z is the distance in front of the camera.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z);
			Vector3 local = new Vector3((2f * v.x - 1f) * h * aspect, (2f * v.y - 1f) * h, v.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float vx = (p.x - rect.x * Screen.width) / (rect.width * Screen.width);
			float vy = (p.y - rect.y * Screen.height) / (rect.height * Screen.height);
			return ViewportToWorldPoint(new Vector3(vx, vy, p.z));
		}

		public Ray ScreenPointToRay(Vector3 p)
		{
			p.z = 1f;
			return new Ray(transform.position, ScreenToWorldPoint(p) - transform.position);
		}

		/// <summary>For the host: pixels from the bottom left, z the distance in front.</summary>
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			float h = HalfHeight(local.z);
			float vx = local.x / (h * aspect) * 0.5f + 0.5f;
			float vy = local.y / h * 0.5f + 0.5f;
			return new Vector3((rect.x + vx * rect.width) * Screen.width, (rect.y + vy * rect.height) * Screen.height, local.z);
		}
	}

	public class AudioClip : Object
	{
		public float length;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	/// <summary>Plays until the clip's length of real time has passed, or until stopped while looping.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public bool playOnAwake = true;
		float _startedAt = -1f;

		public void Play() { _startedAt = Time.unscaledTime; }
		public void Stop() { _startedAt = -1f; }

		public bool isPlaying
		{
			get { return _startedAt >= 0f && clip != null && (loop || Time.unscaledTime - _startedAt < clip.length); }
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = string.Empty;
	}
}

// Stand-in for the game engine's runtime services (UnityEngine): time, application and scene
// loading, input, saved settings, the log and the immediate-mode GUI. Player (Player.cs) drives them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
	}

	public enum RuntimePlatform { WindowsEditor, Android }

	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
	}

	public static class Application
	{
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;
		public static int loadedLevel { get { return Player.LoadedLevel; } }

		/// <summary>Loads at the end of the frame.</summary>
		public static void LoadLevel(string name) { Player.RequestLoad(Player.SceneIndex(name)); }
		public static void LoadLevel(int index) { Player.RequestLoad(index); }
		public static AsyncOperation LoadLevelAsync(string name) { return Player.RequestLoad(Player.SceneIndex(name)); }
		public static void Quit() { Player.Quitting = true; }
	}

	public enum KeyCode { None, Backspace, Escape }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
	}

	/// <summary>
	/// One pointer. On a device it is touch 0 and is also seen as the mouse; in the editor it is the
	/// mouse only.
	/// </summary>
	public static class Input
	{
		internal static bool down, pressed, released;
		internal static Vector2 pointer;
		internal static KeyCode key;
		internal static string typed = string.Empty;

		static bool Editor { get { return Application.platform == RuntimePlatform.WindowsEditor; } }

		public static Vector3 mousePosition { get { return pointer; } }
		public static bool GetMouseButton(int button) { return button == 0 && down; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && pressed; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && released; }
		public static int touchCount { get { return !Editor && down ? 1 : 0; } }
		public static Touch GetTouch(int index) { return new Touch { fingerId = 0, position = pointer }; }
		public static bool GetKeyDown(KeyCode k) { return key == k && k != KeyCode.None; }
	}

	/// <summary>Kept for the run.</summary>
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue = 0)
		{
			int v;
			return ints.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value) { ints[key] = value; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public enum ScaleMode { StretchToFill }

	public class GUIStyle
	{
		public readonly string name;
		GUIStyle(string name) { this.name = name; }
		public GUIStyle(GUIStyle other) { name = other.name; }
		public static implicit operator GUIStyle(string name) { return new GUIStyle(name); }
	}

	/// <summary>
	/// Rects count y from the top of the screen; the pointer counts from the bottom. What a frame
	/// draws is kept for the host.
	/// </summary>
	public static class GUI
	{
		public static Color color = Color.white;
		internal static Vector2 offset;
		internal static List<(string kind, string text, Rect rect)> drawn = new List<(string, string, Rect)>();
		static string _pressed, _focus;

		static Rect Place(Rect r) { return new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height); }
		static Vector2 Pointer { get { return new Vector2(Input.pointer.x, Screen.height - Input.pointer.y); } }

		public static void Label(Rect position, string text) { drawn.Add(("label", text, Place(position))); }

		/// <summary>True in the frame the pointer is released inside, having been pressed there.</summary>
		public static bool Button(Rect position, string text)
		{
			Rect r = Place(position);
			drawn.Add(("button", text, r));
			string id = text + r;
			if (Input.pressed && r.Contains(Pointer)) _pressed = id;
			if (Input.released && _pressed == id)
			{
				_pressed = null;
				return r.Contains(Pointer);
			}
			return false;
		}

		/// <summary>A press inside takes the keyboard; typed text is added, backspace deletes.</summary>
		public static string TextField(Rect position, string text)
		{
			Rect r = Place(position);
			string id = r.ToString();
			if (Input.pressed) _focus = r.Contains(Pointer) ? id : (_focus == id ? null : _focus);
			if (_focus == id)
			{
				if (Input.key == KeyCode.Backspace && text.Length > 0) text = text.Substring(0, text.Length - 1);
				text += Input.typed;
			}
			drawn.Add(("field", text, r));
			return text;
		}

		/// <summary>Nothing is drawn here.</summary>
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
	}

	public static class GUILayout
	{
		static readonly Stack<Vector2> _areas = new Stack<Vector2>();

		/// <summary>Rects inside are relative to the area.</summary>
		public static void BeginArea(Rect screenRect, GUIStyle style)
		{
			_areas.Push(GUI.offset);
			GUI.offset = new Vector2(GUI.offset.x + screenRect.x, GUI.offset.y + screenRect.y);
		}

		public static void EndArea() { GUI.offset = _areas.Pop(); }
	}
}

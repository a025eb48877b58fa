// Stand-in for the game engine's player: the host API that plays the engine's part. It keeps the
// scene, sends the engine's messages, copies objects on Instantiate, runs frames, takes the
// pointer, keys and typed text, and tells what the screen shows. The example and the tests use it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Player
	{
		public const float FrameTime = 0.02f;

		internal static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<(string name, Action build)> _scenes = new List<(string, Action)>();
		static readonly List<Object> _destroyQueue = new List<Object>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();
		static int _pendingLoad = -1;
		static AsyncOperation _pendingOperation;
		static bool _building;
		static float _fixedClock;

		public static int LoadedLevel { get; private set; } = -1;
		public static bool Quitting { get; internal set; }
		/// <summary>Exceptions the game's code threw; the engine logs them and goes on.</summary>
		public static readonly List<string> Errors = new List<string>();

		// ---- Set-up ----

		/// <summary>Scenes are registered in build order.</summary>
		public static void AddScene(string name, Action build)
		{
			_scenes.RemoveAll(s => s.name == name);
			_scenes.Add((name, build));
		}

		/// <summary>A fresh engine: no objects, time at 0, nothing saved, the device's platform.</summary>
		public static void Reset()
		{
			DestroyNow(roots.ToArray());
			_destroyQueue.Clear();
			_coroutines.Clear();
			_pendingLoad = -1;
			LoadedLevel = -1;
			Quitting = false;
			Errors.Clear();
			PlayerPrefs.ints.Clear();
			Physics.Reset();
			Time.timeSinceLevelLoad = 0f;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			Application.platform = RuntimePlatform.Android;
			Screen.width = 1280;
			Screen.height = 720;
			Input.down = Input.pressed = Input.released = false;
			GUI.drawn.Clear();
		}

		public static void SetPlatform(RuntimePlatform platform) { Application.platform = platform; }

		internal static int SceneIndex(string name)
		{
			int index = _scenes.FindIndex(s => s.name == name);
			if (index < 0) throw new ArgumentException("No scene named " + name);
			return index;
		}

		/// <summary>Loads a scene at once, as the player does at its start.</summary>
		public static void Load(string name) { LoadNow(SceneIndex(name)); }

		internal static AsyncOperation RequestLoad(int index)
		{
			_pendingLoad = index;
			_pendingOperation = new AsyncOperation();
			return _pendingOperation;
		}

		static void LoadNow(int index)
		{
			DestroyNow(roots.ToArray());
			_destroyQueue.Clear();
			_coroutines.Clear();
			Physics.Reset();
			Time.timeSinceLevelLoad = 0f;
			_fixedClock = 0f;
			LoadedLevel = index;
			_building = true;
			try { _scenes[index].build(); }
			finally { _building = false; }
			foreach (GameObject go in roots.ToArray())
				if (go.activeInHierarchy) Activate(go);
		}

		// ---- Frames ----

		public static void Frame()
		{
			Time.unscaledTime += FrameTime;
			Time.unscaledDeltaTime = FrameTime;
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.timeSinceLevelLoad += Time.deltaTime;

			foreach (MonoBehaviour b in Behaviours())
			{
				if (!b.started && b.enabled && Live(b))
				{
					b.started = true;
					Send(b, "Start");
				}
			}

			_fixedClock += Time.deltaTime;
			while (Time.fixedDeltaTime > 0f && _fixedClock >= Time.fixedDeltaTime - 1e-6f)
			{
				_fixedClock -= Time.fixedDeltaTime;
				Run("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
			}

			// No LateUpdate follows, unlike Unity, which sends it to behaviours after every
			// Update.
			Run("Update");

			foreach (Coroutine co in _coroutines.ToArray())
			{
				if (!co.owner || !co.owner.gameObject.activeInHierarchy || !Step(co)) _coroutines.Remove(co);
			}

			GUI.drawn.Clear();
			GUI.offset = new Vector2(0f, 0f);
			// OnGUI runs once a frame here, while Unity calls it at least twice a frame, for
			// layout and repaint, and again for each input event.
			Run("OnGUI");

			Object[] doomed = _destroyQueue.ToArray();
			_destroyQueue.Clear();
			DestroyNow(doomed);

			if (_pendingLoad >= 0)
			{
				int index = _pendingLoad;
				_pendingLoad = -1;
				LoadNow(index);
				_pendingOperation.isDone = true;
			}

			Input.pressed = Input.released = false;
			Input.key = KeyCode.None;
			Input.typed = string.Empty;
		}

		/// <summary>Frames for that much real time.</summary>
		public static void Wait(float seconds)
		{
			int frames = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < frames && !Quitting; i++) Frame();
		}

		static bool Live(Component c) { return !c.destroyed && c.gameObject.activeInHierarchy; }

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> found = new List<MonoBehaviour>();
			foreach (GameObject go in ActiveObjects())
				foreach (Component c in go.components)
					if (c is MonoBehaviour) found.Add((MonoBehaviour)c);
			return found;
		}

		static void Run(string message)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.started && b.enabled && Live(b)) Send(b, message);
		}

		// ---- Input ----

		public static void Press(float x, float y)
		{
			Input.pointer = new Vector2(x, y);
			Input.down = Input.pressed = true;
		}

		public static void Move(float x, float y) { Input.pointer = new Vector2(x, y); }

		public static void Release()
		{
			Input.down = false;
			Input.released = true;
		}

		/// <summary>A key pressed for one frame.</summary>
		public static void Key(KeyCode key)
		{
			Input.key = key;
			Frame();
		}

		/// <summary>Text typed in one frame.</summary>
		public static void TypeText(string text)
		{
			Input.typed = text;
			Frame();
		}

		/// <summary>Press and release at a pixel, counted from the bottom left, and one frame more to show it.</summary>
		public static void Tap(float x, float y)
		{
			Press(x, y);
			Frame();
			Release();
			Frame();
			Frame();
		}

		/// <summary>
		/// On the named active object, through the camera that renders its layer, else on the GUI
		/// button of that text.
		/// </summary>
		public static bool Tap(string name)
		{
			Vector3? p = ScreenPoint(FindShown(name));
			if (p == null)
			{
				foreach ((string kind, string text, Rect rect) in GUI.drawn)
					if (kind == "button" && text == name)
						p = new Vector3(rect.x + rect.width / 2f, Screen.height - (rect.y + rect.height / 2f), 0f);
			}
			if (p == null) return false;
			Tap(p.Value.x, p.Value.y);
			return true;
		}

		/// <summary>A quick drag between two pixels over several frames.</summary>
		public static void Swipe(float x1, float y1, float x2, float y2, int frames = 8)
		{
			Press(x1, y1);
			Frame();
			for (int i = 1; i <= frames; i++)
			{
				Move(x1 + (x2 - x1) * i / frames, y1 + (y2 - y1) * i / frames);
				Frame();
			}
			Release();
			Frame();
		}

		/// <summary>A quick drag left to right through the named object's screen point, following it.</summary>
		public static bool Swipe(string name, int frames = 8)
		{
			GameObject target = FindShown(name);
			if (ScreenPoint(target) == null) return false;
			float reach = Screen.width * 0.12f;
			for (int i = 0; i <= frames + 1; i++)
			{
				Vector3? p = ScreenPoint(target) ?? new Vector3(Input.pointer.x, Input.pointer.y, 0f);
				float x = p.Value.x - reach + 2f * reach * Math.Min(i, frames) / frames;
				if (i == 0) Press(x, p.Value.y);
				else if (i <= frames) Move(x, p.Value.y);
				else Release();
				Frame();
			}
			return true;
		}

		/// <summary>Through the first camera that renders the object's layer.</summary>
		public static Vector3? ScreenPoint(GameObject go)
		{
			if (!go || !go.activeInHierarchy) return null;
			Camera camera = CameraFor(go);
			if (camera == null) return null;
			return camera.WorldToScreenPoint(go.transform.position);
		}

		static Camera CameraFor(GameObject go)
		{
			foreach (GameObject o in ActiveObjects())
			{
				Camera c = o.GetComponent<Camera>();
				if (c != null && c.enabled && (c.cullingMask & (1 << go.layer)) != 0) return c;
			}
			return null;
		}

		// ---- Reading ----

		/// <summary>Active objects, depth first.</summary>
		public static List<GameObject> ActiveObjects() { return Objects(false); }

		public static List<GameObject> Objects(bool includeInactive)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject root in roots.ToArray())
				foreach (Transform t in root.GetComponentsInChildren<Transform>(includeInactive))
					found.Add(t.gameObject);
			return found;
		}

		/// <summary>The named object, active ones first.</summary>
		public static GameObject Find(string name)
		{
			return GameObject.Find(name) ?? Objects(true).FirstOrDefault(o => o.name == name);
		}

		/// <summary>The named active object that is on screen and not hidden, if one is, else the first.</summary>
		public static GameObject FindShown(string name)
		{
			return ActiveObjects().FirstOrDefault(o => o.name == name && OnScreen(o) && (o.GetComponent<Renderer>() == null || o.GetComponent<Renderer>().enabled))
				?? Find(name);
		}

		/// <summary>
		/// What the screen shows, in words: visible text, the GUI of the last frame and the clips
		/// playing.
		/// </summary>
		public static List<string> Show()
		{
			List<string> lines = new List<string>();
			foreach (GameObject go in ActiveObjects())
			{
				TextMesh mesh = go.GetComponent<TextMesh>();
				Renderer renderer = go.GetComponent<Renderer>();
				if (mesh != null && mesh.text.Length > 0 && (renderer == null || renderer.enabled) && OnScreen(go)) lines.Add(go.name + ": " + mesh.text);
				UI.Text text = go.GetComponent<UI.Text>();
				if (text != null && text.enabled) lines.Add(go.name + ": " + text.text);
			}
			foreach ((string kind, string text, Rect rect) in GUI.drawn)
				lines.Add("[" + kind + "] " + text);
			foreach (GameObject go in ActiveObjects())
				foreach (AudioSource source in go.GetComponents<AudioSource>())
					if (source.isPlaying) lines.Add("playing: " + source.clip.name + (source.volume > 0f ? string.Empty : " (muted)"));
			return lines;
		}

		/// <summary>In front of its camera, inside the screen, and not turned edge-on to it.</summary>
		static bool OnScreen(GameObject go)
		{
			Vector3? p = ScreenPoint(go);
			if (p == null || p.Value.z <= 0f || p.Value.x < 0f || p.Value.x > Screen.width || p.Value.y < 0f || p.Value.y > Screen.height) return false;
			Vector3 facing = go.transform.rotation * Vector3.forward;
			return Math.Abs(Vector3.Dot(facing, CameraFor(go).transform.rotation * Vector3.forward)) > 0.2f;
		}

		/// <summary>The object's hierarchy, each object with its components and whether it is active.</summary>
		public static List<string> Tree(string name)
		{
			List<string> lines = new List<string>();
			GameObject go = Find(name);
			if (go) Tree(go.transform, 0, lines);
			return lines;
		}

		static void Tree(Transform t, int depth, List<string> lines)
		{
			string components = string.Join(", ", t.gameObject.components.Where(c => !(c is Transform)).Select(c => c.GetType().Name));
			lines.Add(new string(' ', depth * 2) + t.name + " " + t.position + " [" + components + "]" + Look(t.gameObject) + (t.gameObject.activeInHierarchy ? string.Empty : " (inactive)"));
			foreach (Transform child in t.children) Tree(child, depth + 1, lines);
		}

		/// <summary>A renderer's material, its mesh where it has one, and whether it is drawn.</summary>
		static string Look(GameObject go)
		{
			Renderer renderer = go.GetComponent<Renderer>();
			if (!renderer) return string.Empty;
			SkinnedMeshRenderer skin = renderer as SkinnedMeshRenderer;
			MeshFilter filter = go.GetComponent<MeshFilter>();
			Mesh mesh = skin ? skin.sharedMesh : filter ? filter.sharedMesh : null;
			return " {" + (renderer.sharedMaterial ? renderer.sharedMaterial.name : "no material") + (mesh ? ", " + mesh.name : string.Empty) + (renderer.enabled ? ", drawn" : ", hidden") + "}";
		}

		/// <summary>Runs a component's context-menu item on the named object, as the editor does.</summary>
		public static bool Menu(string name, string item)
		{
			GameObject go = Find(name);
			if (!go) return false;
			foreach (Component c in go.components.ToArray())
			{
				for (Type t = c.GetType(); t != null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						ContextMenu menu = m.GetCustomAttribute<ContextMenu>();
						if (menu != null && menu.menuItem == item)
						{
							Call(c, m, m.GetParameters().Select(p => p.HasDefaultValue ? p.DefaultValue : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
							return true;
						}
					}
				}
			}
			return false;
		}

		// ---- The engine's work ----

		internal static void Register(GameObject go) { roots.Add(go); }

		/// <summary>Awake for the components of an object (and its children) that has become active.</summary>
		internal static void Activate(GameObject go)
		{
			if (_building) return;
			foreach (Component c in go.GetComponentsInChildren<Component>(false))
			{
				if (!c.awoken)
				{
					c.awoken = true;
					// Awake only: Unity follows it with OnEnable for enabled behaviours, which
					// this stub never sends.
					if (c is MonoBehaviour) Send(c, "Awake");
					AudioSource source = c as AudioSource;
					if (source != null && source.playOnAwake && source.clip != null) source.Play();
				}
			}
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = go;
			go.components.Add(c);
			if (c is BoxCollider) ((BoxCollider)c).FitMesh();
			if (go.activeInHierarchy) Activate(go);
			return c;
		}

		internal static void Destroy(Object o, bool immediate)
		{
			if (immediate) DestroyNow(o);
			else _destroyQueue.Add(o);
		}

		static void DestroyNow(params Object[] objects)
		{
			// Every OnDestroy of the batch is sent before any of its objects is gone.
			List<Component> components = new List<Component>();
			List<GameObject> gameObjects = new List<GameObject>();
			foreach (Object o in objects)
			{
				if (ReferenceEquals(o, null) || o.destroyed) continue;
				// A Transform takes its whole object down here, while Unity refuses to destroy a
				// Transform component and logs an error.
				GameObject go = o as GameObject ?? (o is Transform ? ((Transform)o).gameObject : null);
				if (go == null) components.Add((Component)o);
				else foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
				{
					gameObjects.Add(t.gameObject);
					components.AddRange(t.gameObject.components);
				}
			}
			foreach (Component c in components)
				if (c is MonoBehaviour && c.awoken && !c.destroyed) Send(c, "OnDestroy");
			foreach (Component c in components)
			{
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			foreach (GameObject go in gameObjects)
			{
				if (go.destroyed) continue;
				go.transform.Attach(null);
				roots.Remove(go);
				go.destroyed = true;
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { owner = owner, routine = routine };
			if (Step(co)) _coroutines.Add(co);
			return co;
		}

		/// <summary>False once the coroutine has ended.</summary>
		static bool Step(Coroutine co)
		{
			// Only an unfinished AsyncOperation holds a coroutine back. Any other yielded value,
			// such as a Coroutine to wait on, lets it resume on the next frame, while Unity would
			// wait for it.
			AsyncOperation op = co.waitingFor as AsyncOperation;
			if (op != null && !op.isDone) return true;
			try
			{
				if (!co.routine.MoveNext()) return false;
			}
			catch (Exception e)
			{
				Report(co.owner, "coroutine", e);
				return false;
			}
			co.waitingFor = co.routine.Current;
			return true;
		}

		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			MethodInfo found;
			if (_methods.TryGetValue((type, name, parameters), out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
			_methods[(type, name, parameters)] = found;
			return found;
		}

		/// <summary>Sends a message by name; false if the component has no such method.</summary>
		internal static bool Send(Component c, string name, params object[] args)
		{
			MethodInfo m = FindMethod(c.GetType(), name, args.Length);
			if (m == null) return false;
			Call(c, m, args);
			return true;
		}

		static void Call(Component c, MethodInfo m, object[] args)
		{
			try
			{
				object result = m.Invoke(c, args);
				if (result is IEnumerator && m.Name == "Start") StartCoroutine((MonoBehaviour)c, (IEnumerator)result);
			}
			catch (TargetInvocationException e)
			{
				Report(c, m.Name, e.InnerException);
			}
		}

		static void Report(Component c, string where, Exception e)
		{
			string line = e.GetType().Name + " in " + c.GetType().Name + "." + where + " on " + c.gameObject.name + ": " + e.Message;
			Errors.Add(line + "\n" + e.StackTrace);
			Console.WriteLine(line);
		}

		// ---- Instantiate ----

		/// <summary>
		/// Copies the original's hierarchy: new components, then the original's serialized fields,
		/// with references inside the copy pointed at their clones.
		/// </summary>
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CloneTree(source, null, map);
			clone.name = source.name + "(Clone)";
			clone.transform.localPosition = position ?? source.transform.position;
			clone.transform.localRotation = rotation ?? source.transform.rotation;
			clone.transform.localScale = source.transform.localScale;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
			if (clone.activeInHierarchy) Activate(clone);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.layer = source.layer;
			go.active = source.active;
			map[source] = go;
			map[source.transform] = go.transform;
			if (parent != null) go.transform.Attach(parent);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map)
		{
			for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Serializable(f.FieldType)) continue;
					f.SetValue(target, CopyValue(f.GetValue(source), map));
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly) return false;
			return t.IsValueType || (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract);
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			Type t = value.GetType();
			Object o = value as Object;
			if (o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			if (t.IsPrimitive || t.IsEnum || value is string) return value;
			if (value is Array)
			{
				Array a = (Array)value;
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (value is IList)
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) copy.Add(CopyValue(item, map));
				return copy;
			}
			object result = t.IsValueType ? value : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			if (!t.IsValueType)
			{
				ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
				if (ctor != null) result = ctor.Invoke(null);
			}
			CopyFields(value, result, t, map);
			return result;
		}
	}
}

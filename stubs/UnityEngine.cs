/*
Stand-in for the Unity engine, which cannot run here: only the members the scripts call, plus
Engine.RunFrame and Input.SetAxis, the engine's and the device's part, which the example and the
tests drive. Debug writes to standard error; GUI writes its text to standard output.
*/

using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	/* ENGINE */
	/// <summary>
	/// Plays Unity's frame loop over every live MonoBehaviour, calling its messages by name.
	/// </summary>
	public static class Engine {
		//live behaviours, those still waiting for Start, running coroutines
		internal static List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		internal static List<MonoBehaviour> _unstarted = new List<MonoBehaviour>();
		internal static List<IEnumerator> _coroutines = new List<IEnumerator>();

		/* RUN FRAME */
		public static void RunFrame(float deltaTime) {
			//the frame's real time; scripts see it scaled by timeScale
			Time.unscaledDeltaTime = deltaTime;
			Time.deltaTime = deltaTime * Time.timeScale;

			//start what was added since the last frame
			MonoBehaviour[] starting = _unstarted.ToArray();
			_unstarted.Clear();
			foreach(MonoBehaviour b in starting) {
				_SendMessage(b, "Start");
			}

			foreach(MonoBehaviour b in _behaviours.ToArray()) {
				_SendMessage(b, "Update");
			}

			//step each coroutine once, dropping the finished ones
			foreach(IEnumerator routine in _coroutines.ToArray()) {
				if(!routine.MoveNext()) {
					_coroutines.Remove(routine);
				}
			}

			foreach(MonoBehaviour b in _behaviours.ToArray()) {
				_SendMessage(b, "OnGUI");
			}
		}

		/* SEND MESSAGE */
		internal static void _SendMessage(MonoBehaviour behaviour, string message) {
			//skip what was destroyed during this frame
			if(!_behaviours.Contains(behaviour)) {
				return;
			}

			//the most derived declaration wins, private ones included
			for(Type t = behaviour.GetType(); t != null; t = t.BaseType) {
				MethodInfo method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);

				if(method != null) {
					method.Invoke(behaviour, null);
					return;
				}
			}
		}
	}

	/* OBJECT */
	public class Object {
		public string name { get; set; }

		/* DONT DESTROY ON LOAD */
		public static void DontDestroyOnLoad(Object target) {
			//there are no scene loads here, so everything stays
		}

		/* DESTROY */
		public static void Destroy(Object obj) {
			//a game object goes with all of its components
			GameObject go = obj as GameObject;
			if(go != null) {
				foreach(Component c in go._components.ToArray()) {
					Destroy(c);
				}
				return;
			}

			MonoBehaviour behaviour = obj as MonoBehaviour;
			if(behaviour != null && Engine._behaviours.Contains(behaviour)) {
				Engine._SendMessage(behaviour, "OnDestroy");

				Engine._behaviours.Remove(behaviour);
				Engine._unstarted.Remove(behaviour);
				behaviour.gameObject._components.Remove(behaviour);
			}
		}

		/* DESTROY IMMEDIATE: the editor's form; here the same as Destroy */
		public static void DestroyImmediate(Object obj) {
			Destroy(obj);
		}

		/* FIND OBJECT OF TYPE */
		public static Object FindObjectOfType(Type type) {
			foreach(MonoBehaviour b in Engine._behaviours) {
				if(type.IsInstanceOfType(b)) {
					return b;
				}
			}

			return null;
		}
	}

	/* GAME OBJECT */
	public class GameObject : Object {
		internal List<Component> _components = new List<Component>();

		public Transform transform { get; private set; }

		public GameObject() {
			transform = new Transform();
			transform.gameObject = this;
		}

		/* ADD COMPONENT */
		public T AddComponent<T>() where T : Component {
			return (T) AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType) {
			//as in Unity, the bare base class is refused
			if(componentType == typeof(MonoBehaviour)) {
				Debug.LogError("AddComponent of the bare MonoBehaviour is refused; add a subclass of it.");
				return null;
			}

			Component component = (Component) Activator.CreateInstance(componentType);
			component.gameObject = this;
			_components.Add(component);

			//behaviours join the frame loop
			MonoBehaviour behaviour = component as MonoBehaviour;
			if(behaviour != null) {
				Engine._behaviours.Add(behaviour);
				Engine._unstarted.Add(behaviour);
			}

			return component;
		}
	}

	/* COMPONENT */
	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public Transform transform {
			get { return gameObject.transform; }
		}
	}

	public class Transform : Component {
		public Transform parent { get; set; }
	}

	public class MonoBehaviour : Component {
		/* START COROUTINE */
		public void StartCoroutine(IEnumerator routine) {
			//runs to the first yield at once, then one step a frame
			if(routine.MoveNext()) {
				Engine._coroutines.Add(routine);
			}
		}
	}

	/* DEBUG */
	public static class Debug {
		public static void LogWarning(object message) {
			Console.Error.WriteLine(message);
		}

		public static void LogError(object message) {
			Console.Error.WriteLine(message);
		}
	}

	/* INPUT */
	public static class Input {
		//axes the device has set
		private static Dictionary<string, float> _axes = new Dictionary<string, float>();

		public static float GetAxis(string axisName) {
			float value;
			_axes.TryGetValue(axisName, out value);

			return value;
		}

		/* SET AXIS: the device's part */
		public static void SetAxis(string axisName, float value) {
			_axes[axisName] = value;
		}
	}

	public static class Mathf {
		public static float Abs(float f) {
			return Math.Abs(f);
		}
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	public static class Application {
		public static bool isEditor {
			get { return false; }
		}

		public static bool isPlaying {
			get { return true; }
		}
	}

	/* GUI */
	public static class GUI {
		public static string TextField(Rect position, string text, GUIStyle style) {
			//standard output is the screen
			Console.WriteLine(text);

			return text;
		}
	}

	public class GUIStyle {
		public GUIStyleState normal;
		public GUIStyleState active;
		public int fontSize;
	}

	public class GUIStyleState {
		public Texture2D background;
		public Color textColor;
	}

	public class Texture2D : Object {}

	public struct Color {
		public float r, g, b, a;

		public Color(float rIn, float gIn, float bIn, float aIn) {
			r = rIn;
			g = gIn;
			b = bIn;
			a = aIn;
		}

		public static Color white {
			get { return new Color(1f, 1f, 1f, 1f); }
		}
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect(float xIn, float yIn, float widthIn, float heightIn) {
			x = xIn;
			y = yIn;
			width = widthIn;
			height = heightIn;
		}
	}
}

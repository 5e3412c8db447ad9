// Stand-in for the Unity engine's time, input, preferences, application, log, maths and small component types.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime;
		public static float time;
		public static int frameCount;
	}

	public enum KeyCode { None, Return, Escape, Space, C, E, M, O, P, S, V, X, LeftControl, RightControl, LeftAlt, RightAlt }

	// The host presses and releases keys and turns the wheel between frames.
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static bool GetKey (KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown (KeyCode key) { return down.Contains(key); }
		/// <summary>
		/// An unknown key name gives false in this stub, whereas Unity throws an ArgumentException
		/// for a key name it does not know.
		/// </summary>
		public static bool GetKeyDown (string name) { return Enum.TryParse(name, true, out KeyCode key) && down.Contains(key); }
		/// <summary>
		/// An axis that was never set gives 0 in this stub, whereas Unity throws an
		/// ArgumentException for an axis not defined in its input settings.
		/// </summary>
		public static float GetAxis (string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0f; }

		public static void SetKey (KeyCode key, bool pressed)
		{
			if (pressed && held.Add(key)) down.Add(key);
			if (!pressed) held.Remove(key);
		}
		public static void SetAxis (string axisName, float value) { axes[axisName] = value; }
		internal static void EndFrame () { down.Clear(); }
		internal static void Clear () { held.Clear(); down.Clear(); axes.Clear(); }
	}

	/// <summary>
	/// Only ints are kept, in memory for the run and never written to disk, unlike Unity's
	/// PlayerPrefs, which persist between runs.
	/// </summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt (string key) { return ints.TryGetValue(key, out var v) ? v : 0; }
		public static void SetInt (string key, int value) { ints[key] = value; }
		public static bool HasKey (string key) { return ints.ContainsKey(key); }
		public static void DeleteAll () { ints.Clear(); }
	}

	public enum SystemLanguage { English, Chinese, German, Spanish, French, Italian, Japanese, Korean, Polish, Portuguese, Russian, Turkish, Indonesian, Danish, Unknown }

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "persistent");
		public static string productName = "Music App";
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }
		public delegate void LogCallback (string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;

		public static void LoadLevel (int index) { Engine.LoadLevel(index); }
		public static void LoadLevel (string name) { Engine.LoadLevel(name); }
		public static void Quit () { Engine.quitRequested = true; }

		internal static void Log (string message, LogType type)
		{
			Console.WriteLine(type == LogType.Log ? message : type + ": " + message);
			if (logMessageReceived != null) logMessageReceived(message, "", type);
		}
	}

	public static class Debug
	{
		public static void Log (object message) { Application.Log("" + message, LogType.Log); }
		public static void LogWarning (object message) { Application.Log("" + message, LogType.Warning); }
		public static void LogError (object message) { Application.Log("" + message, LogType.Error); }
		public static void LogException (Exception e) { Application.Log(e.ToString(), LogType.Exception); }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public static float Abs (float f) { return Math.Abs(f); }
		public static float Clamp (float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01 (float v) { return Clamp(v, 0f, 1f); }
		public static float Exp (float p) { return (float)Math.Exp(p); }
		public static float Floor (float f) { return (float)Math.Floor(f); }
		public static float Log (float f, float p) { return (float)Math.Log(f, p); }
		public static float Max (float a, float b) { return Math.Max(a, b); }
		public static float Min (float a, float b) { return Math.Min(a, b); }
		public static int Min (int a, int b) { return Math.Min(a, b); }
		public static float Pow (float f, float p) { return (float)Math.Pow(f, p); }
		public static float Sign (float f) { return f >= 0f ? 1f : -1f; }
		public static float Sqrt (float f) { return (float)Math.Sqrt(f); }
	}

	public static class Random
	{
		/// <summary>
		/// The fixed seed makes every run give the same numbers, unlike Unity, which seeds itself
		/// differently at each start; Range here also never returns max, which Unity's float Range
		/// can.
		/// </summary>
		static System.Random random = new System.Random(0);
		public static int seed { set { random = new System.Random(value); } }
		public static float Range (float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public override string ToString () { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// Returns the first enabled camera on an active object; Unity's Camera.main also requires
		/// the MainCamera tag.
		/// </summary>
		public static Camera main { get { return (Camera)Array.Find(Object.FindObjectsOfType(typeof(Camera)), c => ((Camera)c).enabled); } }
	}

	public class BoxCollider : Behaviour { }
	public class LineRenderer : Behaviour
	{
		Vector3[] points = new Vector3[0];
		public int positionCount { get { return points.Length; } set { Array.Resize(ref points, value); } }
		public void SetPosition (int index, Vector3 position) { points[index] = position; }
		public Vector3 GetPosition (int index) { return points[index]; }
	}

	public static class GUI
	{
		public delegate void WindowFunction (int id);
	}

	// Draws nothing: it calls the window function as the engine does on each OnGUI.
	public static class GUILayout
	{
		public static Rect Window (int id, Rect screenRect, GUI.WindowFunction func, string text)
		{
			func(id);
			return screenRect;
		}
	}

	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent (Type type) { this.type = type; }
	}
}

namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour { }
}

// Stand-in for the Unity engine: time, application, screen, input, logging and saved preferences.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Holds the engine-wide clocks and settings. Advance moves every clock by one frame, scaling
	/// game time by timeScale but not unscaled time. PlayerPrefs reads its key=value lines on first
	/// use and writes the file only on Save. Input keeps the pointer state that Engine last set.
	/// </summary>
	public static class Time
	{
		public static float timeScale = 1f;
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static int frameCount { get; private set; }

		/// <summary>Unscaled time plus the wall-clock time since the frame began, so it moves inside a frame.</summary>
		public static float realtimeSinceStartup { get { return unscaledTime + (float)Engine.frameClock.Elapsed.TotalSeconds; } }

		internal static void Advance(float frameLength)
		{
			frameCount++;
			unscaledDeltaTime = frameLength;
			unscaledTime += frameLength;
			deltaTime = frameLength * timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			timeScale = 1f;
			deltaTime = time = unscaledTime = unscaledDeltaTime = 0f;
			frameCount = 0;
		}
	}

	public static class Application
	{
		public static int targetFrameRate;
		public static int loadedLevel { get; internal set; }
		public static bool isLoadingLevel { get; internal set; }

		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(Engine.DataPath);
				return Engine.DataPath;
			}
		}

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadLevel(int index) { Engine.pendingLevel = index; }

		public static void Quit() { Engine.QuitRequested = true; }
	}

	public static class QualitySettings
	{
		public static int vSyncCount;
		public static int antiAliasing;
	}

	public static class Handheld
	{
		public static void ClearShaderCache() { }
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static ScreenOrientation orientation;
		public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;

		/// <summary>
		/// The fullscreen argument is ignored and the new size shows at once, while Unity applies a
		/// resolution change when the current frame ends.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
	}

	/// <summary>Kept in a file in persistentDataPath, so the values survive a restart.</summary>
	public static class PlayerPrefs
	{
		internal static Dictionary<string, int> values;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		private static Dictionary<string, int> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(FilePath)
						? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
						: new Dictionary<string, int>();
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static int GetInt(string key) { int v; return Values.TryGetValue(key, out v) ? v : 0; }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void Save() { File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value)); }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>Only button 0 and touch 0, which the host plays through Engine.SetPointer.</summary>
	public static class Input
	{
		private static bool _down, _wasDown;

		public static Vector3 mousePosition { get; private set; }
		public static Touch[] touches { get; private set; } = new Touch[0];

		public static bool GetMouseButtonDown(int button) { return button == 0 && _down && !_wasDown; }
		public static bool GetMouseButton(int button) { return button == 0 && _down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !_down && _wasDown; }

		internal static void Set(Vector2 position, bool down, bool wasDown, Touch[] frameTouches)
		{
			mousePosition = position;
			_down = down;
			_wasDown = wasDown;
			touches = frameTouches;
		}
	}

	public struct LayerMask
	{
		private static readonly List<string> _names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };

		/// <summary>Unity's built-in layers; each new name takes the next free number from 8.</summary>
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
				return -1;
			// Unity gives -1 for a name that is not set up in the project, whereas here an unknown
			// name is added and gets a layer number.
			if (!_names.Contains(layerName))
				_names.Add(layerName);
			return _names.IndexOf(layerName);
		}
	}
}

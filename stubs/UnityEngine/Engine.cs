// Stand-in for the Unity engine's services (UnityEngine.Time, Screen, Input, Application, Debug, Camera,
// Resources, audio, Animation, Renderer): what the game's scripts call, run by the player loop in Player.cs.
// There is no window, audio device or renderer here: a sound that plays prints a line.
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get { return 1f / 30f; } }
	}

	public static class Screen
	{
		// The game's portrait size in virtual pixels.
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 1536;
	}

	public enum KeyCode { X, Escape }

	public enum TouchPhase { Began }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	// What the host gives is seen during the next frame only.
	public static class Input
	{
		static bool mouseDown;
		static KeyCode? key;

		public static bool multiTouchEnabled { get; set; } = true;
		public static Touch[] touches { get; private set; } = new Touch[0];
		public static Vector3 mousePosition { get; private set; }

		public static bool GetKeyDown(KeyCode code)
		{
			return key == code;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && mouseDown;
		}

		internal static void Press(Vector2 point)
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				touches = new Touch[] { new Touch { phase = TouchPhase.Began, position = point } };
			}
			else
			{
				mouseDown = true;
				mousePosition = point;
			}
		}

		internal static void Press(KeyCode code)
		{
			key = code;
		}

		internal static void Clear()
		{
			mouseDown = false;
			key = null;
			touches = new Touch[0];
		}
	}

	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

	public enum SystemLanguage { English, Portuguese, Spanish, Unknown }

	public static class Application
	{
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static string loadedLevelName { get; internal set; }

		public static SystemLanguage systemLanguage
		{
			get
			{
				SystemLanguage language;
				string word = CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0];
				return Enum.TryParse(word, out language) ? language : SystemLanguage.Unknown;
			}
		}

		// The level loads at the start of the next frame.
		public static void LoadLevel(string name)
		{
			Player.pendingLevel = name;
		}

		public static void Quit()
		{
			Player.HasQuit = true;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main { get { return (Camera)FindObjectOfType(typeof(Camera)); } }

		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		// One world unit is one virtual pixel, as under NGUI's root.
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			return transform.position + new Vector3((v.x - 0.5f) * pixelWidth, (v.y - 0.5f) * pixelHeight, 0);
		}
	}

	public static class Resources
	{
		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		// The file under Resources/ in the program's folder with that path and any extension.
		public static Object Load(string path, Type type)
		{
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string folder = Path.GetDirectoryName(full);
			if (!Directory.Exists(folder))
			{
				return null;
			}
			foreach (string file in Directory.GetFiles(folder, Path.GetFileName(full) + ".*"))
			{
				Object asset = Read(file);
				if (type.IsInstanceOfType(asset))
				{
					return asset;
				}
			}
			return null;
		}

		static Object Read(string file)
		{
			switch (Path.GetExtension(file))
			{
			case ".xml":
			case ".txt":
				return new TextAsset(File.ReadAllText(file));
			case ".wav":
				return AudioClip.FromWav(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
			default:
				return null;
			}
		}

		// Nothing is held in memory here, so there is nothing to free.
		public static void UnloadAsset(Object asset)
		{
		}

		public static void UnloadUnusedAssets()
		{
		}
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }

		internal TextAsset(string text)
		{
			this.text = text;
		}
	}

	public sealed class AudioClip : Object
	{
		public float length { get; private set; }

		AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		// A silent clip of that length.
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip(name, (float)lengthSamples / frequency);
		}

		// The length is the data chunk's size over the format chunk's bytes per second.
		internal static AudioClip FromWav(string name, byte[] data)
		{
			int bytesPerSecond = 0, size = 0;
			for (int at = 12; at + 8 <= data.Length; at += 8 + BitConverter.ToInt32(data, at + 4))
			{
				string chunk = Encoding.ASCII.GetString(data, at, 4);
				if (chunk == "fmt ")
				{
					bytesPerSecond = BitConverter.ToInt32(data, at + 16);
				}
				else if (chunk == "data")
				{
					size = BitConverter.ToInt32(data, at + 4);
				}
			}
			return new AudioClip(name, bytesPerSecond > 0 ? (float)size / bytesPerSecond : 0);
		}
	}

	public class AudioSource : Behaviour
	{
		bool played;
		float playedAt;

		public AudioClip clip;
		public bool loop;
		public float volume = 1;

		public bool isPlaying
		{
			get { return played && gameObject.activeInHierarchy && clip && (loop || Time.time - playedAt < clip.length); }
		}

		public void Play()
		{
			played = true;
			playedAt = Time.time;
			Console.WriteLine("sound: " + (clip ? clip.name : "none"));
		}

		public void Stop()
		{
			played = false;
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			Console.WriteLine("sound: " + clip.name);
		}
	}

	public enum FFTWindow { BlackmanHarris }

	public class AudioListener : Behaviour
	{
		// There is no audio device here, so the spectrum is silence.
		public static float[] GetSpectrumData(int numSamples, int channel, FFTWindow window)
		{
			return new float[numSamples];
		}
	}

	public class Animation : Behaviour
	{
		float playedAt = float.NegativeInfinity;

		public float length = 0.5f;

		public bool isPlaying { get { return Time.time - playedAt < length; } }

		public void Play(string animation)
		{
			playedAt = Time.time;
		}
	}

	public class Renderer : Component
	{
		public string sortingLayerName;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}

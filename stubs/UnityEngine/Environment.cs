// Stand-in for Unity's device and platform services (UnityEngine): Screen, Debug (to stdout), Application
// (platform Android; reachability set by the host; CaptureScreenshot writes a blank file), SystemInfo,
// QualitySettings, Resources (files under Resources/ by their ending), PlayerPrefs (in memory, kept in the
// host's file), WWW (answered by the config server stand-in when online, else an error).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, Android = 11 }
	public enum SystemLanguage { English = 10 }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork = 2 }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		public static int width = 960;
		public static int height = 640;
		public static int sleepTimeout;
	}

	public static class Debug
	{
		/// <summary>
		/// This is always false here, while in Unity it is true in the editor and in development
		/// builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Android set-top box (host)"; } }
	}

	public static class QualitySettings
	{
		public static int level;
		/// <summary>
		/// Only the index is stored here, while Unity also applies the quality settings of that
		/// level.
		/// </summary>
		public static void SetQualityLevel(int index) { level = index; }
	}

	public static class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static NetworkReachability internetReachability = NetworkReachability.NotReachable;
		public static int targetFrameRate;
		public static bool isQuitting;
		public static string persistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rabbids-bigbang")).FullName;

		public static void CaptureScreenshot(string filename)
		{
			File.WriteAllBytes(Path.Combine(persistentDataPath, filename), new byte[0]);
		}

		/// <summary>
		/// Only a flag is set here and the process keeps running, while Unity closes the player.
		/// </summary>
		public static void Quit()
		{
			isQuitting = true;
		}

		internal static void reset()
		{
			isQuitting = false;
		}
	}

	public static class Resources
	{
		private static Dictionary<string, string> s_index;

		public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path)
		{
			if (s_index == null)
			{
				s_index = new Dictionary<string, string>();
				if (Directory.Exists(root))
					foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
					{
						string rel = Path.GetRelativePath(root, file).Replace('\\', '/');
						string key = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length).ToLowerInvariant();
						if (!s_index.ContainsKey(key))
							s_index[key] = file;
					}
			}
			string found;
			if (!s_index.TryGetValue(path.ToLowerInvariant(), out found))
				return null;
			string name = Path.GetFileNameWithoutExtension(found);
			switch (Path.GetExtension(found).ToLowerInvariant())
			{
				case ".txt":
				case ".xml":
				case ".json":
					TextAsset text = new TextAsset();
					text.name = name;
					text.text = File.ReadAllText(found);
					return text;
				case ".mat":
					Material mat = new Material((Shader)null);
					mat.name = name;
					mat.mainTexture = new Texture(1024, 1024);
					return mat;
				case ".wav":
				case ".mp3":
					AudioClip clip = new AudioClip();
					clip.name = name;
					clip.length = 2f;
					return clip;
				case ".prefab":
					GameObject prefab = new GameObject(name);
					prefab.active = false;
					return prefab;
			}
			return null;
		}

		/// <summary>
		/// The body is empty here, while Unity unloads assets that nothing references any more.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public static class PlayerPrefs
	{
		private static Dictionary<string, string> s_values = new Dictionary<string, string>();
		private static string s_file;

		public static void Open(string file)
		{
			s_file = file;
			s_values = new Dictionary<string, string>();
			if (file != null && File.Exists(file))
				foreach (string line in File.ReadAllLines(file))
				{
					int tab = line.IndexOf('\t');
					if (tab > 0)
						s_values[line.Substring(0, tab)] = line.Substring(tab + 1);
				}
		}

		public static void Save()
		{
			if (s_file == null)
				return;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in s_values)
				lines.Add(kv.Key + "\t" + kv.Value);
			File.WriteAllLines(s_file, lines);
		}

		public static bool HasKey(string key) { return s_values.ContainsKey(key); }
		public static void DeleteAll() { s_values.Clear(); }
		public static void SetInt(string key, int value) { s_values[key] = value.ToString(); }
		public static void SetFloat(string key, float value) { s_values[key] = value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
		public static void SetString(string key, string value) { s_values[key] = value; }

		public static int GetInt(string key, int defaultValue = 0)
		{
			string v; int i;
			return s_values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			string v; float f;
			return s_values.TryGetValue(key, out v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f) ? f : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string v;
			return s_values.TryGetValue(key, out v) ? v : defaultValue;
		}
	}

	public class WWW
	{
		public static string serverRoot = Path.Combine(AppContext.BaseDirectory, "ConfigServer");

		public string url;
		public string text = string.Empty;
		public string error;
		/// <summary>
		/// The answer is filled in by the constructor, so isDone is true at once, while Unity's WWW
		/// downloads over later frames and is not done until then.
		/// </summary>
		public bool isDone = true;

		public WWW(string url)
		{
			this.url = url;
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				error = "no network";
				return;
			}
			Uri uri = new Uri(url);
			string file = Path.Combine(serverRoot, (uri.Host + uri.AbsolutePath).TrimEnd('/').Replace('/', '_') + ".json");
			if (File.Exists(file))
				text = File.ReadAllText(file);
			else
				error = "404 Not Found";
		}
	}
}

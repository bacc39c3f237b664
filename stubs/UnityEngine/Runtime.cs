// Stand-in for Unity's runtime services the game calls: Time, Application, PlayerPrefs (kept in a file
// under Application.persistentDataPath), Resources (files in the Resources folder beside the program),
// TextAsset, Texture2D, Sprite, Debug, Screen, yield instructions, SystemLanguage and the attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		public static float time;
		public static float deltaTime;
		public static float unscaledTime;
		public static float unscaledDeltaTime;
		public static float fixedTime;
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static int frameCount;

		internal static void reset()
		{
			time = deltaTime = unscaledTime = unscaledDeltaTime = fixedTime = 0f;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
			frameCount = 0;
		}
	}


	public static class Application
	{
		/// <summary>
		/// This is a fixed value here, unlike Unity, which reports the version set in the project's
		/// player settings.
		/// </summary>
		public static string version = "1.0.0";
		public static bool isEditor = false;
		/// <summary>
		/// This is fixed to English here, unlike Unity, which reports the language of the device.
		/// </summary>
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		/// <summary>Whether the game asked to quit; the host reads it, as the program is not ended here.</summary>
		public static bool isQuitRequested;
		static string dataPath;

		public static void Quit()
		{
			isQuitRequested = true;
		}

		/// <summary>A folder beside the program, so each program keeps its own saves.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null)
				{
					dataPath = Path.Combine(AppContext.BaseDirectory, "persistent");
					Directory.CreateDirectory(dataPath);
				}
				return dataPath;
			}
		}
	}

	/// <summary>Key-value settings, written to a file under Application.persistentDataPath on every change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string file { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		static Dictionary<string, string> store
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(file))
					{
						foreach (var line in File.ReadAllLines(file))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0) values[unescape(line.Substring(0, tab))] = unescape(line.Substring(tab + 1));
						}
					}
				}
				return values;
			}
		}
		static string escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else sb.Append(s[i]);
			}
			return sb.ToString();
		}

		public static void Save()
		{
			File.WriteAllLines(file, store.Select(p => escape(p.Key) + "\t" + escape(p.Value)));
		}
		static void set(string key, string value) { store[key] = value; Save(); }

		public static void DeleteKey(string key) { store.Remove(key); Save(); }
		public static void DeleteAll() { store.Clear(); Save(); }
		public static void SetInt(string key, int value) { set(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { set(key, value); }
		public static int GetInt(string key, int defaultValue = 0) { return store.TryGetValue(key, out var v) && int.TryParse(v, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var i) ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return store.TryGetValue(key, out var v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return store.TryGetValue(key, out var v) ? v : defaultValue; }
	}

	public class TextAsset : Object
	{
		readonly string _text;
		public TextAsset(string text) { _text = text; }
		public string text { get { return _text; } }
		public byte[] bytes { get { return Encoding.UTF8.GetBytes(_text); } }
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		/// <summary>In pixels from the rect's bottom-left corner.</summary>
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// This goes straight from 0 to 1 here, unlike Unity, which can report values in between
		/// while an operation runs.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
	}
	public class ResourceRequest : AsyncOperation
	{
		internal Object _asset;
		public Object asset { get { return _asset; } }
	}

	/// <summary>Loads files from the Resources folder beside the program by path without extension.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static string root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			string file = find(path, type);
			if (file == null) return null;
			if (!cache.TryGetValue(file, out var obj))
			{
				obj = read(file);
				if (obj == null) return null;
				obj.name = Path.GetFileNameWithoutExtension(file);
				cache[file] = obj;
			}
			return type.IsInstanceOfType(obj) ? obj : null;
		}
		/// <summary>Completes on the next frame, as a load in the background would.</summary>
		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			var request = new ResourceRequest { _asset = Load<T>(path) };
			DG.Tweening.DOVirtual.DelayedCall(0f, () => request.isDone = true);
			return request;
		}

		static string find(string path, Type type)
		{
			var dir = Path.GetDirectoryName(Path.Combine(root, path));
			if (!Directory.Exists(dir)) return null;
			var name = Path.GetFileName(path);
			return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name).OrderBy(f => f).FirstOrDefault(f => fits(f, type));
		}
		static bool fits(string file, Type type)
		{
			bool png = Path.GetExtension(file).ToLowerInvariant() == ".png";
			if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(Texture)) return png;
			if (type == typeof(TextAsset)) return !png;
			return true;
		}
		static Object read(string file)
		{
			if (Path.GetExtension(file).ToLowerInvariant() == ".png")
			{
				// The size is read from the PNG header: width and height, big-endian, at bytes 16..23.
				var b = File.ReadAllBytes(file);
				int w = b.Length >= 24 ? (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19] : 1;
				int h = b.Length >= 24 ? (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23] : 1;
				var tex = new Texture2D(w, h);
				// Every PNG is given back as a Sprite, so a request for a Texture2D or Texture
				// finds no match in Load and gets null, unlike Unity, which returns the texture.
				return Sprite.Create(tex, new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f));
			}
			return new TextAsset(File.ReadAllText(file));
		}
	}

	public static class Debug
	{
		/// <summary>Everything logged, newest last (the console of the host).</summary>
		public static readonly List<string> logs = new List<string>();
		public static void Log(object message) { logs.Add(Convert.ToString(message)); }
		public static void LogWarning(object message) { logs.Add("Warning: " + message); }
		public static void LogError(object message) { logs.Add("Error: " + message); Console.Error.WriteLine("Error: " + message); }
		public static void LogException(Exception e) { logs.Add("Exception: " + e); Console.Error.WriteLine("Exception: " + e); }
		public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed here, unlike Unity, which reports the size of the actual window or
		/// display.
		/// </summary>
		public static int width = 1080;
		public static int height = 1920;
	}

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
		Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
		Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish,
		Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public class HideInInspector : Attribute { }
	/// <summary>
	/// The bounds are dropped here, unlike Unity, whose RangeAttribute keeps them in its min and
	/// max fields.
	/// </summary>
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	public class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
	public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	public class DisallowMultipleComponent : Attribute { }
	public class ExecuteInEditMode : Attribute { }
}

// Stand-in for the Unity engine: Application, Screen, PlayerPrefs, Resources, assets and the plain components.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum Space { World, Self }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute { internal Type[] types; public RequireComponent(Type a, Type b = null, Type c = null) { types = new[] { a, b, c }; } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

	public static class Application
	{
		public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "engine-standin");
		public static int targetFrameRate = -1;
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>
		/// OpenURL only writes the address to the log here, whereas Unity opens it with the
		/// system's default handler, such as a browser.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
		public static void LoadLevel(int i) => Engine.LoadLevel(i);
		public static AsyncOperation LoadLevelAsync(string n) => Engine.LoadAsync(Engine.SceneIndex(n));
	}

	public static class Screen
	{
		/// <summary>
		/// The size stays fixed at these values until SetResolution changes it, whereas Unity
		/// reports the actual size of the window or display.
		/// </summary>
		public static int width { get; private set; } = 768;
		public static int height { get; private set; } = 1366;
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
	}

	// kept in the file PlayerPrefs.txt under Application.persistentDataPath, written on each change
	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> cache;
		static string file;
		static Dictionary<string, object> D
		{
			get
			{
				var f = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
				if (cache != null && f == file) return cache;
				file = f; cache = new Dictionary<string, object>();
				if (File.Exists(f))
					foreach (var l in File.ReadAllLines(f))
					{
						var p = l.Split('\t');
						if (p.Length != 3) continue;
						string k = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
						cache[k] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
					}
				return cache;
			}
		}
		/// <summary>
		/// Every set writes the whole file at once here, whereas Unity keeps changes in memory
		/// until Save is called or the application quits normally.
		/// </summary>
		static void Set(string k, object v) { D[k] = v; Save(); }
		public static void Save()
		{
			var d = D;
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllLines(file, d.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(kv.Key) + "\t"
				+ Uri.EscapeDataString(kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString())));
		}
		public static void SetInt(string k, int v) => Set(k, v);
		public static void SetFloat(string k, float v) => Set(k, v);
		public static void SetString(string k, string v) => Set(k, v ?? "");
		public static int GetInt(string k, int def = 0) => D.TryGetValue(k, out var v) ? v is int i ? i : v is float f ? (int)f : def : def;
		public static float GetFloat(string k, float def = 0) => D.TryGetValue(k, out var v) ? v is float f ? f : v is int i ? i : def : def;
		public static string GetString(string k, string def = "") => D.TryGetValue(k, out var v) && v is string s ? s : def;
		public static bool HasKey(string k) => D.ContainsKey(k);
		public static void DeleteAll() { D.Clear(); Save(); }
	}

	// a blank asset named after the file, when the Resources folder beside the program has a file of that path
	public static class Resources
	{
		internal static Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
		public static T Load<T>(string path) where T : Object
		{
			var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir) || !Directory.GetFiles(dir).Any(x => Path.GetFileNameWithoutExtension(x) == Path.GetFileName(path))) return null;
			if (!cache.TryGetValue((path, typeof(T)), out var o)) cache[(path, typeof(T))] = o = (Object)Activator.CreateInstance(typeof(T), true);
			o.name = Path.GetFileName(path);
			return (T)o;
		}
	}
	public class AudioClip : Object { }
	public class Texture2D : Object
	{
		public int width, height;
		Texture2D() { }
		public Texture2D(int w, int h) { width = w; height = h; }
		// size from the PNG header (IHDR)
		public bool LoadImage(byte[] b)
		{
			// Only PNG data is accepted here, and only its size is read, whereas Unity also
			// accepts JPG and decodes the pixels.
			if (b == null || b.Length < 24 || b[0] != 0x89 || b[1] != 'P' || b[12] != 'I' || b[13] != 'H') return false;
			width = b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19];
			height = b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23];
			return true;
		}
		internal static Texture2D From(byte[] b) { var t = new Texture2D(8, 8); t.LoadImage(b); return t; }
	}
	public class Sprite : Object
	{
		public Rect rect;
		/// <summary>
		/// The pivot is ignored here, whereas Unity's sprite keeps it.
		/// </summary>
		public static Sprite Create(Texture2D t, Rect r, Vector2 pivot) => new Sprite { rect = r, name = t?.name ?? "" };
	}

	public class Camera : Behaviour
	{
		public static Camera main { get { foreach (var g in Engine.Active()) if (g.tag == "MainCamera" && g.GetComponent<Camera>() is Camera c && c.enabled) return c; return null; } }
		// orthographic, 100 pixels a world unit, centred on the screen
		public Vector3 ScreenToWorldPoint(Vector3 p) { var c = transform.position; return new Vector3(c.x + (p.x - Screen.width / 2f) / 100, c.y + (p.y - Screen.height / 2f) / 100, c.z + p.z); }
		public Vector3 WorldToScreenPoint(Vector3 p) { var c = transform.position; return new Vector3((p.x - c.x) * 100 + Screen.width / 2f, (p.y - c.y) * 100 + Screen.height / 2f, p.z - c.z); }
	}
	public class Renderer : Component { public bool enabled = true; }
	public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; }
	public class Collider2D : Behaviour { }
	public class BoxCollider2D : Collider2D { }
	public class TextMesh : Component { public string text = ""; public Color color = Color.white; }
	public class Animator : Behaviour { }
	public class AudioSource : Behaviour
	{
		public AudioClip clip, lastClip;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Pause or Stop here, whereas in Unity it turns false once a
		/// clip that does not loop has finished.
		/// </summary>
		public void Play() { isPlaying = true; lastClip = clip; }
		public void PlayOneShot(AudioClip c, float volumeScale = 1) => lastClip = c;
		public void Pause() => isPlaying = false;
		public void Stop() => isPlaying = false;
	}
	// alive for its duration after Play
	public class ParticleSystem : Component
	{
		public float duration = 1;
		public bool loop, enableEmission = true;
		double start = double.MinValue;
		bool on;
		public bool isPlaying => on && (loop || Engine.now < start + duration);
		public void Play() => Play(true);
		public void Play(bool withChildren) { foreach (var p in Sys(withChildren)) { p.on = true; p.start = Engine.now; } }
		public void Stop() => Stop(true);
		public void Stop(bool withChildren) { foreach (var p in Sys(withChildren)) p.on = false; }
		public bool IsAlive() => IsAlive(true);
		public bool IsAlive(bool withChildren) => Sys(withChildren).Any(p => p.isPlaying);
		ParticleSystem[] Sys(bool kids) => kids ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour { public Color color = Color.white; }
	public class Image : Graphic { public Sprite sprite; }
}

namespace TMPro
{
	public class TMP_Text : UnityEngine.Behaviour
	{
		public string text = "";
		public UnityEngine.Color color = UnityEngine.Color.white;
	}
	public class TextMeshPro : TMP_Text { }
	public class TextMeshProUGUI : TMP_Text { }
}

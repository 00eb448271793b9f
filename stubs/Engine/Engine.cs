// Stand-in for the Unity engine: the frame loop, lifecycle messages, coroutines, scenes, and the host's Engine API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using DG.Tweening;

namespace UnityEngine
{
	public static class Engine
	{
		public const float step = 0.02f;
		public static List<string> log = new List<string>();
		public static int errors;

		internal static int frame;
		internal static bool building;
		internal static double now => frame * (double)step;
		internal static List<GameObject> objs = new List<GameObject>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal class Inv { public MonoBehaviour o; public string m; public double at; public int f; public bool dead; }
		internal static List<Inv> invokes = new List<Inv>();
		static List<(int f, Action a)> later = new List<(int, Action)>();
		static List<(Object o, double at)> doomed = new List<(Object, double)>();
		static Dictionary<int, (string n, Action b)> scenes = new Dictionary<int, (string, Action)>();
		static int pending = -1, asyncScene;
		static AsyncOperation asyncOp;
		static Dictionary<(Type, string, bool), MethodInfo> mcache = new Dictionary<(Type, string, bool), MethodInfo>();

		public static void Reset()
		{
			foreach (var g in objs) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
			objs.Clear(); routines.Clear(); invokes.Clear(); later.Clear(); doomed.Clear(); scenes.Clear();
			pending = -1; asyncOp = null; frame = 0; building = false;
			log.Clear(); errors = 0;
			PlayerPrefs.cache = null; Resources.cache.Clear();
			Random.InitState(0);
			DOTween.tweens.Clear();
			Screen.SetResolution(768, 1366, true);
			Application.loadedLevelName = "";
		}
		public static void AddScene(int index, string name, Action build) => scenes[index] = (name, build);
		public static GameObject Prefab(string name) => new GameObject(name) { prefab = true };
		public static void Later(Action action) => later.Add((frame, action));
		public static void Wait(float seconds) { for (int i = Math.Max(1, (int)Math.Round(seconds / step)); i > 0; i--) Frame(); }
		public static void Send(string method, object arg)
		{
			foreach (var c in Comps())
				if (!c.destroyed && c.awoken && c.Enabled && c.go.activeInHierarchy)
				{
					var m = M(c.GetType(), method, arg != null);
					if (m != null) Call(c, m, arg);
				}
		}

		public static void Frame()
		{
			frame++;
			if (asyncOp != null)
			{
				// In this stub, LoadAsync progress rises by 0.3 a frame up to 0.9, and the scene
				// loads on the next frame: 0.3, 0.6, 0.9, then loaded with isDone on the fourth
				// Frame. In Unity, progress follows the actual load.
				if (asyncOp.progress < 0.8999f) asyncOp.progress = Math.Min(0.9f, asyncOp.progress + 0.3f);
				else { var a = asyncOp; asyncOp = null; Load(asyncScene); a.progress = 1; a.isDone = true; }
			}
			if (pending >= 0) { int i = pending; pending = -1; Load(i); }
			foreach (var c in Comps())
				if (c.awoken && !c.started && c.onEnabled && c.Enabled && Alive(c))
				{
					c.started = true;
					if (Msg(c, "Start") is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
				}
			// FixedUpdate runs exactly once a frame, after Update. Unity runs it before Update,
			// zero or more times a frame depending on the fixed timestep.
			Phase("Update"); Phase("FixedUpdate");
			for (int i = 0; i < routines.Count; i++)
			{
				var co = routines[i];
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.go.activeInHierarchy) co.done = true;
				else if (co.f < frame && Ready(co)) Step(co);
			}
			routines.RemoveAll(c => c.done);
			for (int i = 0; i < invokes.Count; i++)
			{
				var v = invokes[i];
				if (v.dead || v.f >= frame) continue;
				if (v.o.destroyed) v.dead = true;
				else if (now >= v.at - 1e-6)
				{
					v.dead = true;
					Msg(v.o, v.m);
				}
			}
			invokes.RemoveAll(v => v.dead);
			DOTween.Run();
			var acts = later.FindAll(l => l.f < frame);
			later.RemoveAll(l => l.f < frame);
			foreach (var l in acts) try { l.a(); } catch (Exception e) { Debug.LogException(e); }
			Phase("LateUpdate");
			var due = doomed.FindAll(d => d.at <= now + 1e-6);
			doomed.RemoveAll(d => d.at <= now + 1e-6);
			foreach (var d in due) Kill(d.o);
		}
		static void Phase(string n) { foreach (var c in Comps()) if (c.started && c.Enabled && Alive(c)) Msg(c, n); }
		static bool Alive(Component c) => !c.destroyed && c.go.activeInHierarchy;

		internal static List<GameObject> Active() => objs.FindAll(g => g.live && g.activeInHierarchy);
		internal static List<Component> Comps()
		{
			var l = new List<Component>();
			foreach (var g in Active()) l.AddRange(g.comps);
			return l;
		}

		// cached lookup of a (possibly private, possibly inherited) method taking no argument or one
		internal static MethodInfo M(Type t, string n, bool arg)
		{
			if (mcache.TryGetValue((t, n, arg), out var best)) return best;
			for (var k = t; k != null && k != typeof(Object) && best == null; k = k.BaseType)
				foreach (var m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != n || m.IsGenericMethodDefinition) continue;
					int p = m.GetParameters().Length;
					if (p == (arg ? 1 : 0)) { best = m; break; }
					if (p <= 1 && best == null) best = m;
				}
			return mcache[(t, n, arg)] = best;
		}
		internal static object Call(object o, MethodInfo m, object arg)
		{
			try { return m.Invoke(o, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { arg } : null, null); }
			catch (Exception e) { Debug.LogException(e); return null; }
		}
		internal static object Msg(Component c, string n) { var m = M(c.GetType(), n, false); return m == null ? null : Call(c, m, null); }

		internal static void WakeC(Component c)
		{
			if (c.destroyed || !c.go.activeInHierarchy) return;
			if (!c.awoken) { c.awoken = true; Msg(c, "Awake"); }
			if (!c.onEnabled && c.Enabled && Alive(c)) { c.onEnabled = true; Msg(c, "OnEnable"); }
		}
		internal static void Wake(GameObject root) { foreach (var g in root.Tree()) foreach (var c in g.comps.ToArray()) WakeC(c); }
		static void Sleep(GameObject root)
		{
			foreach (var g in root.Tree())
				if (!g.activeInHierarchy)
					foreach (var c in g.comps.ToArray())
					{
						if (c is MonoBehaviour mb) mb.StopAllCoroutines();
						if (c.onEnabled) { c.onEnabled = false; Msg(c, "OnDisable"); }
					}
		}
		internal static void Changed(GameObject g, bool was)
		{
			if (building || !g.live) return;
			bool on = g.activeInHierarchy;
			if (!was && on) Wake(g); else if (was && !on) Sleep(g);
		}

		internal static Coroutine StartCo(MonoBehaviour o, IEnumerator e)
		{
			if (!o.go.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the the game object '" + o.name + "' is inactive!"); return null; }
			if (e == null) return null;
			var co = new Coroutine { owner = o, e = e };
			routines.Add(co);
			Step(co);
			return co;
		}
		static void Step(Coroutine co)
		{
			co.f = frame;
			bool more;
			try { more = co.e.MoveNext(); }
			catch (Exception x) { Debug.LogException(x); more = false; }
			if (!more)
			{
				// a coroutine waiting for this one goes on in the same frame
				co.done = true;
				foreach (var w0 in routines.FindAll(r => r.wait == co && !r.done && !r.owner.destroyed && r.owner.go.activeInHierarchy)) Step(w0);
				return;
			}
			var w = co.e.Current;
			if (w is WaitForSeconds s) co.until = now + s.seconds - 1e-6;
			else if (w is IEnumerator ie && !(w is CustomYieldInstruction)) w = StartCo(co.owner, ie);
			co.wait = w;
		}
		static bool Ready(Coroutine co)
		{
			try
			{
				switch (co.wait)
				{
					case Coroutine c: return c.done;
					case WaitForSeconds _: return now >= co.until;
					case CustomYieldInstruction y: return !y.keepWaiting;
					case AsyncOperation a: return a.isDone;
					default: return true;
				}
			}
			catch (Exception e) { Debug.LogException(e); co.done = true; return false; }
		}

		internal static void Doom(Object o, float t) { if (!Object.Dead(o)) doomed.Add((o, now + t)); }
		internal static void Kill(Object o)
		{
			if (Object.Dead(o)) return;
			if (o is GameObject g)
			{
				var tree = g.Tree();
				if (g.live && g.activeInHierarchy)
					foreach (var x in tree) foreach (var c in x.comps.ToArray()) if (c.onEnabled) { c.onEnabled = false; Msg(c, "OnDisable"); }
				foreach (var x in tree) foreach (var c in x.comps.ToArray()) if (c.awoken) Msg(c, "OnDestroy");
				g.transform.p?.kids.Remove(g.transform);
				foreach (var x in tree) { x.destroyed = true; foreach (var c in x.comps) c.destroyed = true; }
				objs.RemoveAll(x => x.destroyed);
			}
			else if (o is Component c)
			{
				// Destroying a Transform is ignored silently here, whereas Unity refuses it and
				// logs an error.
				if (c is Transform) return;
				if (c.onEnabled) { c.onEnabled = false; Msg(c, "OnDisable"); }
				if (c.awoken) Msg(c, "OnDestroy");
				c.go.comps.Remove(c);
				c.destroyed = true;
			}
			else o.destroyed = true;
		}

		internal static void LoadLevel(int i) { pending = i; }
		internal static int SceneIndex(string n) { foreach (var s in scenes) if (s.Value.n == n) return s.Key; return -1; }
		internal static AsyncOperation LoadAsync(int i) { asyncScene = i; return asyncOp = new AsyncOperation(); }
		static void Load(int i)
		{
			if (!scenes.TryGetValue(i, out var s)) { Debug.LogError("Scene with build index " + i + " couldn't be loaded"); return; }
			foreach (var g in objs.FindAll(x => x.live && x.transform.p is null)) Kill(g);
			Application.loadedLevelName = s.n;
			building = true;
			try { s.b(); } catch (Exception e) { Debug.LogException(e); } finally { building = false; }
			foreach (var g in objs.ToArray()) if (g.live && g.activeInHierarchy) foreach (var c in g.comps.ToArray()) WakeC(c);
		}

		internal static void Print(string s, bool err)
		{
			log.Add(s);
			if (err) errors++;
			Console.WriteLine(err ? "ERROR " + s : s);
		}
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner; internal IEnumerator e; internal object wait; internal double until; internal bool done; internal int f;
	}
	public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float s) { seconds = s; } }
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public static class Time
	{
		/// <summary>
		/// deltaTime is fixed at 0.02, and time is the frame count times 0.02; in Unity both follow
		/// real elapsed time. For example, a coroutine yielding WaitForSeconds(1) resumes exactly
		/// 50 Frame calls later.
		/// </summary>
		public static float deltaTime => Engine.step;
		public static float fixedDeltaTime => Engine.step;
		public static float time => (float)Engine.now;
	}

	public static class Debug
	{
		public static void Log(object m) => Engine.Print(m?.ToString() ?? "Null", false);
		public static void LogError(object m) => Engine.Print(m?.ToString() ?? "Null", true);
		public static void LogException(Exception e)
		{
			Engine.Print(e.GetType().Name + ": " + e.Message, true);
			Console.Error.WriteLine(e.StackTrace);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager { }
}

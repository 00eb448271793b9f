// Stand-in for DOTween (DG.Tweening): tweens advanced by the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public enum Ease { Unset, Linear, InSine, InQuad, OutQuad, InExpo }

	public class Tween
	{
		internal object target;
		internal float dur, delay;
		internal double t;
		internal Ease ease = Ease.OutQuad;
		internal int loops = 1, f;
		internal bool started, raw, complete, killed;
		internal Action init;
		internal Action<float> set;
		internal TweenCallback onStart, onComplete, onKill;

		internal void Apply(float x)
		{
			if (!raw) x = E(ease, x);
			try { set(x); } catch (Exception e) { Debug.LogException(e); killed = true; }
		}
		internal void Finish()
		{
			if (!started) { started = true; Do(init); }
			Apply(1);
			complete = true;
			Do(onComplete);
			Kill(false);
		}
		internal void Kill(bool done)
		{
			if (killed) return;
			if (done && !complete) { Finish(); return; }
			killed = true;
			Do(onKill);
		}
		internal static void Do(Action a) { try { a?.Invoke(); } catch (Exception e) { Debug.LogException(e); } }
		internal static void Do(TweenCallback a) { try { a?.Invoke(); } catch (Exception e) { Debug.LogException(e); } }
		static float E(Ease e, float x)
		{
			float y = 1 - x;
			switch (e)
			{
				case Ease.Linear: return x;
				case Ease.InSine: return 1 - Mathf.Cos(x * Mathf.PI / 2);
				case Ease.InQuad: return x * x;
				case Ease.InExpo: return x <= 0 ? 0 : Mathf.Pow(2, 10 * x - 10);
				default: return 1 - y * y;
			}
		}
	}
	public class Tweener : Tween { }

	class TweenWait : CustomYieldInstruction
	{
		readonly Tween t;
		public TweenWait(Tween t) { this.t = t; }
		public override bool keepWaiting => !t.complete && !t.killed;
	}

	public static class DOTween
	{
		internal static List<Tween> tweens = new List<Tween>();
		internal static int Kill(object target, bool complete = false)
		{
			var l = tweens.FindAll(t => !t.killed && ReferenceEquals(t.target, target));
			foreach (var t in l) t.Kill(complete);
			return l.Count;
		}
		internal static Tweener Add(object target, float dur, Action init, Action<float> set, bool raw = false)
		{
			var t = new Tweener { target = target, dur = dur, init = init, set = set, raw = raw, f = Engine.frame };
			tweens.Add(t);
			return t;
		}
		// one frame: a tween made during this frame (or between frames) starts moving on the next one
		internal static void Run()
		{
			foreach (var t in tweens.ToArray())
			{
				if (t.killed || t.f >= Engine.frame) continue;
				if (t.target is UnityEngine.Object o && !o) { t.killed = true; continue; }
				t.t += Engine.step;
				if (t.t < t.delay - 1e-5) continue;
				if (!t.started) { t.started = true; Tween.Do(t.init); Tween.Do(t.onStart); if (t.killed) continue; }
				double p = t.dur <= 0 ? Math.Max(t.loops, 1) : Math.Max(0, t.t - t.delay) / t.dur;
				if (t.loops > 0 && p >= t.loops - 1e-5) t.Finish();
				else
				{
					t.Apply((float)(p - Math.Floor(p)));
				}
			}
			tweens.RemoveAll(t => t.killed);
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetDelay<T>(this T t, float d) where T : Tween { t.delay = d; return t; }
		public static T SetEase<T>(this T t, Ease e) where T : Tween { t.ease = e == Ease.Unset ? Ease.OutQuad : e; return t; }
		public static T SetLoops<T>(this T t, int n) where T : Tween { t.loops = n == 0 ? 1 : n; return t; }
		public static T OnStart<T>(this T t, TweenCallback c) where T : Tween { t.onStart = c; return t; }
		public static T OnComplete<T>(this T t, TweenCallback c) where T : Tween { t.onComplete = c; return t; }
		public static T OnKill<T>(this T t, TweenCallback c) where T : Tween { t.onKill = c; return t; }
	}

	public static class TweenExtensions
	{
		public static CustomYieldInstruction WaitForCompletion(this Tween t) => new TweenWait(t);
	}

	public static class ShortcutExtensions
	{
		static Tweener V(object tg, float d, Func<Vector3> get, Action<Vector3> set, Vector3 end) { Vector3 a = default; return DOTween.Add(tg, d, () => a = get(), x => set(Vector3.LerpUnclamped(a, end, x))); }
		internal static Tweener F(object tg, float d, Func<float> get, Action<float> set, float end) { float a = 0; return DOTween.Add(tg, d, () => a = get(), x => set(a + (end - a) * x)); }
		/// <summary>
		/// snapping is ignored here, whereas DOTween rounds the values to whole numbers when it is
		/// true.
		/// </summary>
		public static Tweener DOLocalMove(this Transform t, Vector3 v, float d, bool snapping = false) => V(t, d, () => t.localPosition, p => t.localPosition = p, v);
		public static Tweener DOLocalMoveX(this Transform t, float v, float d, bool snapping = false) => F(t, d, () => t.localPosition.x, x => t.localPosition.x = x, v);
		public static Tweener DOLocalMoveY(this Transform t, float v, float d, bool snapping = false) => F(t, d, () => t.localPosition.y, y => t.localPosition.y = y, v);
		public static Tweener DOLocalMoveZ(this Transform t, float v, float d, bool snapping = false) => F(t, d, () => t.localPosition.z, z => t.localPosition.z = z, v);
		public static Tweener DOScale(this Transform t, Vector3 v, float d) => V(t, d, () => t.localScale, s => t.localScale = s, v);
		public static Tweener DOLocalRotate(this Transform t, Vector3 e, float d)
		{
			Quaternion a = default, b = Quaternion.Euler(e);
			return DOTween.Add(t, d, () => a = t.localRotation, x => t.localRotation = x == 1 ? b : Quaternion.SlerpUnclamped(a, b, x));
		}
		// punch and shake end where they started
		public static Tweener DOPunchScale(this Transform t, Vector3 punch, float d, int vibrato = 10, float elasticity = 1) => Punch(t, d, () => t.localScale, s => t.localScale = s, punch, vibrato);
		static Tweener Punch(Transform t, float d, Func<Vector3> get, Action<Vector3> set, Vector3 punch, int vib)
		{
			Vector3 a = default;
			return DOTween.Add(t, d, () => a = get(), x => set(a + punch * (Mathf.Sin(x * Mathf.PI * Math.Max(1, vib)) * (1 - x))), true);
		}
		/// <summary>
		/// randomness, snapping and fadeOut are ignored here: the shake follows fixed sine waves
		/// and always fades out, whereas DOTween picks random directions and fades only when
		/// fadeOut is true.
		/// </summary>
		public static Tweener DOShakePosition(this Transform t, float d, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
		{
			Vector3 a = default, s = new Vector3(strength, strength, 0);
			return DOTween.Add(t, d, () => a = t.localPosition, x =>
			{
				float k = 1 - x, w = x * Math.Max(1, vibrato) * 6.2832f;
				t.localPosition = a + new Vector3(s.x * k * Mathf.Sin(w * 1.3f), s.y * k * Mathf.Sin(w), s.z * k * Mathf.Sin(w * 0.7f));
			}, true);
		}
		public static Tweener DOFade(this SpriteRenderer r, float v, float d) => F(r, d, () => r.color.a, x => r.color.a = x, v);
		public static int DOKill(this Component c, bool complete = false) => DOTween.Kill(c, complete);
	}

	public static class ShortcutExtensionsTMPText
	{
		public static Tweener DOFade(this TMPro.TMP_Text t, float v, float d) => ShortcutExtensions.F(t, d, () => t.color.a, x => t.color.a = x, v);
	}
}

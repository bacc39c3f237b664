// Stand-in for DOTween (DG.Tweening), written from the game's calls: tweens that really interpolate
// their target over the engine's frames with their ease, loops, relative ends, delays and callbacks;
// DOVirtual.DelayedCall; and DOTweenPath moving its object along its waypoints.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	public enum Ease
	{
		Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
		InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc,
		InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce,
		Flash, InFlash, OutFlash, InOutFlash
	}

	public enum LoopType { Restart, Yoyo, Incremental }

	public abstract class Tween
	{
		public float timeScale = 1f;
		public object target;
		internal float duration, elapsed;
		internal int loops = 1, completedLoops;
		internal LoopType loopType;
		internal Ease ease = DOTween.defaultEaseType;
		internal bool isRelative, ignoreTimeScale, started, killed;
		internal TweenCallback onComplete;

		internal abstract void startup();
		internal abstract void apply(float position, int loop);


		/// <summary>Stops the tween; with complete, it first jumps to its end and calls OnComplete.</summary>
		public void Kill(bool complete = false)
		{
			if (killed) return;
			if (complete)
			{
				if (!started) { started = true; startup(); }
				apply(1f, loops < 0 ? completedLoops : loops - 1);
			}
			killed = true;
			DOTween.tweens.Remove(this);
			if (complete) onComplete?.Invoke();
		}

		internal void update(float dt, float unscaledDt)
		{
			if (killed) return;
			if (target is UnityEngine.Object o && !o) { Kill(); return; }
			float d = (ignoreTimeScale ? unscaledDt : dt) * timeScale;
			if (!started)
			{
				started = true;
				startup();
			}
			elapsed += d;
			while (!killed)
			{
				if (duration > 0f && elapsed < duration)
				{
					apply(Easing.evaluate(ease, elapsed / duration), completedLoops);
					return;
				}
				apply(1f, completedLoops);
				if (loops >= 0 && completedLoops + 1 >= loops)
				{
					killed = true;
					DOTween.tweens.Remove(this);
					onComplete?.Invoke();
					return;
				}
				completedLoops++;
				elapsed = duration > 0f ? elapsed - duration : 0f;
				if (duration <= 0f) return;
			}
		}
	}

	public abstract class Tweener : Tween { }

	/// <summary>A tween of one value between its start (read when it starts) and its end.</summary>
	public class TweenerCore<T> : Tweener
	{
		readonly DOGetter<T> getter;
		readonly DOSetter<T> setter;
		readonly Func<T, T, float, T> lerp;
		readonly Func<T, T, T> add;
		readonly T endValue;
		T from, to;

		internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
		{
			this.getter = getter;
			this.setter = setter;
			this.endValue = endValue;
			this.duration = duration;
			this.lerp = lerp;
			this.add = add;
		}

		internal override void startup()
		{
			from = getter();
			to = isRelative ? add(from, endValue) : endValue;
		}

		internal override void apply(float position, int loop)
		{
			switch (loopType)
			{
				case LoopType.Yoyo:
					setter(lerp(from, to, loop % 2 == 0 ? position : 1f - position));
					break;
				case LoopType.Incremental:
					// Each loop starts where the last ended (the interpolation is unclamped).
					setter(lerp(from, to, loop + position));
					break;
				default:
					setter(lerp(from, to, position));
					break;
			}
		}
	}

	/// <summary>A tween that only waits (DOVirtual.DelayedCall).</summary>
	public class Sequence : Tween
	{
		internal override void startup() { }
		internal override void apply(float position, int loop) { }
	}

	public static class DOTween
	{
		public static Ease defaultEaseType = Ease.OutQuad;
		internal static readonly List<Tween> tweens = new List<Tween>();

		static DOTween()
		{
			EngineHost.onUpdate += (dt, udt) => { foreach (var t in tweens.ToArray()) t.update(dt, udt); };
			EngineHost.onReset += () => tweens.Clear();
		}

		internal static T add<T>(T tween) where T : Tween
		{
			tweens.Add(tween);
			return tween;
		}

		public static TweenerCore<float> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return add(new TweenerCore<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b));
		}
		public static TweenerCore<Vector2> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
		{
			return add(new TweenerCore<Vector2>(getter, setter, endValue, duration, Vector2.LerpUnclamped, (a, b) => a + b));
		}
		public static TweenerCore<Vector3> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return add(new TweenerCore<Vector3>(getter, setter, endValue, duration, Vector3.LerpUnclamped, (a, b) => a + b));
		}
		public static TweenerCore<Color> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			return add(new TweenerCore<Color>(getter, setter, endValue, duration,
				(a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t),
				(a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a)));
		}

		/// <summary>
		/// Tweens are matched here only by their target, unlike DOTween, whose Kill(targetOrId)
		/// also matches tweens whose id equals the argument.
		/// </summary>
		public static int Kill(object target, bool complete = false)
		{
			var found = tweens.Where(t => Equals(t.target, target)).ToArray();
			foreach (var t in found) t.Kill(complete);
			return found.Length;
		}
	}

	public static class DOVirtual
	{
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			var s = DOTween.add(new Sequence { duration = delay, ignoreTimeScale = ignoreTimeScale, ease = Ease.Linear });
			s.onComplete = callback;
			return s;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops == 0 ? 1 : loops; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t; }
		public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.isRelative = isRelative; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
	}

	public static class ShortcutExtensions
	{
		static T on<T>(T tween, object target) where T : Tween { tween.target = target; return tween; }

		public static int DOKill(this Component target, bool complete = false) { return DOTween.Kill(target, complete); }

		public static TweenerCore<float> DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return on(DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration), target);
		}
		public static TweenerCore<Color> DOFade(this Graphic target, float endValue, float duration)
		{
			// Here the end colour keeps the red, green and blue read when the tween is made, and
			// every frame sets all four channels. DOTween's DOFade changes only the alpha.
			return on(DOTween.To(() => target.color, x => target.color = x, new Color(target.color.r, target.color.g, target.color.b, endValue), duration), target);
		}
		/// <summary>
		/// The snapping argument is ignored here and in DOAnchorMin, DOAnchorMax and DOMoveY,
		/// unlike DOTween, which rounds the tweened values to whole numbers when snapping is true.
		/// </summary>
		public static TweenerCore<Vector2> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return on(DOTween.To(() => target.anchoredPosition, x => target.anchoredPosition = x, endValue, duration), target);
		}
		public static TweenerCore<Vector2> DOAnchorMin(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return on(DOTween.To(() => target.anchorMin, x => target.anchorMin = x, endValue, duration), target);
		}
		public static TweenerCore<Vector2> DOAnchorMax(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return on(DOTween.To(() => target.anchorMax, x => target.anchorMax = x, endValue, duration), target);
		}
		public static TweenerCore<float> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return on(DOTween.To(() => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration), target);
		}
		public static TweenerCore<Vector3> DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return on(DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration), target);
		}
		public static TweenerCore<Vector3> DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}
		public static TweenerCore<Vector3> DOPath(this Transform target, Vector3[] path, float duration)
		{
			// The position along the polyline is tweened as a distance from 0 to 1 (in x).
			var points = new List<Vector3> { target.position };
			points.AddRange(path);
			float total = 0f;
			for (int i = 1; i < points.Count; i++) total += Vector3.Distance(points[i - 1], points[i]);
			var progress = Vector3.zero;
			return on(DOTween.To(() => progress, p =>
			{
				progress = p;
				float d = p.x * total;
				for (int i = 1; i < points.Count; i++)
				{
					float seg = Vector3.Distance(points[i - 1], points[i]);
					if (d <= seg || i == points.Count - 1)
					{
						target.position = Vector3.LerpUnclamped(points[i - 1], points[i], seg <= 0f ? 1f : d / seg);
						return;
					}
					d -= seg;
				}
			}, Vector3.right, duration), target);
		}
	}

	/// <summary>The path component: builds its path tween in Awake from its waypoints.</summary>
	public class DOTweenPath : MonoBehaviour
	{
		public float duration = 1f;
		public Ease easeType = Ease.OutQuad;
		public int loops = 1;
		public LoopType loopType = LoopType.Restart;
		public List<Vector3> wps = new List<Vector3>();
		public Tween tween;

		void Awake()
		{
			tween = transform.DOPath(wps.ToArray(), duration).SetEase(easeType).SetLoops(loops, loopType);
		}
		void OnDestroy()
		{
			if (tween != null) tween.Kill();
		}
	}

	static class Easing
	{
		const float back = 1.70158f;

		internal static float evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Unset: return evaluate(DOTween.defaultEaseType == Ease.Unset ? Ease.OutQuad : DOTween.defaultEaseType, t);
				case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
				case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
				case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
				case Ease.InQuad: return inPow(t, 2);
				case Ease.OutQuad: return outPow(t, 2);
				case Ease.InOutQuad: return inOutPow(t, 2);
				case Ease.InCubic: return inPow(t, 3);
				case Ease.OutCubic: return outPow(t, 3);
				case Ease.InOutCubic: return inOutPow(t, 3);
				case Ease.InQuart: return inPow(t, 4);
				case Ease.OutQuart: return outPow(t, 4);
				case Ease.InOutQuart: return inOutPow(t, 4);
				case Ease.InQuint: return inPow(t, 5);
				case Ease.OutQuint: return outPow(t, 5);
				case Ease.InOutQuint: return inOutPow(t, 5);
				case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * t - 10);
				case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
				case Ease.InOutExpo:
					if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
					return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : (2f - (float)Math.Pow(2, -20 * t + 10)) / 2f;
				case Ease.InCirc: return 1f - (float)Math.Sqrt(1 - t * t);
				case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
				case Ease.InOutCirc:
					return t < 0.5f ? (1f - (float)Math.Sqrt(1 - 4 * t * t)) / 2f : ((float)Math.Sqrt(1 - Math.Pow(-2 * t + 2, 2)) + 1f) / 2f;
				case Ease.InBack: return (back + 1f) * t * t * t - back * t * t;
				case Ease.OutBack: return 1f + (back + 1f) * (float)Math.Pow(t - 1, 3) + back * (float)Math.Pow(t - 1, 2);
				case Ease.InOutBack:
				{
					float c = back * 1.525f;
					return t < 0.5f
						? (float)(Math.Pow(2 * t, 2) * ((c + 1) * 2 * t - c)) / 2f
						: (float)(Math.Pow(2 * t - 2, 2) * ((c + 1) * (t * 2 - 2) + c) + 2) / 2f;
				}
				case Ease.InElastic:
					if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
					return -(float)(Math.Pow(2, 10 * t - 10) * Math.Sin((t * 10 - 10.75) * (2 * Math.PI / 3)));
				case Ease.OutElastic:
					if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
					return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI / 3))) + 1f;
				case Ease.InOutElastic:
					if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
					return t < 0.5f
						? -(float)(Math.Pow(2, 20 * t - 10) * Math.Sin((20 * t - 11.125) * (2 * Math.PI / 4.5))) / 2f
						: (float)(Math.Pow(2, -20 * t + 10) * Math.Sin((20 * t - 11.125) * (2 * Math.PI / 4.5))) / 2f + 1f;
				case Ease.InBounce: return 1f - outBounce(1f - t);
				case Ease.OutBounce: return outBounce(t);
				case Ease.InOutBounce: return t < 0.5f ? (1f - outBounce(1f - 2 * t)) / 2f : (1f + outBounce(2 * t - 1)) / 2f;
				// Flash, InFlash, OutFlash and InOutFlash also land here and run linearly in this
				// stub, unlike DOTween, which makes them flash back and forth.
				default: return t;
			}
		}

		static float inPow(float t, int n) { return (float)Math.Pow(t, n); }
		static float outPow(float t, int n) { return 1f - (float)Math.Pow(1 - t, n); }
		static float inOutPow(float t, int n) { return t < 0.5f ? (float)(Math.Pow(2, n - 1) * Math.Pow(t, n)) : 1f - (float)Math.Pow(-2 * t + 2, n) / 2f; }

		static float outBounce(float t)
		{
			const float n = 7.5625f, d = 2.75f;
			if (t < 1f / d) return n * t * t;
			if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
			if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
			t -= 2.625f / d;
			return n * t * t + 0.984375f;
		}
	}
}

// Stand-in for DOTween (DG.Tweening): a small working tween engine with the members the game
// calls. Tweens start on the next frame and are advanced every frame by a hidden kept-alive
// component; easing, delays, loops, relative values, callbacks and sequences work as the game
// expects, and blendable tweens add their change on top of other tweens.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening {
	/// <summary>
	/// Only a few of DOTween's eases exist here, and Unset falls through to the OutQuad curve in
	/// Eased.
	/// </summary>
	public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InCubic, InExpo, OutExpo, InBack, OutBack, OutElastic }
	public enum LoopType { Restart, Yoyo }
	public enum LogBehaviour { Default, Verbose, ErrorsOnly }

	public delegate void TweenCallback();
	public delegate float EaseFunction(float time, float duration, float overshootOrAmplitude, float period);

	public abstract class Tween {
		internal float duration, delay, overshoot = 1.70158f;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal EaseFunction customEase;
		internal bool relative, killed, backwards, nested, started, completed;
		internal TweenCallback onComplete;
		internal object target;
		float waited, elapsed;
		int lastLoop;

		internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

		/// <summary>Reads the start value; runs the first time the tween is applied.</summary>
		internal abstract void Startup();
		/// <summary>Applies the eased fraction (0 to 1) of one loop.</summary>
		internal abstract void Apply(float fraction);

		/// <summary>Moves the tween to a position within its loops; true once it is at the end.</summary>
		internal bool Goto(float position) {
			if (!started) {
				started = true;
				Startup();
			}
			bool end = position >= FullDuration;
			if (end) position = FullDuration;
			int loop = duration <= 0 ? Math.Max(loops, 1) - 1 : Math.Min((int)(position / duration), loops < 0 ? int.MaxValue : loops - 1);
			float local = duration <= 0 ? 1f : Math.Min(1f, (position - loop * duration) / duration);
			if (loop > lastLoop) Apply(Eased(loopType == LoopType.Yoyo && lastLoop % 2 == 1 ? 0f : 1f));
			lastLoop = loop;
			if (loopType == LoopType.Yoyo && loop % 2 == 1) local = 1f - local;
			Apply(Eased(local));
			return end;
		}

		float Eased(float t) {
			if (customEase != null) return customEase(t * duration, duration, overshoot, 0f);
			const float c4 = 2f * (float)Math.PI / 3f;
			switch (ease) {
				case Ease.Linear: return t;
				case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
				case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
				case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
				case Ease.InQuad: return t * t;
				case Ease.InCubic: return t * t * t;
				case Ease.InExpo: return t == 0 ? 0 : (float)Math.Pow(2, 10 * t - 10);
				case Ease.OutExpo: return t == 1 ? 1 : 1f - (float)Math.Pow(2, -10 * t);
				case Ease.InBack: return (overshoot + 1) * t * t * t - overshoot * t * t;
				case Ease.OutBack: return 1 + (overshoot + 1) * (t - 1) * (t - 1) * (t - 1) + overshoot * (t - 1) * (t - 1);
				case Ease.OutElastic: return t == 0 || t == 1 ? t : (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * c4) + 1);
				default: return 1f - (1f - t) * (1f - t);
			}
		}

		/// <summary>One frame for a tween that runs on its own.</summary>
		internal void Tick(float dt) {
			if (waited < delay) {
				waited += dt;
				if (waited < delay) return;
				dt = waited - delay;
			}
			elapsed += backwards ? -dt : dt;
			if (backwards && elapsed <= 0) {
				Goto(0);
				killed = true;
			} else if (Goto(elapsed)) {
				Complete();
			}
		}

		internal void Complete() {
			if (completed) return;
			completed = killed = true;
			onComplete?.Invoke();
		}
	}

	public class Tweener : Tween {
		internal Action startup;
		internal Action<float> apply;
		internal override void Startup() => startup();
		internal override void Apply(float fraction) => apply(fraction);
	}

	public class Sequence : Tween {
		readonly List<(float at, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();
		internal float lastStart;
		float applied = -1f;

		internal Sequence() { ease = Ease.Linear; }

		internal override void Startup() { }

		/// <summary>
		/// Moves every nested tween to its own position; a new loop, or playing backwards, plays them
		/// again. Callbacks fire when the position passes them going forward.
		/// </summary>
		internal override void Apply(float fraction) {
			float position = fraction * duration;
			if (position < applied) {
				foreach (var item in items) {
					if (item.tween != null) item.tween.killed = item.tween.completed = false;
				}
			}
			foreach (var item in items.OrderBy(i => i.at).ToList()) {
				if (item.callback != null) {
					if (item.at <= position && item.at > applied || item.at == 0 && applied < 0) item.callback();
				} else if (!item.tween.killed && (item.at <= position || item.tween.started)) {
					if (item.tween.Goto(Math.Max(0, position - item.at)) && position > applied) item.tween.Complete();
				}
			}
			applied = position;
		}

		internal Sequence Add(float at, Tween tween, TweenCallback callback) {
			if (tween != null) {
				tween.nested = true;
				lastStart = at;
			}
			items.Add((at, tween, callback));
			duration = Math.Max(duration, at + (tween == null ? 0 : tween.FullDuration));
			return this;
		}
	}

	public static class DOTween {
		static readonly List<Tween> tweens = new List<Tween>();
		static GameObject updater;

		/// <summary>
		/// Every argument is ignored in this stub, whereas DOTween's Init applies them as the
		/// global recycling, safe-mode and logging settings.
		/// </summary>
		public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) { }

		public static Sequence Sequence() => Register(new Sequence(), null);

		public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration) =>
			Make(null, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
		public static Tweener To(Func<int> getter, Action<int> setter, int endValue, float duration) =>
			Make(null, getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * t), (a, b) => a + b);
		public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) =>
			Make(null, getter, setter, endValue, duration, Vector3.LerpUnclamped, (a, b) => a + b);
		public static Tweener To(Func<Color> getter, Action<Color> setter, Color endValue, float duration) =>
			Make(null, getter, setter, endValue, duration, Color.LerpUnclamped, (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a));

		internal static Tweener Custom(object target, float duration, Action startup, Action<float> apply) =>
			Register(new Tweener { duration = duration, startup = startup, apply = apply }, target);

		internal static Tweener Make<T>(object target, Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add) {
			T from = default, to = endValue;
			Tweener tween = null;
			tween = Custom(target, duration, () => {
				from = getter();
				if (tween.relative) to = add(from, endValue);
			}, f => setter(lerp(from, to, f)));
			return tween;
		}

		/// <summary>Adds by times the eased fraction, as a change on top of whatever else moves the value.</summary>
		internal static Tweener MakeBy(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 by, float duration) {
			Vector3 done = Vector3.zero;
			return Custom(target, duration, () => done = Vector3.zero, f => {
				setter(getter() + by * f - done);
				done = by * f;
			});
		}

		static T Register<T>(T tween, object target) where T : Tween {
			if (!updater) {
				tweens.Clear();
				updater = new GameObject("[DOTween]");
				updater.AddComponent<DOTweenUpdater>();
				UnityEngine.Object.DontDestroyOnLoad(updater);
			}
			tween.target = target;
			tweens.Add(tween);
			return tween;
		}

		/// <summary>Tweens on destroyed targets are dropped; errors are printed and the frame goes on.</summary>
		internal static void Tick() {
			foreach (Tween t in tweens.ToList()) {
				if (t.killed || t.nested) continue;
				if (t.target is UnityEngine.Object o && !o) {
					t.killed = true;
					continue;
				}
				try {
					t.Tick(Time.deltaTime);
				} catch (Exception e) {
					t.killed = true;
					Debug.Log(e.ToString());
				}
			}
			tweens.RemoveAll(t => t.killed || t.nested);
		}

		class DOTweenUpdater : MonoBehaviour {
			void Update() => Tick();
		}

	}

	public static class TweenSettingsExtensions {
		public static T SetEase<T>(this T t, Ease ease) where T : Tween {
			t.ease = ease;
			t.customEase = null;
			return t;
		}

		public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween {
			t.overshoot = overshoot;
			return t.SetEase(ease);
		}

		public static T SetEase<T>(this T t, EaseFunction customEase) where T : Tween {
			t.customEase = customEase;
			return t;
		}

		/// <summary>-1 loops forever.</summary>
		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween {
			t.loops = loops == 0 ? 1 : loops;
			t.loopType = loopType;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween {
			t.delay = delay;
			return t;
		}

		public static T SetRelative<T>(this T t) where T : Tween {
			t.relative = true;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween {
			t.onComplete = action;
			return t;
		}

		public static Sequence Append(this Sequence s, Tween t) => s.Add(s.duration, t, null);
		public static Sequence Join(this Sequence s, Tween t) => s.Add(s.lastStart, t, null);
		public static Sequence Insert(this Sequence s, float atPosition, Tween t) => s.Add(atPosition, t, null);
		public static Sequence AppendCallback(this Sequence s, TweenCallback callback) => s.Add(s.duration, null, callback);
		public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback) => s.Add(atPosition, null, callback);
	}

	/// <summary>Every one of these does nothing on a null tween.</summary>
	public static class TweenExtensions {
		public static void Kill(this Tween t, bool complete = false) {
			if (t == null || t.killed) return;
			if (complete) {
				t.Goto(t.FullDuration);
				t.Complete();
			}
			t.killed = true;
		}

		public static void Flip(this Tween t) {
			if (t != null) t.backwards = !t.backwards;
		}

		public static float Duration(this Tween t, bool includeLoops = true) => t == null ? 0 : includeLoops ? t.FullDuration : t.duration;
	}

	public static class ShortcutExtensions {
		static Tweener V3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float d) =>
			DOTween.Make(target, get, set, end, d, Vector3.LerpUnclamped, (a, b) => a + b);
		static Tweener F(object target, Func<float> get, Action<float> set, float end, float d) =>
			DOTween.Make(target, get, set, end, d, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
		static Tweener C(object target, Func<Color> get, Action<Color> set, Color end, float d) =>
			DOTween.Make(target, get, set, end, d, Color.LerpUnclamped, (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a));

		public static Tweener DOMove(this Transform t, Vector3 end, float d) => V3(t, () => t.position, v => t.position = v, end, d);
		public static Tweener DOMoveX(this Transform t, float end, float d) => F(t, () => t.position.x, x => t.position = new Vector3(x, t.position.y, t.position.z), end, d);
		public static Tweener DOMoveY(this Transform t, float end, float d) => F(t, () => t.position.y, y => t.position = new Vector3(t.position.x, y, t.position.z), end, d);
		public static Tweener DOLocalMove(this Transform t, Vector3 end, float d) => V3(t, () => t.localPosition, v => t.localPosition = v, end, d);
		public static Tweener DOLocalMoveY(this Transform t, float end, float d) => F(t, () => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), end, d);
		public static Tweener DOScale(this Transform t, Vector3 end, float d) => V3(t, () => t.localScale, v => t.localScale = v, end, d);
		public static Tweener DOScale(this Transform t, float end, float d) => t.DOScale(new Vector3(end, end, end), d);
		public static Tweener DOScaleY(this Transform t, float end, float d) => F(t, () => t.localScale.y, y => t.localScale = new Vector3(t.localScale.x, y, t.localScale.z), end, d);

		/// <summary>Turns each axis the short way round.</summary>
		public static Tweener DORotate(this Transform t, Vector3 end, float d) {
			Vector3 from = Vector3.zero, to = end;
			return DOTween.Custom(t, d, () => {
				from = t.eulerAngles;
				to = new Vector3(Near(from.x, end.x), Near(from.y, end.y), Near(from.z, end.z));
			}, f => t.eulerAngles = Vector3.LerpUnclamped(from, to, f));
		}

		static float Near(float from, float to) => from + (((to - from) % 360f + 540f) % 360f - 180f);

		public static Tweener DOBlendableMoveBy(this Transform t, Vector3 by, float d) => DOTween.MakeBy(t, () => t.position, v => t.position = v, by, d);
		public static Tweener DOBlendableLocalMoveBy(this Transform t, Vector3 by, float d) => DOTween.MakeBy(t, () => t.localPosition, v => t.localPosition = v, by, d);
		public static Tweener DOBlendableScaleBy(this Transform t, Vector3 by, float d) => DOTween.MakeBy(t, () => t.localScale, v => t.localScale = v, by, d);
		public static Tweener DOBlendableRotateBy(this Transform t, Vector3 by, float d) {
			Vector3 done = Vector3.zero;
			return DOTween.MakeBy(t, () => done, v => {
				t.rotation = Quaternion.Euler(v - done) * t.rotation;
				done = v;
			}, by, d);
		}

		/// <summary>Random offsets within strength around the start, fading out, ending at the start.</summary>
		public static Tweener DOShakePosition(this Transform t, float d, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true) {
			// The vibrato, randomness and snapping arguments are ignored, and the z strength never
			// applies because each frame takes a fresh random x and y offset, whereas DOTween uses
			// all of these to build its shake.
			Vector3 start = Vector3.zero;
			return DOTween.Custom(t, d, () => start = t.localPosition, f => {
				float amount = f >= 1 ? 0 : fadeOut ? 1 - f : 1;
				t.localPosition = start + Vector3.Scale(strength, new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0)) * amount;
			}).SetEase(Ease.Linear);
		}

		public static Tweener DOFade(this Material m, float end, float d) => F(m, () => m.color.a, a => m.color = m.color.WithAlpha(a), end, d);
		public static Tweener DOColor(this Material m, Color end, float d) => C(m, () => m.color, c => m.color = c, end, d);
		public static Tweener DOColor(this Material m, Color end, string property, float d) => C(m, () => m.GetColor(property), c => m.SetColor(property, c), end, d);
		public static Tweener DOFloat(this Material m, float end, string property, float d) => F(m, () => m.GetFloat(property), f => m.SetFloat(property, f), end, d);
		public static Tweener DOFade(this SpriteRenderer r, float end, float d) => F(r, () => r.color.a, a => r.color = r.color.WithAlpha(a), end, d);
		public static Tweener DOFade(this AudioSource s, float end, float d) => F(s, () => s.volume, v => s.volume = v, end, d);
		public static Tweener DOColor(this Camera c, Color end, float d) => C(c, () => c.backgroundColor, v => c.backgroundColor = v, end, d);

		static Color WithAlpha(this Color c, float a) => new Color(c.r, c.g, c.b, a);
	}
}

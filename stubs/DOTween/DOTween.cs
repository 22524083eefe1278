// Stands in for DOTween's DOTween, DOVirtual and its setting/control extensions (DG.Tweening): the list of playing tweens and the frame driver.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
	public static class DOTween
	{
		static readonly List<Tween> s_tweens = new List<Tween>();
		static DOTweenComponent s_driver;

		internal static void Add(Tween t)
		{
			s_tweens.Add(t);
			if (s_driver == null)
			{
				var go = new GameObject("[DOTween]");
				go.hideFlags = HideFlags.HideInHierarchy;
				UnityEngine.Object.DontDestroyOnLoad(go);
				s_driver = go.AddComponent<DOTweenComponent>();
			}
		}

		internal static void Remove(Tween t) => s_tweens.Remove(t);

		internal static void Kill(Tween t)
		{
			t.active = false;
			s_tweens.Remove(t);
		}

		// Advances every playing tween by the frame's time (unscaled for SetUpdate(true)); finished ones are killed,
		// and so is one whose target is gone or whose update fails (DOTween's safe mode).
		internal static void Update(float deltaTime, float unscaledDeltaTime)
		{
			foreach (var t in s_tweens.ToArray())
			{
				if (!t.active || !t.isPlaying) continue;
				if (t.TargetLost) { Kill(t); continue; }
				try { t.Goto(t.position + (t.isIndependentUpdate ? unscaledDeltaTime : deltaTime)); }
				catch (Exception e) { Debug.LogWarning("DOTween: a tween failed and was killed: " + e); Kill(t); }
				if (t.complete) Kill(t);
			}
		}

		// Runs a tween callback; an error inside it is logged and the tweens go on, as in DOTween's safe mode.
		internal static void Call(TweenCallback callback)
		{
			if (callback == null) return;
			try { callback(); }
			catch (Exception e) { Debug.LogWarning("DOTween: an error inside a tween callback was taken care of: " + e); }
		}

		public static Sequence Sequence() => new Sequence();

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
			=> new Tweener(null, duration, () => { float from = getter(); return e => setter(from + (endValue - from) * e); });
	}

	public static class DOVirtual
	{
		public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
			=> new Tweener(null, duration, () => e => onVirtualUpdate?.Invoke(from + (to - from) * e));
	}

	/// <summary>The hidden object whose Update drives all tweens.</summary>
	class DOTweenComponent : MonoBehaviour
	{
		void Update() => DOTween.Update(Time.deltaTime, Time.unscaledDeltaTime);
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
		{
			t.isIndependentUpdate = isIndependentUpdate;
			return t;
		}

		public static Sequence Append(this Sequence s, Tween t)
		{
			s.AppendTween(t);
			return s;
		}
	}

	public static class TweenExtensions
	{
		public static T Pause<T>(this T t) where T : Tween
		{
			if (t != null) t.isPlaying = false;
			return t;
		}

		public static T Play<T>(this T t) where T : Tween
		{
			if (t != null) t.isPlaying = true;
			return t;
		}

		public static void Kill(this Tween t, bool complete = false)
		{
			if (t == null || !t.active) return;
			if (complete && !t.complete) t.Goto(t.duration);
			DOTween.Kill(t);
		}

		public static bool IsPlaying(this Tween t) => t != null && t.active && t.isPlaying && !t.complete;
	}
}

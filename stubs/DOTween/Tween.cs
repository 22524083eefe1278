// Stands in for DOTween's Tween, Tweener and Sequence (DG.Tweening): tweens advanced by the engine's frames.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate void TweenCallback<in T>(T value);

	public enum Ease { Linear, InCubic, OutQuad, OutCubic, OutBack, OutBounce, OutCirc }

	public enum RotateMode { Fast, FastBeyond360 }

	public abstract class Tween
	{
		public TweenCallback onComplete;
		internal float duration, position;
		internal Ease ease = Ease.OutQuad;
		internal bool isIndependentUpdate, isPlaying = true, active = true, started, complete;
		internal Sequence owner;

		protected Tween(float duration)
		{
			this.duration = Math.Max(0f, duration);
			DOTween.Add(this);
		}

		internal virtual void Startup() { }
		internal abstract void Apply(float time);
		internal virtual bool TargetLost => false;

		// Moves the tween to the given time (clamped to its duration), applying its value; completes it at the end.
		internal void Goto(float time)
		{
			if (!started) { started = true; Startup(); }
			position = Math.Min(time, duration);
			Apply(position);
			if (position >= duration && !complete)
			{
				complete = true;
				DOTween.Call(onComplete);
			}
		}
	}

	/// <summary>A tween of one value: startup reads the start value from its target (so it starts where the target is
	/// when it begins to play) and hands back the setter of the eased progress.</summary>
	public class Tweener : Tween
	{
		readonly UnityEngine.Object m_target;
		readonly Func<Action<float>> m_startup;
		Action<float> m_set;

		internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> startup) : base(duration)
		{
			m_target = target;
			m_startup = startup;
		}

		internal override void Startup() => m_set = m_startup();
		internal override void Apply(float time) => m_set(duration <= 0 ? 1f : Evaluate(ease, time / duration));
		// A tween whose target was destroyed is dropped, as DOTween's safe mode does.
		internal override bool TargetLost => (object)m_target != null && m_target == null;

		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InCubic: return t * t * t;
				case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
				case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
				case Ease.OutBack: { const float s = 1.70158f; t -= 1; return t * t * ((s + 1) * t + s) + 1; }
				case Ease.OutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
				case Ease.OutBounce:
					if (t < 1 / 2.75f) return 7.5625f * t * t;
					if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
					if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
					t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
			}
			return t;
		}
	}

	/// <summary>Tweens played one after another on one timeline.</summary>
	public class Sequence : Tween
	{
		readonly List<(float start, Tween tween)> m_items = new List<(float, Tween)>();

		internal Sequence() : base(0) { }

		internal void AppendTween(Tween t)
		{
			DOTween.Remove(t);
			t.owner = this;
			m_items.Add((duration, t));
			duration += t.duration;
		}

		internal override void Apply(float time)
		{
			foreach (var (start, t) in m_items)
				if (time >= start && !t.complete && t.active && !t.TargetLost)
					t.Goto(time - start);
		}
	}
}

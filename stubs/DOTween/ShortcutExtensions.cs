// Stands in for DOTween's shortcut extensions (DG.Tweening ShortcutExtensions and the UI ones): DOMove, DOScale, DORotate, DOAnchorPos, DOColor, DOFade ...
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		static float F(float a, float b, float e) => a + (b - a) * e;
		static Vector3 V(Vector3 a, Vector3 b, float e) => new Vector3(F(a.x, b.x, e), F(a.y, b.y, e), F(a.z, b.z, e));
		static Color C(Color a, Color b, float e) => new Color(F(a.r, b.r, e), F(a.g, b.g, e), F(a.b, b.b, e), F(a.a, b.a, e));
		static float Snap(float v, bool snapping) => snapping ? (float)Math.Round(v) : v;

		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
			=> new Tweener(t, duration, () => { Vector3 from = t.position; return e => t.position = V(from, endValue, e); });

		public static Tweener DOMoveY(this Transform t, float endValue, float duration)
			=> new Tweener(t, duration, () => { float from = t.position.y; return e => { Vector3 p = t.position; p.y = F(from, endValue, e); t.position = p; }; });

		public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
			=> new Tweener(t, duration, () => { float from = t.localPosition.y; return e => { Vector3 p = t.localPosition; p.y = F(from, endValue, e); t.localPosition = p; }; });

		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
			=> new Tweener(t, duration, () => { Vector3 from = t.localScale; return e => t.localScale = V(from, endValue, e); });

		public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(new Vector3(endValue, endValue, endValue), duration);

		public static Tweener DOScaleX(this Transform t, float endValue, float duration)
			=> new Tweener(t, duration, () => { float from = t.localScale.x; return e => { Vector3 s = t.localScale; s.x = F(from, endValue, e); t.localScale = s; }; });

		public static Tweener DOScaleY(this Transform t, float endValue, float duration)
			=> new Tweener(t, duration, () => { float from = t.localScale.y; return e => { Vector3 s = t.localScale; s.y = F(from, endValue, e); t.localScale = s; }; });

		// Fast turns each axis the short way round; FastBeyond360 goes from the current angles to the end ones as given.
		static Vector3 RotationEnd(Vector3 from, Vector3 end, RotateMode mode)
		{
			if (mode == RotateMode.FastBeyond360) return end;
			float Short(float a, float b) => a + ((((b - a) % 360) + 540) % 360 - 180);
			return new Vector3(Short(from.x, end.x), Short(from.y, end.y), Short(from.z, end.z));
		}

		public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
			=> new Tweener(t, duration, () => { Vector3 from = t.eulerAngles, to = RotationEnd(from, endValue, mode); return e => t.eulerAngles = V(from, to, e); });

		public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
			=> new Tweener(t, duration, () => { Vector3 from = t.localEulerAngles, to = RotationEnd(from, endValue, mode); return e => t.localEulerAngles = V(from, to, e); });

		// Shakes the scale around its start value: vibrato swings a second, each pushed a random share (randomness,
		// in degrees of spread) off the even swing, dying down to the start value when fadeOut is set.
		public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true)
		{
			var random = new System.Random();
			return new Tweener(t, duration, () =>
			{
				Vector3 from = t.localScale;
				int swing = -1;
				float factor = 1;
				return e =>
				{
					float time = e * duration;
					int k = (int)(time * vibrato);
					if (k != swing) { swing = k; factor = (float)Math.Cos((random.NextDouble() * 2 - 1) * randomness * Math.PI / 180); }
					float amount = e >= 1 ? 0 : strength * factor * (fadeOut ? 1 - e : 1) * (float)Math.Sin(time * vibrato * Math.PI * 2);
					// Each axis gets the same offset, so in this stub the shake keeps the scale's
					// proportions; DOTween's own shake pushes toward random directions, so its
					// axes move by different amounts.
					t.localScale = from + new Vector3(amount, amount, amount);
				};
			}).SetEase(Ease.Linear);
		}

		public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration, bool snapping = false)
			=> new Tweener(t, duration, () => { Vector2 from = t.anchoredPosition; return e => t.anchoredPosition = new Vector2(Snap(F(from.x, endValue.x, e), snapping), Snap(F(from.y, endValue.y, e), snapping)); });

		public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration, bool snapping = false)
			=> new Tweener(t, duration, () => { float from = t.anchoredPosition.x; return e => t.anchoredPosition = new Vector2(Snap(F(from, endValue, e), snapping), t.anchoredPosition.y); });

		public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false)
			=> new Tweener(t, duration, () => { float from = t.anchoredPosition.y; return e => t.anchoredPosition = new Vector2(t.anchoredPosition.x, Snap(F(from, endValue, e), snapping)); });

		public static Tweener DOColor(this Graphic g, Color endValue, float duration)
			=> new Tweener(g, duration, () => { Color from = g.color; return e => g.color = C(from, endValue, e); });

		public static Tweener DOFade(this Graphic g, float endValue, float duration)
			=> new Tweener(g, duration, () => { float from = g.color.a; return e => { Color c = g.color; c.a = F(from, endValue, e); g.color = c; }; });
	}
}

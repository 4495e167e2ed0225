// Stand-in for DOTween (DG.Tweening): a tween moves its value to the end over its duration on the frame loop.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, OutBounce }

    public class Tween
    {
        private readonly UnityEngine.Object target;
        private readonly Func<float> get;
        private readonly Action<float> set;
        private readonly float endValue;
        private readonly float duration;
        private float elapsed;
        private float? start;
        internal bool Relative;

        internal Tween(UnityEngine.Object target, Func<float> get, Action<float> set, float endValue, float duration)
        {
            this.target = target;
            this.get = get;
            this.set = set;
            this.endValue = endValue;
            this.duration = duration;
            FrameLoop.Tweens.Add(Tick);
        }

        // Moves one frame on; true once the tween has ended.
        private bool Tick()
        {
            if (!target) return true;
            if (start == null) start = get();
            var end = Relative ? start.Value + endValue : endValue;
            elapsed += FrameLoop.DeltaTime;
            var p = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
            set(start.Value + (end - start.Value) * p);
            return p >= 1;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOLocalMoveX(this Transform t, float endValue, float duration)
        {
            return new Tween(t, () => t.localPosition.x, v => t.localPosition.x = v, endValue, duration);
        }

        public static Tween DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            return new Tween(t, () => t.localPosition.y, v => t.localPosition.y = v, endValue, duration);
        }

        public static Tween DOScale(this Transform t, float endValue, float duration)
        {
            // This stub starts all three axes from the x scale, unlike DOTween, which tweens each
            // axis from its own current scale.
            return new Tween(t, () => t.localScale.x, v => t.localScale = new Vector3(v, v, v), endValue, duration);
        }

        public static Tween DOFade(this CanvasGroup g, float endValue, float duration)
        {
            return new Tween(g, () => g.alpha, v => g.alpha = v, endValue, duration);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static Tween SetEase(this Tween t, Ease ease)
        {
            // The ease is ignored in this stub, so every tween moves linearly, unlike DOTween,
            // which applies the chosen curve.
            return t;
        }

        public static Tween SetRelative(this Tween t)
        {
            t.Relative = true;
            return t;
        }
    }
}

// Stand-in for DOTween (DG.Tweening): tweens of a colour, an anchored y, a z position and a punch of scale,
// advanced on every frame on scaled time by the engine stand-in, with OnComplete, From, SetEase and DOKill.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// This stub has only three eases, where DOTween offers many more.
    /// </summary>
    public enum Ease { Linear, OutQuad, OutBack }

    public delegate void TweenCallback();

    public class Tween : IAnimation
    {
        internal Component target;
        internal float duration, elapsed;
        internal Func<float, float> curve;
        Action<float> apply;
        Action swapEnds;
        TweenCallback onComplete;
        internal bool killed;
        Ease ease = Ease.OutQuad;

        internal static Tween Start<T>(Component target, float duration, Func<T> get, Action<T> set, T end, Func<T, T, float, T> lerp)
        {
            T start = get();
            var tween = new Tween { target = target, duration = duration };
            tween.apply = t => set(lerp(start, end, t));
            tween.swapEnds = () => { (start, end) = (end, start); set(start); };
            Engine.animations.Add(tween);
            return tween;
        }

        public Tween OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>Goes from the given value to the present one, which is set at once.</summary>
        public Tween From()
        {
            swapEnds();
            return this;
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        float Eased(float t)
        {
            if (curve != null) return curve(t);
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutBack:
                    const float overshoot = 1.70158f;
                    return 1 + (overshoot + 1) * MathF.Pow(t - 1, 3) + overshoot * MathF.Pow(t - 1, 2);
                default: return 1 - (1 - t) * (1 - t);
            }
        }

        internal void Complete()
        {
            killed = true;
            apply(Eased(1));
            onComplete?.Invoke();
        }

        bool IAnimation.Step(float deltaTime)
        {
            if (killed || target == null) return false;
            elapsed += deltaTime;
            if (elapsed < duration)
            {
                apply(Eased(elapsed / duration));
                return true;
            }
            Complete();
            return false;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOColor(this Graphic target, Color endValue, float duration) =>
            Tween.Start(target, duration, () => target.color, c => target.color = c, endValue, Color.Lerp);

        public static Tween DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            Tween.Start(target, duration, () => target.anchoredPosition.y,
                y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, snapping ? MathF.Round(y) : y),
                endValue, (a, b, t) => a + (b - a) * t);

        public static Tween DOMoveZ(this Transform target, float endValue, float duration) =>
            Tween.Start(target, duration, () => target.position.z,
                z => target.position = new Vector3(target.position.x, target.position.y, z), endValue, (a, b, t) => a + (b - a) * t);

        /// <summary>Swings the scale out by punch and back, vibrato times, ending where it began.</summary>
        public static Tween DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            Vector3 start = target.localScale;
            Tween tween = Tween.Start(target, duration, () => 0f, s => target.localScale = start + punch * s, 0f, (a, b, t) => t);
            tween.curve = t =>
            {
                float swing = MathF.Sin(MathF.PI * (vibrato + 1) * t) * (1 - t);
                return swing < 0 ? swing * elasticity : swing;
            };
            return tween;
        }

        /// <summary>Stops the target's tweens; with complete, they jump to their end and call OnComplete first.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            var tweens = Engine.animations.OfType<Tween>().Where(t => t.target == target && !t.killed).ToList();
            foreach (Tween t in tweens)
            {
                if (complete) t.Complete();
                t.killed = true;
            }
            return tweens.Count;
        }
    }
}

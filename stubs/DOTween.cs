// Stand-in for DOTween (DG.Tweening): tweens move their targets on the host's frames with the usual easing curves.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only six eases exist in this stub, while DOTween offers many more.
    /// </summary>
    public enum Ease { OutQuad, OutCubic, InCirc, InBack, InOutSine, OutElastic }

    public class Tween
    {
        static readonly List<Tween> running = new List<Tween>();

        internal readonly Transform target;
        readonly float duration;
        readonly Action<Vector3> apply;
        Vector3 start;
        Vector3 end;
        float elapsed;
        Ease ease = Ease.OutQuad;
        float overshoot = 1.70158f;

        internal Tween(Transform target, Vector3 start, Vector3 end, float duration, Action<Vector3> apply)
        {
            this.target = target;
            this.start = start;
            this.end = end;
            this.duration = duration;
            this.apply = apply;
            running.Add(this);
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tween SetEase(Ease ease, float overshoot)
        {
            this.overshoot = overshoot;
            return SetEase(ease);
        }

        // Goes from the given value to the one the target had.
        public Tween From()
        {
            var given = end;
            end = start;
            start = given;
            apply(start);
            return this;
        }

        internal bool Advance(float seconds)
        {
            elapsed += seconds;
            float t = duration > 0 ? Math.Min(elapsed / duration, 1) : 1;
            apply(t < 1 ? start + (end - start) * Evaluate(ease, t, overshoot) : end);
            return t >= 1;
        }

        internal static void UpdateAll(float seconds)
        {
            foreach (var tween in running.ToList())
            {
                if (running.Contains(tween) && tween.Advance(seconds))
                    running.Remove(tween);
            }
        }

        internal static void Complete(Transform target)
        {
            foreach (var tween in running.Where(t => t.target == target).ToList())
            {
                tween.Advance(float.PositiveInfinity);
                running.Remove(tween);
            }
        }

        internal static float Evaluate(Ease ease, float t, float overshoot)
        {
            switch (ease)
            {
                case Ease.OutCubic:
                    return (t - 1) * (t - 1) * (t - 1) + 1;
                case Ease.InCirc:
                    return 1 - (float)Math.Sqrt(1 - t * t);
                case Ease.InBack:
                    return t * t * ((overshoot + 1) * t - overshoot);
                case Ease.InOutSine:
                    return (1 - (float)Math.Cos(Math.PI * t)) / 2;
                case Ease.OutElastic:
                    return t <= 0 ? 0 : (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * 2 * Math.PI / 0.3) + 1);
                default:
                    return t * (2 - t);
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tween(target, target.localScale, endValue, duration, v => target.localScale = v);
        }

        public static Tween DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(Vector3.one * endValue, duration);
        }

        /// <summary>
        /// snapping is ignored in this stub, whereas DOTween rounds the tweened values to whole
        /// numbers when it is true.
        /// </summary>
        public static Tween DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new Tween(target, target.position, endValue, duration, v => target.position = v);
        }

        public static Tween DOMoveX(this Transform target, float endValue, float duration)
        {
            return new Tween(target, target.position, new Vector3(endValue, 0, 0), duration, v => target.position = new Vector3(v.x, target.position.y, target.position.z));
        }

        public static Tween DOMoveY(this Transform target, float endValue, float duration)
        {
            return new Tween(target, target.position, new Vector3(0, endValue, 0), duration, v => target.position = new Vector3(target.position.x, v.y, target.position.z));
        }

        // Sends the target's running tweens to their end values.
        public static void DOComplete(this Transform target)
        {
            // This stub's DOComplete returns nothing and takes no withCallbacks flag, unlike
            // DOTween's, which returns the number of tweens it completed.
            Tween.Complete(target);
        }
    }

    public static class DOVirtual
    {
        public static float EasedValue(float from, float to, float lifetimePercentage, Ease easeType)
        {
            return from + (to - from) * Tween.Evaluate(easeType, lifetimePercentage, 1.70158f);
        }
    }
}

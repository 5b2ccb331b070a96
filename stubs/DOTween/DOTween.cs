// Stand-in for DOTween (DG.Tweening), which can't be had here: a small working tween library with
// only the members the scripts call. Tweens run each frame on Time.deltaTime from a hidden object
// of the library's own, take their start value when they start playing, and are dropped silently
// when their target is destroyed. Written from the game's calls, not from the library's source.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InOutSine, OutQuad }

    public abstract class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal bool started, killed;
        internal TweenCallback onComplete;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;

        internal float Eased(float t)
        {
            if (curve != null) return curve.Evaluate(t);
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutSine: return -(MathF.Cos(MathF.PI * t) - 1f) / 2f;
                default: return 1f - (1f - t) * (1f - t);
            }
        }

        internal bool TargetDestroyed => target is UnityEngine.Object o && o == null;

        /// <summary>Moves to the given time; true once complete.</summary>
        internal abstract bool GoTo(float time);
    }

    public sealed class Tweener : Tween
    {
        readonly Func<Action<float>> _begin;
        Action<float> _apply;

        internal Tweener(object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            _begin = begin;
        }

        internal override bool GoTo(float time)
        {
            if (TargetDestroyed) return true;
            if (!started) { started = true; _apply = _begin(); }
            float t = duration <= 0f ? 1f : Mathf.Clamp01(time / duration);
            _apply(t >= 1f ? Eased(1f) : Eased(t));
            return t >= 1f;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween, TweenCallback callback)> _items = new List<(float, Tween, TweenCallback)>();
        readonly HashSet<int> _done = new HashSet<int>();

        internal Sequence() { ease = Ease.Linear; }

        internal Sequence Add(float at, Tween tween, TweenCallback callback)
        {
            DOTween.active.Remove(tween);
            _items.Add((at, tween, callback));
            duration = Math.Max(duration, at + (tween?.duration ?? 0f));
            return this;
        }

        internal override bool GoTo(float time)
        {
            started = true;
            foreach (int i in Enumerable.Range(0, _items.Count).OrderBy(i => _items[i].at))
            {
                var (at, tween, callback) = _items[i];
                if (_done.Contains(i) || time < at - 1e-5f) continue;
                if (tween == null)
                {
                    _done.Add(i);
                    callback?.Invoke();
                }
                else if (tween.GoTo(time - at))
                {
                    _done.Add(i);
                    tween.onComplete?.Invoke();
                }
            }
            return _done.Count == _items.Count && time >= duration - 1e-5f;
        }
    }

    /// <summary>The library's hidden object: runs the tweens each frame.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        private void Update() => DOTween.Update(Time.deltaTime);
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();
        static DOTweenComponent _runner;

        internal static T Add<T>(T tween) where T : Tween
        {
            if (_runner == null) _runner = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            active.Add(tween);
            return tween;
        }

        internal static void Clear()
        {
            active.Clear();
            _runner = null;
        }

        internal static void Update(float deltaTime)
        {
            foreach (var tween in active.ToArray())
            {
                if (tween.killed) continue;
                if (tween.TargetDestroyed) { active.Remove(tween); continue; }
                tween.elapsed += deltaTime;
                if (!tween.GoTo(tween.elapsed)) continue;
                active.Remove(tween);
                tween.killed = true;
                tween.onComplete?.Invoke();
            }
        }

        public static Sequence Sequence() => Add(new Sequence());

        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false) =>
            active.Any(t => !t.killed && ReferenceEquals(t.target, targetOrId));

        public static int Kill(object targetOrId, bool complete = false)
        {
            var killed = active.Where(t => ReferenceEquals(t.target, targetOrId)).ToList();
            foreach (var t in killed)
            {
                t.killed = true;
                active.Remove(t);
            }
            return killed.Count;
        }

        internal static Tweener To(object target, float duration, Func<Action<float>> begin) => Add(new Tweener(target, duration, begin));
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.curve = null; return t; }
        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween { t.curve = curve; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static Sequence Append(this Sequence s, Tween t) => s.Add(s.duration, t, null);
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) => s.Add(atPosition, t, null);
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) => s.Add(s.duration, null, callback);
    }

    public static class ShortcutExtensions
    {
        static Tweener Move(Transform t, float duration, Func<Vector3, Vector3> end) => DOTween.To(t, duration, () =>
        {
            Vector3 from = t.position, to = end(from);
            return p => t.position = Vector3.LerpUnclamped(from, to, p);
        });

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) => Move(t, duration, _ => endValue);
        public static Tweener DOMoveX(this Transform t, float endValue, float duration) => Move(t, duration, v => new Vector3(endValue, v.y, v.z));
        public static Tweener DOMoveY(this Transform t, float endValue, float duration) => Move(t, duration, v => new Vector3(v.x, endValue, v.z));
        public static Tweener DOMoveZ(this Transform t, float endValue, float duration) => Move(t, duration, v => new Vector3(v.x, v.y, endValue));

        public static Tweener DORotateQuaternion(this Transform t, Quaternion endValue, float duration) => DOTween.To(t, duration, () =>
        {
            Quaternion from = t.rotation;
            return p => t.rotation = Quaternion.Slerp(from, endValue, p);
        });

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) => t.DORotateQuaternion(Quaternion.Euler(endValue), duration);

        public static Tweener DOScale(this Transform t, float endValue, float duration) => DOTween.To(t, duration, () =>
        {
            Vector3 from = t.localScale;
            return p => t.localScale = Vector3.LerpUnclamped(from, Vector3.one * endValue, p);
        });

        public static int DOKill(this Transform t, bool complete = false) => DOTween.Kill(t, complete);

        public static Tweener DOFade(this Graphic g, float endValue, float duration) => DOTween.To(g, duration, () =>
        {
            float from = g.color.a;
            return p => { Color c = g.color; c.a = from + (endValue - from) * p; g.color = c; };
        });

        public static Tweener DOColor(this Graphic g, Color endValue, float duration) => DOTween.To(g, duration, () =>
        {
            Color from = g.color;
            return p => g.color = Color.LerpUnclamped(from, endValue, p);
        });

        /// <summary>Shakes the camera's position less and less, and ends where it began.</summary>
        public static Tweener DOShakePosition(this Camera c, float duration, float strength, int vibrato, float randomness)
        {
            var tweener = DOTween.To(c, duration, () =>
            {
                Vector3 from = c.transform.position;
                return p => c.transform.position = p >= 1f ? from
                    : from + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0f) * strength * (1f - p);
            });
            return tweener.SetEase(Ease.Linear);
        }
    }
}

// Stand-in for DOTween (DG.Tweening), its UI and sprite modules and DOTween Pro's DOTweenAnimation:
// tweens advance each frame by Time.deltaTime, linearly, through their getter and setter.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    public delegate void TweenCallback();

    public enum Ease { Linear }

    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal float duration, elapsed;
        internal int loops = 1, loopsDone;
        internal LoopType loopType;
        internal bool relative, autoKill = true, playing = true, killed, started, forward = true;
        internal TweenCallback onComplete, onKill;
        internal bool inSequence;

        internal abstract void Startup();
        internal abstract void Apply(float t);
        internal virtual void Rewind() => started = false;

        /// <summary>Advances by dt; true when the tween has run to its end.</summary>
        internal bool Advance(float dt)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            elapsed += forward ? dt : -dt;
            while (forward && elapsed >= duration && (loops < 0 || loopsDone + 1 < loops))
            {
                loopsDone++;
                if (loopType == LoopType.Yoyo)
                {
                    Apply(1);
                    forward = false;
                    elapsed = duration - (elapsed - duration);
                    return false;
                }
                elapsed -= duration;
            }
            if (!forward && loopType == LoopType.Yoyo && elapsed <= 0 && (loops < 0 || loopsDone + 1 < loops))
            {
                loopsDone++;
                Apply(0);
                forward = true;
                elapsed = -elapsed;
                return false;
            }
            elapsed = Math.Max(0, Math.Min(duration, elapsed));
            Apply(duration <= 0 ? (forward ? 1 : 0) : elapsed / duration);
            return forward ? elapsed >= duration : elapsed <= 0;
        }

        internal void Update(float dt)
        {
            if (!playing || killed) return;
            if (!Advance(dt)) return;
            playing = false;
            if (forward) onComplete?.Invoke();
            // In this stub, an auto-kill tween is also killed when it reaches its start while
            // playing backwards. DOTween kills an auto-kill tween only when it completes.
            if (autoKill) Kill();
        }

        public void Kill()
        {
            if (killed) return;
            killed = true;
            DOTween.tweens.Remove(this);
            onKill?.Invoke();
        }

        public void Pause() => playing = false;

        /// <summary>
        /// This stub clears started, so the next frame reads the target's current value as a new
        /// start. DOTween keeps the start values captured at first startup and rewinds to them.
        /// </summary>
        public void Restart()
        {
            elapsed = 0;
            loopsDone = 0;
            forward = true;
            Rewind();
            playing = !killed;
        }

        public bool IsPlaying() => playing && !killed;

        public void PlayForward()
        {
            forward = true;
            playing = !killed;
        }

        public void PlayBackwards()
        {
            forward = false;
            playing = !killed;
        }
    }

    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> apply;
        internal Action from;

        internal override void Startup() => startup();
        internal override void Apply(float t) => apply(t);
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(float at, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();
        private readonly HashSet<int> fired = new HashSet<int>();

        public Sequence Append(Tween t)
        {
            DOTween.tweens.Remove(t);
            t.inSequence = true;
            items.Add((duration, t, null));
            duration += t.duration;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add((duration, null, callback));
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        internal override void Startup() { }

        internal override void Apply(float t)
        {
            var at = t * duration;
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                if (item.at > at + 1e-6f) break;
                if (item.callback != null)
                {
                    if (fired.Add(i)) item.callback();
                    continue;
                }
                if (!item.tween.started)
                {
                    item.tween.started = true;
                    item.tween.Startup();
                }
                var local = item.tween.duration <= 0 ? 1 : Math.Min(1, (at - item.at) / item.tween.duration);
                item.tween.Apply(local);
            }
        }

        internal override void Rewind()
        {
            fired.Clear();
            foreach (var item in items) item.tween?.Rewind();
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Engine.Tick += () =>
            {
                foreach (var t in tweens.ToList()) Engine.Guard(() => t.Update(Time.deltaTime));
            };
            Engine.Reset += tweens.Clear;
        }

        public static Sequence Sequence() => Add(new Sequence());

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Create(() => getter(), v => setter(v), endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            Create(() => getter(), v => setter(v), endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * t), (a, b) => a + b);

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            Create(() => getter(), v => setter(v), endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) =>
            Create(() => getter(), v => setter(v), endValue, duration,
                (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t),
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a));

        internal static Tweener Create<T>(Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            var tween = new Tweener { duration = duration };
            T start = default(T), to = end;
            bool isFrom = false;
            tween.startup = () =>
            {
                if (isFrom) return;
                start = get();
                to = tween.relative ? add(start, end) : end;
            };
            tween.apply = t => set(lerp(start, to, t));
            tween.from = () =>
            {
                isFrom = true;
                to = get();
                start = tween.relative ? add(to, end) : end;
                set(start);
            };
            return Add(tween);
        }

        private static T Add<T>(T tween) where T : Tween
        {
            tweens.Add(tween);
            return tween;
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// This stub ignores the ease, so every tween runs linearly. DOTween applies the chosen
        /// ease, and its default ease is OutQuad.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween
        {
            t.relative = isRelative;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onKill = action;
            return t;
        }

        /// <summary>Sets the target to the given value at once and tweens it back to where it was.</summary>
        public static T From<T>(this T t) where T : Tweener
        {
            t.from();
            t.started = true;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        private static Tweener Float(Func<float> get, Action<float> set, float end, float duration) =>
            DOTween.To(() => get(), v => set(v), end, duration);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            DOTween.To(() => target.position, v => target.position = v, endValue, duration);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            Float(() => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            Float(() => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, duration);

        /// <summary>
        /// This stub tweens local rotation, whereas DOTween's DORotate tweens the world rotation.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) =>
            DOTween.To(() => target.localRotation.euler, v => target.localRotation = new Quaternion { euler = v }, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            DOTween.To(() => target.localScale, v => target.localScale = v, Vector3.one * endValue, duration);

        public static Tweener DOText(this Text target, string endValue, float duration) =>
            DOTween.Create(() => 0f, v => target.text = endValue.Substring(0, (int)Math.Round(v * endValue.Length)), 1f, duration,
                (a, b, t) => a + (b - a) * t, (a, b) => b);

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            DOTween.To(() => target.color, c => target.color = c, endValue, duration);

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            Float(() => target.color.a, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), endValue, duration);

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            Float(() => target.color.a, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), endValue, duration);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
            Float(() => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration);

        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration) =>
            Float(() => target.verticalNormalizedPosition, v => target.verticalNormalizedPosition = v, endValue, duration);
    }

    /// <summary>DOTween Pro's inspector-set animation component; nothing is set on it here.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        /// <summary>
        /// The body is empty here; DOTween Pro restarts the component's animation.
        /// </summary>
        public void DORestart(bool fromHere) { }
    }
}

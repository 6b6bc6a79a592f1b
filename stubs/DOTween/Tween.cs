// Stand-in for DOTween (DG.Tweening): tweens, sequences and the static DOTween/DOVirtual entry points.
// Tweens really interpolate over the frames the player loop runs: DOTween.Step advances every playing
// top-level tween by scaled or unscaled time, applies the eased value through its setter, fires its
// callbacks, and drops it once complete (unless auto-kill is off). Nested tweens are driven by their sequence.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    /// <summary>
    /// There is no None member here, unlike DOTween's AutoPlay, so new tweens cannot be left paused
    /// by default.
    /// </summary>
    public enum AutoPlay { AutoPlaySequences, AutoPlayTweeners, All }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum PathType { Linear, CatmullRom }
    /// <summary>
    /// DOTween also has WorldAxisAdd, which is missing here.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }

    /// <summary>
    /// Only part of DOTween's ease set is here; the library also has InSine, OutSine, expo, circ,
    /// elastic, flash and other curves.
    /// </summary>
    public enum Ease
    {
        Linear, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InBack, OutBack, OutBounce, INTERNAL_Zero
    }

    /// <summary>
    /// DOTween's Tween also has a public per-tween timeScale; there is none here, so each tween
    /// runs at the plain scaled or unscaled frame time.
    /// </summary>
    public abstract class Tween
    {
        public object id;
        public object target;
        public TweenCallback onComplete;
        public TweenCallback onPlay;
        public TweenCallback onStepComplete;
        public TweenCallback onKill;
        public bool active { get; internal set; }

        internal Sequence parent;
        internal float delay, elapsedDelay, position;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve easeCurve;
        internal bool autoKill = true, independentUpdate, isRelative, speedBased, playing, complete, startedUp, playPending, creationLocked;
        internal GameObject link;

        internal abstract float LoopDuration();
        internal abstract void Render(float progress, int loop);
        internal virtual void Startup() { }
        internal virtual void ResetLoop() { }

        internal bool Alive => active && (parent == null || parent.Alive);
        internal int LoopCount => loops < 0 ? int.MaxValue : Math.Max(1, loops);
        internal float FullDuration => loops < 0 ? float.PositiveInfinity : LoopDuration() * LoopCount;

        internal virtual bool HasDeadTarget()
        {
            return (target is UnityEngine.Object o && o == null) || ((object)link != null && link == null);
        }

        // Top-level advance by one frame's time: delay first, then the timeline.
        internal void Update(float dt)
        {
            creationLocked = true;
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay)
                    return;
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
            }
            if (playPending)
            {
                playPending = false;
                onPlay?.Invoke();
                if (!active)
                    return;
            }
            Goto(position + dt);
            if (active && complete)
            {
                playing = false;
                if (autoKill)
                    DoKill();
            }
        }

        // Moves the timeline to pos (loops included), rendering every loop end it passes.
        internal void Goto(float pos)
        {
            if (!startedUp)
            {
                startedUp = true;
                Startup();
            }
            float d = LoopDuration();
            int count = d <= 0f ? 1 : LoopCount;
            position = Math.Max(0f, d <= 0f ? 0f : Math.Min(pos, loops < 0 ? float.PositiveInfinity : d * count));
            int done = d <= 0f ? 1 : (int)Math.Min(count, Math.Floor(position / d + 1e-5));
            while (completedLoops < done)
            {
                RenderAt(1f, completedLoops);
                if (!Alive)
                    return;
                completedLoops++;
                onStepComplete?.Invoke();
                if (!Alive)
                    return;
                if (completedLoops < count)
                    ResetLoop();
            }
            if (completedLoops < count)
                RenderAt(Math.Min(1f, (position - completedLoops * d) / d), completedLoops);
            if (completedLoops >= count && !complete)
            {
                complete = true;
                onComplete?.Invoke();
            }
        }

        private void RenderAt(float raw, int loop)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
                raw = 1f - raw;
            Render(easeCurve != null ? easeCurve.Evaluate(raw * easeCurve[easeCurve.length - 1].time) : EaseMath.Evaluate(ease, raw), loopType == LoopType.Incremental ? loop : 0);
        }

        internal void ResetNested()
        {
            position = 0f;
            completedLoops = 0;
            complete = false;
            ResetLoop();
        }

        internal virtual void RewindValues()
        {
            if (startedUp)
                Render(0f, 0);
        }

        internal void DoRewind()
        {
            RewindValues();
            ResetNested();
            elapsedDelay = 0f;
        }

        internal void DoComplete()
        {
            if (!active || complete || loops < 0 || parent != null)
                return;
            elapsedDelay = delay;
            Goto(float.MaxValue);
            if (active)
            {
                playing = false;
                if (autoKill)
                    DoKill();
            }
        }

        internal void DoKill()
        {
            if (!active || parent != null)
                return;
            active = false;
            playing = false;
            DOTween.Remove(this);
            onKill?.Invoke();
        }
    }

    /// <summary>
    /// Empty here, whereas DOTween's Tweener adds ChangeStartValue, ChangeEndValue and
    /// ChangeValues.
    /// </summary>
    public abstract class Tweener : Tween
    {
    }

    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool done;
        }

        private readonly List<Item> items = new List<Item>();
        private float duration, lastAt;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal override float LoopDuration()
        {
            float d = duration;
            foreach (var item in items)
                if (item.tween != null)
                    d = Math.Max(d, item.at + NestedLength(item.tween));
            return d;
        }

        private static float NestedLength(Tween t) => t.LoopDuration() * (t.loops < 0 ? 1 : t.LoopCount);

        internal void Add(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                DOTween.Remove(tween);
                tween.parent = this;
                tween.playing = false;
                tween.creationLocked = true;
            }
            items.Add(new Item { at = at, tween = tween, callback = callback });
            lastAt = at;
            duration = Math.Max(duration, at + (tween != null ? NestedLength(tween) : 0f));
        }

        internal float End => duration;
        internal float LastAt => lastAt;

        internal void AddInterval(float interval)
        {
            lastAt = duration;
            duration += interval;
        }

        internal override void Render(float progress, int loop)
        {
            float t = progress * LoopDuration();
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                if (item.done || t < item.at)
                    continue;
                if (item.callback != null)
                {
                    item.done = true;
                    item.callback();
                }
                else
                {
                    item.tween.Goto(t - item.at);
                    item.done = item.tween.complete;
                }
                if (!Alive)
                    return;
            }
        }

        internal override void ResetLoop()
        {
            foreach (var item in items)
            {
                item.done = false;
                item.tween?.ResetNested();
            }
        }

        internal override void RewindValues()
        {
            for (int i = items.Count - 1; i >= 0; i--)
                items[i].tween?.DoRewind();
        }

        internal override bool HasDeadTarget() => base.HasDeadTarget() || items.Exists(i => i.tween != null && i.tween.HasDeadTarget());
    }

    public static class DOTween
    {
        public static AutoPlay defaultAutoPlay = AutoPlay.All;
        private static readonly List<Tween> tweens = new List<Tween>();

        public static TweenerCore<float> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Register(new TweenerCore<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b, (a, b) => Math.Abs(b - a)));

        public static TweenerCore<int> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
            => Register(new TweenerCore<int>(getter, setter, endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * (double)t), (a, b) => a + b, (a, b) => Math.Abs(b - a)));

        public static TweenerCore<Vector3> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => Register(new TweenerCore<Vector3>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b, (a, b) => (b - a).magnitude));

        public static TweenerCore<Color> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
            => Register(new TweenerCore<Color>(getter, setter, endValue, duration,
                (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t),
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a),
                (a, b) => MathF.Sqrt((b.r - a.r) * (b.r - a.r) + (b.g - a.g) * (b.g - a.g) + (b.b - a.b) * (b.b - a.b) + (b.a - a.a) * (b.a - a.a))));

        // A virtual tween: the setter receives the value running from startValue to endValue.
        public static TweenerCore<float> To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            float value = startValue;
            return To(() => value, x => { value = x; setter(x); }, endValue, duration);
        }

        public static Sequence Sequence() => Register(new Sequence());

        public static int PauseAll()
        {
            int n = 0;
            foreach (var t in tweens)
                if (t.playing)
                {
                    t.playing = false;
                    n++;
                }
            return n;
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (t.active && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId)))
                {
                    if (complete)
                        t.DoComplete();
                    t.DoKill();
                    n++;
                }
            return n;
        }

        public static int KillAll(bool complete = false)
        {
            var all = tweens.ToArray();
            foreach (var t in all)
            {
                if (complete)
                    t.DoComplete();
                t.DoKill();
            }
            return all.Length;
        }

        internal static T Register<T>(T t) where T : Tween
        {
            t.active = true;
            t.playing = defaultAutoPlay == AutoPlay.All
                || (defaultAutoPlay == AutoPlay.AutoPlayTweeners && t is Tweener)
                || (defaultAutoPlay == AutoPlay.AutoPlaySequences && t is Sequence);
            t.playPending = t.playing;
            tweens.Add(t);
            return t;
        }

        internal static void Remove(Tween t) => tweens.Remove(t);

        // Called by the player loop once a frame.
        internal static void Step(float scaledDt, float unscaledDt)
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || t.parent != null)
                    continue;
                if (t.HasDeadTarget())
                {
                    t.active = false;
                    t.playing = false;
                    tweens.Remove(t);
                    continue;
                }
                if (t.playing)
                    t.Update(t.independentUpdate ? unscaledDt : scaledDt);
            }
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var s = DOTween.Sequence();
            s.AddInterval(Math.Max(0f, delay));
            s.onStepComplete = callback;
            s.independentUpdate = ignoreTimeScale;
            return s;
        }

        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return DOTween.To(x => onVirtualUpdate(x), from, to, duration);
        }
    }

    internal static class EaseMath
    {
        private const float C1 = 1.70158f, C3 = C1 + 1f;

        internal static float Evaluate(Ease ease, float x)
        {
            switch (ease)
            {
                case Ease.Linear: return x;
                case Ease.InOutSine: return -(MathF.Cos(MathF.PI * x) - 1f) / 2f;
                case Ease.InQuad: return In(x, 2);
                case Ease.InOutQuad: return InOut(x, 2);
                case Ease.InCubic: return In(x, 3);
                case Ease.OutCubic: return Out(x, 3);
                case Ease.InOutCubic: return InOut(x, 3);
                case Ease.InBack: return C3 * x * x * x - C1 * x * x;
                case Ease.OutBack: return 1f + C3 * MathF.Pow(x - 1f, 3f) + C1 * MathF.Pow(x - 1f, 2f);
                case Ease.OutBounce: return OutBounce(x);
                case Ease.INTERNAL_Zero: return 1f;
                default: return Out(x, 2);
            }
        }

        private static float In(float x, int p) => MathF.Pow(x, p);
        private static float Out(float x, int p) => 1f - MathF.Pow(1f - x, p);
        private static float InOut(float x, int p) => x < 0.5f ? MathF.Pow(2f, p - 1) * MathF.Pow(x, p) : 1f - MathF.Pow(-2f * x + 2f, p) / 2f;

        private static float OutBounce(float x)
        {
            const float n = 7.5625f, d = 2.75f;
            if (x < 1f / d)
                return n * x * x;
            if (x < 2f / d)
                return n * (x -= 1.5f / d) * x + 0.75f;
            if (x < 2.5f / d)
                return n * (x -= 2.25f / d) * x + 0.9375f;
            return n * (x -= 2.625f / d) * x + 0.984375f;
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    // A tween of one value of type T between a start (read when it starts, or given by From) and an end value.
    public class TweenerCore<T> : Tweener
    {
        internal readonly DOGetter<T> getter;
        internal readonly DOSetter<T> setter;
        internal T startValue, endValue, fromValue;
        internal bool hasFrom;
        internal readonly float duration;
        private readonly Func<T, T, float, T> lerp;
        private readonly Func<T, T, T> add;
        private readonly Func<T, T, float> distance;
        internal Func<T, T, T> fixEnd;
        internal Func<T, float, T> shape;
        internal Func<T, float> shapeLength;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add, Func<T, T, float> distance)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
            this.add = add;
            this.distance = distance;
        }

        // Speed-based, duration is a speed in units per second and the length decides the time.
        internal override float LoopDuration()
        {
            if (!speedBased || duration <= 0f)
                return duration;
            T s = startedUp ? startValue : hasFrom ? fromValue : getter();
            T e = startedUp || !isRelative ? endValue : add(s, endValue);
            return (shapeLength != null ? shapeLength(s) : distance(s, e)) / duration;
        }

        internal override void Startup()
        {
            startValue = hasFrom ? fromValue : getter();
            if (isRelative && !hasFrom)
                endValue = add(startValue, endValue);
            else if (fixEnd != null)
                endValue = fixEnd(startValue, endValue);
        }

        internal override void Render(float progress, int loop)
        {
            setter(shape != null ? shape(startValue, progress) : lerp(startValue, endValue, progress + loop));
        }
    }
}

namespace DG.Tweening.Plugins
{
    // Position along a path that starts at `start` and runs through `waypoints`; each waypoint gets an
    // equal share of the progress. CatmullRom passes smoothly through every point.
    public static class PathPlugin
    {
        public static Vector3 Evaluate(Vector3 start, Vector3[] waypoints, float progress, PathType type)
        {
            int n = waypoints.Length;
            if (n == 0)
                return start;
            // Splitting progress evenly per waypoint makes the speed change with segment length;
            // DOTween's path tweens move at a constant speed along the whole path.
            float s = Math.Clamp(progress, 0f, 1f) * n;
            int i = Math.Min((int)s, n - 1);
            float u = s - i;
            Vector3 p1 = Point(start, waypoints, i), p2 = Point(start, waypoints, i + 1);
            if (type == PathType.Linear)
                return p1 + (p2 - p1) * u;
            Vector3 p0 = i > 0 ? Point(start, waypoints, i - 1) : p1;
            Vector3 p3 = i + 2 <= n ? Point(start, waypoints, i + 2) : p2;
            return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
        }

        public static float Length(Vector3 start, Vector3[] waypoints, PathType type)
        {
            int samples = Math.Max(1, waypoints.Length * 10);
            float length = 0f;
            Vector3 last = start;
            for (int k = 1; k <= samples; k++)
            {
                Vector3 p = Evaluate(start, waypoints, k / (float)samples, type);
                length += (p - last).magnitude;
                last = p;
            }
            return length;
        }

        private static Vector3 Point(Vector3 start, Vector3[] waypoints, int i) => i == 0 ? start : waypoints[i - 1];
    }
}

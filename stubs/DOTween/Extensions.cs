// Stand-in for DOTween (DG.Tweening): the chaining settings, the tween controls and the shortcut
// tweens on Unity objects (transforms, rigidbodies, cameras, canvas groups, graphics, materials).
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T SetId<T>(this T t, object objectId) where T : Tween { t.id = objectId; return t; }
        public static T SetLink<T>(this T t, GameObject gameObject) where T : Tween { t.link = gameObject; return t; }
        // As in DOTween, loops no longer change once the tween has started playing or sits in a sequence.
        public static T SetLoops<T>(this T t, int loops) where T : Tween { if (!t.creationLocked) t.loops = loops == 0 ? 1 : loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { if (!t.creationLocked) t.loopType = loopType; return t.SetLoops(loops); }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; t.easeCurve = null; return t; }
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween { t.easeCurve = animCurve; return t; }
        /// <summary>
        /// Here a delay set after the tween has begun still adds a wait mid-play, whereas DOTween
        /// ignores SetDelay once the tween has started.
        /// </summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independentUpdate = isIndependentUpdate; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.isRelative = isRelative; return t; }
        // Only tweeners use it (the duration becomes a speed); sequences ignore it, as in DOTween.
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween { t.speedBased = isSpeedBased; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { t.onPlay = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }

        // Tweens from fromValue to the tween's end value instead of from the current value.
        public static TweenerCore<T> From<T>(this TweenerCore<T> t, T fromValue, bool setImmediately = true)
        {
            t.hasFrom = true;
            t.fromValue = fromValue;
            if (setImmediately)
                t.setter(fromValue);
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t) { s.Add(s.End, t, null); return s; }
        public static Sequence Join(this Sequence s, Tween t) { s.Add(s.LastAt, t, null); return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s.Add(atPosition, t, null); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { s.AddInterval(interval); return s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.Add(s.End, null, callback); return s; }
    }

    public static class TweenExtensions
    {
        public static bool IsActive(this Tween t) => t != null && t.active;
        public static bool IsPlaying(this Tween t) => t != null && t.active && t.playing;

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active)
                return;
            if (complete)
                t.DoComplete();
            t.DoKill();
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !t.playing && !t.complete && t.parent == null)
            {
                t.playing = true;
                t.playPending = true;
            }
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active)
                t.playing = false;
            return t;
        }

        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f)
        {
            if (t == null || !t.active || t.parent != null)
                return;
            if (changeDelayTo >= 0f)
                t.delay = changeDelayTo;
            t.DoRewind();
            t.elapsedDelay = includeDelay ? 0f : t.delay;
            t.playing = true;
            t.playPending = true;
        }

        public static float Duration(this Tween t, bool includeLoops = true)
        {
            return includeLoops ? t.FullDuration : t.LoopDuration();
        }

        public static float Elapsed(this Tween t, bool includeLoops = true)
        {
            if (includeLoops)
                return t.position;
            return t.complete ? t.LoopDuration() : t.position - t.completedLoops * t.LoopDuration();
        }

        public static float ElapsedPercentage(this Tween t, bool includeLoops = true)
        {
            float d = t.Duration(includeLoops);
            return d > 0f && !float.IsInfinity(d) ? t.Elapsed(includeLoops) / d : (t.complete ? 1f : 0f);
        }
    }

    public static class ShortcutExtensions
    {
        private static T Aim<T>(T tween, object target) where T : Tween
        {
            tween.target = target;
            return tween;
        }

        /// <summary>
        /// Here and in DOLocalMove and DOJump, snapping is ignored; DOTween rounds the tweened
        /// values to whole numbers when it is true.
        /// </summary>
        public static TweenerCore<Vector3> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => Aim(DOTween.To(() => target.position, x => target.position = x, endValue, duration), target);

        /// <summary>
        /// Writes transform.position directly, whereas DOTween's Rigidbody version moves the body
        /// through Rigidbody.MovePosition.
        /// </summary>
        public static TweenerCore<Vector3> DOMove(this Rigidbody target, Vector3 endValue, float duration, bool snapping = false)
            => Aim(DOTween.To(() => target.transform.position, x => target.transform.position = x, endValue, duration), target);

        public static TweenerCore<Vector3> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => Aim(DOTween.To(() => target.localPosition, x => target.localPosition = x, endValue, duration), target);

        public static TweenerCore<Vector3> DOScale(this Transform target, Vector3 endValue, float duration)
            => Aim(DOTween.To(() => target.localScale, x => target.localScale = x, endValue, duration), target);

        public static TweenerCore<Vector3> DOScale(this Transform target, float endValue, float duration)
            => target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static TweenerCore<Vector3> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotation(target, false, endValue, duration, mode);

        public static TweenerCore<Vector3> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotation(target, true, endValue, duration, mode);

        // Euler angles are interpolated; Fast turns each axis the short way round, FastBeyond360 takes
        // the angles as given (a full turn stays a full turn).
        private static TweenerCore<Vector3> Rotation(Transform t, bool local, Vector3 endValue, float duration, RotateMode mode)
        {
            var tween = DOTween.To(() => local ? t.localEulerAngles : t.eulerAngles, x =>
            {
                if (local)
                    t.localRotation = Quaternion.Euler(x);
                else
                    t.rotation = Quaternion.Euler(x);
            }, endValue, duration);
            if (mode == RotateMode.Fast)
                tween.fixEnd = (s, e) => new Vector3(s.x + DeltaAngle(s.x, e.x), s.y + DeltaAngle(s.y, e.y), s.z + DeltaAngle(s.z, e.z));
            // LocalAxisAdd turns by the given angles from where it starts (added as Euler angles: exact about one axis).
            if (mode == RotateMode.LocalAxisAdd)
                tween.fixEnd = (s, e) => s + e;
            return Aim(tween, t);
        }

        private static float DeltaAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
        }

        public static TweenerCore<Vector3> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear)
            => Path(target, false, path, duration, pathType);

        public static TweenerCore<Vector3> DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear)
            => Path(target, true, path, duration, pathType);

        private static TweenerCore<Vector3> Path(Transform t, bool local, Vector3[] path, float duration, PathType type)
        {
            var points = (Vector3[])path.Clone();
            var tween = DOTween.To(() => local ? t.localPosition : t.position, x =>
            {
                if (local)
                    t.localPosition = x;
                else
                    t.position = x;
            }, points.Length > 0 ? points[points.Length - 1] : Vector3.zero, duration);
            tween.shape = (s, p) => PathPlugin.Evaluate(s, points, p, type);
            tween.shapeLength = s => PathPlugin.Length(s, points, type);
            return Aim(tween, t);
        }

        // Moves to endValue while hopping numJumps times, each jumpPower high.
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            var tween = Aim(DOTween.To(() => target.position, x => target.position = x, endValue, duration), target);
            int jumps = Math.Max(1, numJumps);
            tween.shape = (s, p) => s + (endValue - s) * p + Vector3.up * (jumpPower * MathF.Abs(MathF.Sin(MathF.PI * jumps * Math.Clamp(p, 0f, 1f))));
            return Aim(DOTween.Sequence().Append(tween), target);
        }

        // Swings the scale out by punch and back, vibrato times, the return swings shrinking and scaled by elasticity.
        public static TweenerCore<Vector3> DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            var tween = Aim(DOTween.To(() => target.localScale, x => target.localScale = x, target.localScale, duration), target);
            int swings = Math.Max(1, vibrato);
            tween.shape = (s, p) =>
            {
                if (p <= 0f || p >= 1f)
                    return s;
                int swing = (int)(p * swings);
                float wave = MathF.Sin(MathF.PI * p * swings) * (1f - swing / (float)swings);
                return s + punch * (wave < 0f ? wave * Math.Clamp(elasticity, 0f, 1f) : wave);
            };
            tween.ease = Ease.Linear;
            return tween;
        }

        /// <summary>
        /// Both overloads ignore randomness here and pick fully random directions; in DOTween it
        /// sets how random the shake directions are, from 0 to 180.
        /// </summary>
        public static TweenerCore<Vector3> DOShakePosition(this Camera target, float duration, float strength = 3f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
            => Shake(target.transform, target, duration, strength, vibrato, fadeOut);

        public static TweenerCore<Vector3> DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
            => Shake(target, target, duration, strength, vibrato, fadeOut);

        // Shakes the local position around where it was, vibrato shakes a second, fading out;
        // it always ends back at the start.
        private static TweenerCore<Vector3> Shake(Transform t, object target, float duration, float strength, int vibrato, bool fadeOut)
        {
            var random = new System.Random();
            int shakes = Math.Max(2, (int)(vibrato * Math.Max(duration, 0.01f)));
            var offsets = new Vector3[shakes + 1];
            for (int i = 1; i < shakes; i++)
            {
                var dir = new Vector3((float)random.NextDouble() * 2f - 1f, (float)random.NextDouble() * 2f - 1f, (float)random.NextDouble() * 2f - 1f);
                offsets[i] = (dir.magnitude > 1e-4f ? dir * (1f / dir.magnitude) : Vector3.up) * strength * (fadeOut ? 1f - i / (float)shakes : 1f);
            }
            var tween = Aim(DOTween.To(() => t.localPosition, x => t.localPosition = x, t.localPosition, duration), target);
            tween.shape = (s, p) =>
            {
                float k = Math.Clamp(p, 0f, 1f) * shakes;
                int i = Math.Min((int)k, shakes - 1);
                return s + offsets[i] + (offsets[i + 1] - offsets[i]) * (k - i);
            };
            tween.ease = Ease.Linear;
            return tween;
        }

        public static TweenerCore<float> DOFade(this CanvasGroup target, float endValue, float duration)
            => Aim(DOTween.To(() => target.alpha, x => target.alpha = x, endValue, duration), target);

        public static TweenerCore<float> DOFade(this Graphic target, float endValue, float duration)
            => Aim(DOTween.To(() => target.color.a, x =>
            {
                var c = target.color;
                c.a = x;
                target.color = c;
            }, endValue, duration), target);

        public static TweenerCore<float> DOFade(this Material target, float endValue, float duration)
            => Aim(DOTween.To(() => target.color.a, x =>
            {
                var c = target.color;
                c.a = x;
                target.color = c;
            }, endValue, duration), target);

        public static TweenerCore<Color> DOColor(this Material target, Color endValue, float duration)
            => Aim(DOTween.To(() => target.color, x => target.color = x, endValue, duration), target);

        public static TweenerCore<float> DOFillAmount(this Image target, float endValue, float duration)
            => Aim(DOTween.To(() => target.fillAmount, x => target.fillAmount = x, Math.Clamp(endValue, 0f, 1f), duration), target);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}

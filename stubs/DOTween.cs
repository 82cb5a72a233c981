// Stand-in for DOTween (DG.Tweening), a tweening package that runs only inside Unity (not DOTween):
// a plain stand-in with the members the game's scripts call, written from those callers.
//
// How it runs:
// - Tweens advance only in DOTween.Step(deltaTime), which the Unity stand-in's frame loop calls once
//   per frame; DOTween.Clear() kills every tween without callbacks (the host's reset calls it).
// - A tween captures its start value when it is created and writes the interpolated value on every
//   Step. Eases other than the ones below are treated as linear; the default ease is Linear.
// - A free tween with a duration of 0 or less writes its end value at creation; its OnComplete runs
//   at the next Step (OnComplete is attached after creation, so it cannot run earlier).
// - Inside a Sequence, an element with a duration of 0 or less completes as soon as the sequence
//   reaches it; time left over in a Step carries over to the next element. Each element starts at
//   the value given to it (To's startValue), not at a captured one.
// - OnComplete runs once all loops are done, never for -1 (endless) loops. Yoyo plays forward, then
//   backward, per loop pair. A sequence whose total duration is 0 or less plays at most one pass per
//   Step, so an endless one cannot hang Step.
// - Tweens whose target (a UnityEngine.Object) has been destroyed are killed.
// - Callbacks may create or kill tweens during Step (Step walks a snapshot). An exception thrown by
//   a callback is printed to stderr and Step goes on; a tween whose setter throws is killed.
// - Rotation tweens use Quaternion.Slerp from the start rotation to Quaternion.Euler(target), the
//   shortest path; every RotateMode is treated as RotateMode.Fast.
// - DOShakeRotation uses its own seeded System.Random (reseeded by Clear), so it does not consume
//   UnityEngine.Random and runs the same way every time.

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void DOSetter<in T>(T pNewValue);

    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    /// <summary>Every mode is treated as Fast (shortest path).</summary>
    public enum RotateMode
    {
        Fast
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        internal static System.Random shakeRandom = new System.Random(1234);

        /// <summary>Tweens a float from startValue to endValue, handing each value to setter.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            Tweener t = new Tweener(null, duration, eased => setter(Interp(startValue, endValue, eased)));
            Register(t);
            return t;
        }

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            tweens.Add(s);
            return s;
        }

        /// <summary>Advances every live tween by deltaTime. Called once per frame by the frame loop.</summary>
        public static void Step(float deltaTime)
        {
            if (deltaTime < 0f || float.IsNaN(deltaTime))
            {
                deltaTime = 0f;
            }
            Tween[] snapshot = tweens.ToArray();
            foreach (Tween t in snapshot)
            {
                if (!t.active)
                {
                    continue;
                }
                if (t.HasDeadTarget())
                {
                    t.active = false;
                    continue;
                }
                try
                {
                    t.Advance(deltaTime);
                }
                catch (System.Exception e)
                {
                    t.active = false;
                    System.Console.Error.WriteLine("DOTween stand-in: tween killed after an exception: " + e);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }

        /// <summary>Kills every tween; no callbacks run.</summary>
        public static void Clear()
        {
            foreach (Tween t in tweens)
            {
                t.active = false;
            }
            tweens.Clear();
            shakeRandom = new System.Random(1234);
        }

        internal static void Register(Tween t)
        {
            tweens.Add(t);
            if (t.duration <= 0f)
            {
                // Finished at once: the end value is written now, the completion at the next Step.
                t.RenderLinear(1f, true);
                t.finishPending = true;
            }
        }

        internal static void Unregister(Tween t)
        {
            tweens.Remove(t);
        }

        internal static int KillByTarget(Object target, bool complete)
        {
            int killed = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && (object)t.target != null && ReferenceEquals(t.target, target))
                {
                    t.Kill(complete);
                    killed++;
                }
            }
            return killed;
        }

        internal static float Interp(float from, float to, float t)
        {
            if (t >= 1f)
            {
                return to;
            }
            if (t <= 0f)
            {
                return from;
            }
            return from + (to - from) * t;
        }

        internal static Vector3 Interp(Vector3 from, Vector3 to, float t)
        {
            return new Vector3(Interp(from.x, to.x, t), Interp(from.y, to.y, t), Interp(from.z, to.z, t));
        }

        internal static void RunCallback(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (System.Exception e)
            {
                System.Console.Error.WriteLine("DOTween stand-in: exception in a tween callback: " + e);
            }
        }
    }

    public abstract class Tween
    {
        internal float duration;
        internal int loops = 1;                  // -1 = endless
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.Linear;
        internal TweenCallback onComplete;
        internal Object target;                  // null for tweens without a target (DOTween.To)
        internal bool active = true;             // false once killed or completed
        internal bool finishPending;             // zero-duration free tween: completes at the next Step
        internal bool inSequence;
        float elapsed;

        internal bool Endless
        {
            get { return loops < 0; }
        }

        internal int LoopCount
        {
            get { return loops < 1 ? 1 : loops; }
        }

        /// <summary>Length of one pass through all loops (endless counts as one loop inside a sequence).</summary>
        internal virtual float FullDuration
        {
            get { return System.Math.Max(0f, duration) * LoopCount; }
        }

        internal bool HasDeadTarget()
        {
            return (object)target != null && target == null;
        }

        /// <summary>Kills the tween. With complete, it first jumps to its end and runs OnComplete
        /// (endless tweens are only killed).</summary>
        public void Kill(bool complete = false)
        {
            if (!active)
            {
                return;
            }
            if (complete && !Endless)
            {
                JumpToEnd();
                active = false;
                DOTween.RunCallback(onComplete);
            }
            active = false;
        }

        internal virtual void JumpToEnd()
        {
            Render(FullDuration, true);
        }

        /// <summary>Advances a free (not sequenced) tween.</summary>
        internal virtual void Advance(float dt)
        {
            if (finishPending)
            {
                finishPending = false;
                if (Endless)
                {
                    active = false;
                    return;
                }
                Finish();
                return;
            }
            elapsed += dt;
            if (!Endless && elapsed >= FullDuration)
            {
                Finish();
            }
            else
            {
                Render(elapsed, false);
            }
        }

        void Finish()
        {
            Render(FullDuration, true);
            active = false;
            DOTween.RunCallback(onComplete);
        }

        /// <summary>Writes the value at time (seconds into all loops); atEnd means all loops are done.</summary>
        internal virtual void Render(float time, bool atEnd)
        {
            int loopIndex;
            float frac;
            if (atEnd)
            {
                loopIndex = LoopCount - 1;
                frac = 1f;
            }
            else if (duration <= 0f)
            {
                loopIndex = 0;
                frac = time > 0f ? 1f : 0f;
            }
            else
            {
                loopIndex = (int)System.Math.Floor(time / duration);
                frac = (time - loopIndex * duration) / duration;
                if (!Endless && loopIndex >= LoopCount)
                {
                    loopIndex = LoopCount - 1;
                    frac = 1f;
                }
                if (loopIndex < 0)
                {
                    loopIndex = 0;
                    frac = 0f;
                }
            }
            if (frac > 1f)
            {
                frac = 1f;
            }
            if (loopType == LoopType.Yoyo && (loopIndex % 2) == 1)
            {
                frac = 1f - frac;
            }
            RenderLinear(frac, atEnd);
        }

        /// <summary>Applies the ease to a linear fraction and writes the value.</summary>
        internal void RenderLinear(float frac, bool atEnd)
        {
            if (HasDeadTarget())
            {
                return;
            }
            Apply(Eval(ease, frac));
        }

        internal abstract void Apply(float easedT);

        /// <summary>Runs this element's own OnComplete when a sequence finishes it (forward).</summary>
        internal void CompleteInSequence()
        {
            DOTween.RunCallback(onComplete);
        }

        static float Eval(Ease e, float t)
        {
            if (t <= 0f)
            {
                return 0f;
            }
            if (t >= 1f)
            {
                return 1f;
            }
            switch (e)
            {
                case Ease.InSine:
                    return 1f - (float)System.Math.Cos(t * System.Math.PI / 2);
                case Ease.OutSine:
                    return (float)System.Math.Sin(t * System.Math.PI / 2);
                case Ease.InOutSine:
                    return (float)(-(System.Math.Cos(System.Math.PI * t) - 1) / 2);
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return t * (2f - t);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                default:
                    return t;
            }
        }
    }

    /// <summary>A tween of one value.</summary>
    public class Tweener : Tween
    {
        readonly System.Action<float> apply;

        internal Tweener(Object target, float duration, System.Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.apply = apply;
        }

        internal override void Apply(float easedT)
        {
            apply(easedT);
        }
    }

    /// <summary>Plays its appended tweens one after another.</summary>
    public sealed class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        int index;
        float itemTime;
        bool forward = true;
        int passesDone;

        internal Sequence()
        {
        }

        public Sequence Append(Tween t)
        {
            if (t == null || ReferenceEquals(t, this))
            {
                return this;
            }
            DOTween.Unregister(t);
            t.finishPending = false;
            t.active = true;
            t.inSequence = true;
            items.Add(t);
            return this;
        }

        float PassDuration
        {
            get
            {
                float sum = 0f;
                foreach (Tween t in items)
                {
                    sum += t.FullDuration;
                }
                return sum;
            }
        }

        internal override float FullDuration
        {
            get { return PassDuration * LoopCount; }
        }

        internal override void Apply(float easedT)
        {
        }

        internal override void Render(float time, bool atEnd)
        {
        }

        internal override void JumpToEnd()
        {
            // Plays the rest of the current pass to its end, element by element.
            if (items.Count == 0)
            {
                return;
            }
            if (forward)
            {
                for (int i = index; i < items.Count; i++)
                {
                    items[i].Render(items[i].FullDuration, true);
                }
            }
            else
            {
                for (int i = index; i >= 0; i--)
                {
                    items[i].Render(0f, false);
                }
            }
        }

        internal override void Advance(float dt)
        {
            if (items.Count == 0)
            {
                if (!Endless)
                {
                    active = false;
                    DOTween.RunCallback(onComplete);
                }
                return;
            }
            float pass = PassDuration;
            float remaining = dt;
            int guard = 0;
            while (active)
            {
                if (++guard > 100000)
                {
                    // Float precision guard for very long Steps; the rest of the time is dropped.
                    return;
                }
                Tween item = items[index];
                float d = item.FullDuration;
                float need = forward ? d - itemTime : itemTime;
                if (remaining < need)
                {
                    itemTime += forward ? remaining : -remaining;
                    item.Render(itemTime, false);
                    return;
                }
                remaining -= need;
                if (forward)
                {
                    item.Render(d, true);
                    item.CompleteInSequence();
                }
                else
                {
                    item.Render(0f, false);
                }
                if (!active)
                {
                    return;
                }
                index += forward ? 1 : -1;
                if (index >= 0 && index < items.Count)
                {
                    itemTime = forward ? 0f : items[index].FullDuration;
                    continue;
                }

                // One pass done.
                passesDone++;
                if (!Endless && passesDone >= LoopCount)
                {
                    index = forward ? items.Count - 1 : 0;
                    active = false;
                    DOTween.RunCallback(onComplete);
                    return;
                }
                if (loopType == LoopType.Yoyo)
                {
                    forward = !forward;
                }
                else
                {
                    forward = true;
                }
                index = forward ? 0 : items.Count - 1;
                itemTime = forward ? 0f : items[index].FullDuration;
                if (pass <= 0f)
                {
                    // Guard: a pass that takes no time is played at most once per Step.
                    return;
                }
                if (Endless)
                {
                    // Skip whole periods at once, so a long Step cannot spin.
                    float period = loopType == LoopType.Yoyo ? 2f * pass : pass;
                    if (remaining >= period)
                    {
                        remaining -= (float)System.Math.Floor(remaining / period) * period;
                    }
                }
            }
        }
    }

    public static class TweenExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
            {
                t.ease = ease;
            }
            return t;
        }

        /// <summary>loops -1 repeats forever; 0 counts as 1.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t != null)
            {
                t.loops = loops < 0 ? -1 : (loops == 0 ? 1 : loops);
                t.loopType = loopType;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onComplete = action;
            }
            return t;
        }
    }

    public static class TransformTweenExtensions
    {
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Quaternion from = target.rotation;
            Quaternion to = Quaternion.Euler(endValue);
            return Make(target, duration, t => target.rotation = t >= 1f ? to : Quaternion.Slerp(from, to, t));
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Quaternion from = target.localRotation;
            Quaternion to = Quaternion.Euler(endValue);
            return Make(target, duration, t => target.localRotation = t >= 1f ? to : Quaternion.Slerp(from, to, t));
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.position;
            return Make(target, duration, t => target.position = DOTween.Interp(from, endValue, t));
        }

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration)
        {
            float from = target.position.z;
            return Make(target, duration, t =>
            {
                Vector3 p = target.position;
                target.position = new Vector3(p.x, p.y, DOTween.Interp(from, endValue, t));
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.localScale;
            return Make(target, duration, t => target.localScale = DOTween.Interp(from, endValue, t));
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            float from = target.localScale.y;
            return Make(target, duration, t =>
            {
                Vector3 s = target.localScale;
                target.localScale = new Vector3(s.x, DOTween.Interp(from, endValue, t), s.z);
            });
        }

        /// <summary>Shakes localRotation by random offsets (up to strength degrees per axis) that
        /// decay over the duration; ends exactly at the start rotation. About vibrato shakes per
        /// second; randomness (degrees, 0 to 180) limits how far each shake may turn from the
        /// opposite of the previous one.</summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            Quaternion from = target.localRotation;
            int segments = System.Math.Max(2, (int)System.Math.Round(System.Math.Max(1, vibrato) * System.Math.Max(0f, duration)));
            Vector3[] keys = new Vector3[segments + 1];
            keys[0] = Vector3.zero;
            keys[segments] = Vector3.zero;
            float spread = System.Math.Min(1f, System.Math.Max(0f, randomness) / 180f);
            float sign = 1f;
            for (int i = 1; i < segments; i++)
            {
                float decay = fadeOut ? 1f - (float)i / segments : 1f;
                sign = -sign;
                keys[i] = new Vector3(
                    ShakeAxis(sign, spread) * strength.x * decay,
                    ShakeAxis(sign, spread) * strength.y * decay,
                    ShakeAxis(sign, spread) * strength.z * decay);
            }
            return Make(target, duration, t =>
            {
                if (t >= 1f)
                {
                    target.localRotation = from;
                    return;
                }
                float pos = t * segments;
                int i = System.Math.Min(segments - 1, (int)System.Math.Floor(pos));
                Vector3 offset = DOTween.Interp(keys[i], keys[i + 1], pos - i);
                target.localRotation = from * Quaternion.Euler(offset);
            });
        }

        /// <summary>Kills the tweens whose target is this component (a Transform, a Graphic, ...);
        /// with complete they first jump to their end and run OnComplete. Returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.KillByTarget(target, complete);
        }

        static float ShakeAxis(float sign, float spread)
        {
            // A value in [-1, 1]: mostly the alternating sign, pushed off it by up to 2 * spread.
            double r = DOTween.shakeRandom.NextDouble();
            float v = sign * (1f - 2f * spread * (float)r);
            return v;
        }

        internal static Tweener Make(Object target, float duration, System.Action<float> apply)
        {
            Tweener t = new Tweener(target, duration, apply);
            DOTween.Register(t);
            return t;
        }
    }

    public static class GraphicTweenExtensions
    {
        /// <summary>Fades the graphic's color alpha to endValue.</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float from = target.color.a;
            return TransformTweenExtensions.Make(target, duration, t =>
            {
                Color c = target.color;
                target.color = new Color(c.r, c.g, c.b, DOTween.Interp(from, endValue, t));
            });
        }
    }
}

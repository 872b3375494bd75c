// Stand-in for DOTween (DG.Tweening): real tweens run in the engine stand-in's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad,
        OutBack,
        OutExpo
    }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object target;
        internal Ease ease = Ease.OutQuad;
        internal float delay;
        internal TweenCallback onComplete;
        internal bool complete;
        internal bool killed;

        // Advances by dt; true once the tween has finished (completed, killed or its target destroyed).
        internal bool Step(float dt)
        {
            if (killed || complete)
            {
                return true;
            }
            if (target is UnityEngine.Object && (UnityEngine.Object)target == null)
            {
                killed = true;
                return true;
            }
            if (delay > 0)
            {
                delay -= dt;
                if (delay > 0)
                {
                    return false;
                }
                dt = -delay;
                delay = 0;
            }
            if (!Run(dt))
            {
                return false;
            }
            Finish();
            return true;
        }

        internal void Finish()
        {
            complete = true;
            if (onComplete != null)
            {
                onComplete();
            }
        }

        // Plays dt more seconds; true when the end is reached.
        internal abstract bool Run(float dt);

        // Jumps to the end value (used by Kill with complete = true).
        internal abstract void GoToEnd();
    }

    public class Tweener : Tween
    {
        readonly float duration;
        readonly Func<Action<float>> setup;
        Action<float> apply;
        float elapsed;

        // setup reads the current value when the tween starts and returns the setter for an eased 0..1 position.
        internal Tweener(object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            this.setup = setup;
        }

        internal override bool Run(float dt)
        {
            if (apply == null && setup != null)
            {
                apply = setup();
            }
            elapsed += dt;
            float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
            if (apply != null)
            {
                apply(t >= 1 ? 1 : Evaluate(ease, t));
            }
            return t >= 1;
        }

        internal override void GoToEnd()
        {
            elapsed = duration;
            Run(0);
        }

        static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutBack:
                    const float s = 1.70158f;
                    t -= 1;
                    return t * t * ((s + 1) * t + s) + 1;
                case Ease.OutExpo:
                    return 1 - (float)Math.Pow(2, -10 * t);
                default:
                    return t * (2 - t);
            }
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();
        int index;

        public Sequence Append(Tween t)
        {
            DOTween.live.Remove(t);
            items.Add(t);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            items.Add(new Tweener(null, interval, null));
            return this;
        }

        /// <summary>
        /// The sequence's own ease is never used here, so SetEase on a Sequence changes nothing in
        /// this stub, unlike DOTween, where it eases the whole sequence's timeline.
        /// </summary>
        internal override bool Run(float dt)
        {
            while (index < items.Count)
            {
                if (!items[index].Step(dt))
                {
                    return false;
                }
                index++;
                dt = 0;
            }
            return true;
        }

        internal override void GoToEnd()
        {
            for (; index < items.Count; index++)
            {
                Tween t = items[index];
                if (!t.killed && !t.complete)
                {
                    t.GoToEnd();
                    t.Finish();
                }
            }
        }
    }

    public class TweenWaitForCompletion : CustomYieldInstruction
    {
        readonly Tween tween;

        public TweenWaitForCompletion(Tween tween)
        {
            this.tween = tween;
        }

        public override bool keepWaiting
        {
            get { return !tween.complete && !tween.killed; }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> live = new List<Tween>();
        static bool hooked;

        public static Sequence Sequence()
        {
            return Register(new Sequence());
        }

        public static int Kill(object target, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in live.ToArray())
            {
                if (t.target == target && t.target != null && !t.killed && !t.complete)
                {
                    live.Remove(t);
                    if (complete)
                    {
                        t.delay = 0;
                        t.GoToEnd();
                        t.Finish();
                    }
                    else
                    {
                        t.killed = true;
                    }
                    n++;
                }
            }
            return n;
        }

        public static bool IsTweening(object target)
        {
            foreach (Tween t in live)
            {
                if (t.target == target && t.target != null && !t.killed && !t.complete)
                {
                    return true;
                }
            }
            return false;
        }

        internal static T Register<T>(T tween) where T : Tween
        {
            if (!hooked)
            {
                hooked = true;
                EngineLoop.onUpdate += Update;
            }
            live.Add(tween);
            return tween;
        }

        internal static Tweener To(object target, float duration, Func<Action<float>> setup)
        {
            return Register(new Tweener(target, duration, setup));
        }

        static void Update()
        {
            float dt = Time.deltaTime;
            // Callbacks may start or kill tweens: new ones wait for the next frame.
            foreach (Tween t in live.ToArray())
            {
                if (live.Contains(t) && t.Step(dt))
                {
                    live.Remove(t);
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            return new TweenWaitForCompletion(t);
        }
    }
}

// Stand-in for DOTween (DG.Tweening): tweens, sequences, loops and eases that advance with the engine's frames.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InQuad, OutQuad, InOutQuad }   // OutQuad: DOTween's default for tweens nothing sets
    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal bool relative, started, inSequence;
        float elapsed;

        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

        internal abstract bool TargetGone { get; }
        internal abstract void Render(float eased);

        // Puts the tween where it is at time t of its whole run (loops included).
        internal void Goto(float t)
        {
            started = true;
            float local;
            int cycle;
            if (t >= FullDuration)
            {
                cycle = loops - 1;
                local = duration;
            }
            else
            {
                cycle = (int)(t / duration);
                local = t - cycle * duration;
            }
            if (loopType == LoopType.Yoyo && cycle % 2 == 1)
                local = duration - local;
            Render(Evaluate(local / duration));
        }

        float Evaluate(float p)
        {
            switch (ease)
            {
                case Ease.InQuad: return p * p;
                case Ease.OutQuad: return -p * (p - 2);
                case Ease.InOutQuad: return p < 0.5f ? 2 * p * p : -1 + (4 - 2 * p) * p;
                default: return p;
            }
        }

        // Runs once a frame for each tween that is not inside a sequence; false when it is done.
        internal bool Advance(float dt)
        {
            if (TargetGone)
                return false;
            elapsed += dt;
            Goto(elapsed);
            return elapsed < FullDuration;
        }
    }

    public class Tweener : Tween
    {
        readonly UnityEngine.Object target;
        readonly Func<Tweener, Action<float>> setup;
        Action<float> apply;

        internal Tweener(UnityEngine.Object target, float duration, Ease ease, Func<Tweener, Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            this.ease = ease;
            this.setup = setup;
            TweenManager.Add(this);
        }

        internal override bool TargetGone { get { return target == null; } }

        internal override void Render(float eased)
        {
            if (apply == null)
                apply = setup(this);   // start values are taken when the tween first plays
            apply(eased);
        }
    }

    public class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> children = new List<KeyValuePair<float, Tween>>();

        internal Sequence()
        {
            ease = Ease.Linear;
            TweenManager.Add(this);
        }

        internal void Place(float at, Tween t)
        {
            t.inSequence = true;
            children.Add(new KeyValuePair<float, Tween>(at, t));
            duration = Math.Max(duration, at + t.FullDuration);
        }

        internal override bool TargetGone
        {
            get { return children.Exists(c => c.Value.TargetGone); }
        }

        internal override void Render(float eased)
        {
            float time = eased * duration;
            foreach (KeyValuePair<float, Tween> c in children)
                if (c.Value.started || time >= c.Key)
                    c.Value.Goto(Math.Min(Math.Max(time - c.Key, 0), c.Value.FullDuration));
        }
    }

    public class TweenParams
    {
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;

        public TweenParams SetLoops(int loops, LoopType? loopType = null)
        {
            this.loops = loops;
            this.loopType = loopType ?? LoopType.Restart;
            return this;
        }

        /// <summary>
        /// overshootOrAmplitude and period are ignored in this stub; DOTween uses them for its
        /// Back, Elastic and Flash eases, which this stub lacks.
        /// </summary>
        public TweenParams SetEase(Ease ease, float? overshootOrAmplitude = null, float? period = null)
        {
            this.ease = ease;
            return this;
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }
}

namespace DG.Tweening.Core
{
    internal static class TweenManager
    {
        static readonly List<Tween> playing = new List<Tween>();

        internal static void Add(Tween t)
        {
            // Subscribing afresh each time keeps exactly one handler, also after Engine.Reset clears the event.
            Engine.Tweens -= Update;
            Engine.Tweens += Update;
            playing.Add(t);
        }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in playing.ToArray())
                if (t.inSequence || !t.Advance(dt))
                    playing.Remove(t);
        }
    }
}

// Stand-in for DOTween's core (DG.Tweening: DOTween, Tween, Tweener, Sequence): tweens advanced each frame over game time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// Only four eases exist here, while DOTween offers many more, such as the sine, cubic and
    /// elastic families. OutQuad as the default matches DOTween's own default ease.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        InBack,
        OutBack
    }

    /// <summary>
    /// Only Restart and Yoyo exist here; DOTween also has Incremental.
    /// </summary>
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public abstract class Tween
    {
        const float Eps = 0.0001f;

        internal object target;
        internal float duration, delay;
        internal double time;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool independent, autoKill = true, paused, initialized, playedOnce, complete, killed;
        internal Sequence parent;
        internal float sequenceStart;
        internal TweenCallback onStart, onUpdate, onComplete;

        // delay plus every loop (an endless tween counts one loop)
        internal float FullTime
        {
            get { return delay + duration * Math.Max(loops, 1); }
        }

        protected abstract void Startup();
        protected abstract void Apply(float position);
        protected abstract void Reset();

        // Moves the tween to `t` seconds since it was (re)started, delay included.
        internal void Goto(double t)
        {
            if (killed || complete)
            {
                return;
            }
            time = t;
            if (time < delay)
            {
                return;
            }
            if (!initialized)
            {
                initialized = true;
                Startup();
            }
            if (!playedOnce)
            {
                playedOnce = true;
                Call(onStart);
            }
            double local = time - delay;
            bool done = loops >= 0 && local >= duration * loops - Eps;
            int loop;
            float position;
            if (done)
            {
                loop = loops - 1;
                position = duration;
            }
            else if (duration <= 0f)
            {
                loop = 0;
                position = 0f;
            }
            else
            {
                loop = (int)(local / duration);
                position = (float)Math.Min(local - loop * (double)duration, duration);
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                position = duration - position;
            }
            Apply(position);
            Call(onUpdate);
            if (done)
            {
                complete = true;
                Call(onComplete);
                if (autoKill && parent == null)
                {
                    killed = true;
                }
            }
        }

        internal void Rewind(bool includeDelay)
        {
            time = includeDelay ? 0f : delay;
            complete = false;
            if (initialized)
            {
                Reset();
            }
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static float Evaluate(Ease ease, float k)
        {
            if (k <= 0f)
            {
                return 0f;
            }
            if (k >= 1f)
            {
                return 1f;
            }
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear:
                    return k;
                case Ease.InBack:
                    return k * k * ((s + 1f) * k - s);
                case Ease.OutBack:
                    k -= 1f;
                    return k * k * ((s + 1f) * k + s) + 1f;
                default:
                    return -k * (k - 2f);
            }
        }
    }

    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> apply;

        protected override void Startup()
        {
            startup();
        }

        protected override void Apply(float position)
        {
            apply(Evaluate(ease, duration > 0f ? position / duration : 1f));
        }

        protected override void Reset()
        {
            apply(0f);
        }
    }

    public class Sequence : Tween
    {
        readonly List<Tween> children = new List<Tween>();

        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            if (t == null || t.killed)
            {
                return this;
            }
            if (t.loops < 0)
            {
                t.loops = 1;
            }
            t.parent = this;
            t.sequenceStart = atPosition;
            children.Add(t);
            duration = Math.Max(duration, atPosition + t.FullTime);
            return this;
        }

        protected override void Startup()
        {
        }

        protected override void Apply(float position)
        {
            foreach (Tween t in children)
            {
                if (position >= t.sequenceStart)
                {
                    t.Goto(position - t.sequenceStart);
                }
            }
        }

        protected override void Reset()
        {
            for (int i = children.Count - 1; i >= 0; i--)
            {
                children[i].Rewind(true);
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenUpdater updater;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make(null, getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Make(null, getter, setter, endValue, duration, (a, b, k) => (int)Math.Round(a + ((double)b - a) * k));
        }

        public static Sequence Sequence()
        {
            Sequence s = new Sequence();
            Add(s);
            return s;
        }

        /// <summary>
        /// Matches a tween only when its target is the same reference, while DOTween's IsTweening
        /// also matches tweens by id.
        /// </summary>
        public static bool IsTweening(object targetOrId)
        {
            foreach (Tween t in tweens)
            {
                if (!t.killed && t.parent == null && ReferenceEquals(t.target, targetOrId))
                {
                    return true;
                }
            }
            return false;
        }

        // A tween from the getter's value (read when it starts) to endValue; exactly the start at 0 and the end at 1.
        internal static Tweener Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            T start = default(T);
            Tweener t = new Tweener();
            t.target = target;
            t.duration = duration;
            t.startup = () => start = getter();
            t.apply = k => setter(k == 0f ? start : k == 1f ? endValue : lerp(start, endValue, k));
            Add(t);
            return t;
        }

        internal static int KillTarget(object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.killed && t.parent == null && ReferenceEquals(t.target, target))
                {
                    t.Kill(complete);
                    n++;
                }
            }
            return n;
        }

        static void Add(Tween t)
        {
            if (updater == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                updater = go.AddComponent<DOTweenUpdater>();
            }
            tweens.Add(t);
        }

        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            int count = tweens.Count;
            for (int i = 0; i < count; i++)
            {
                Tween t = tweens[i];
                if (t.killed || t.paused || t.complete || t.parent != null)
                {
                    continue;
                }
                if (t.target is UnityEngine.Object o && !o)
                {
                    t.killed = true;
                    continue;
                }
                try
                {
                    t.Goto(t.time + (t.independent ? unscaledDeltaTime : deltaTime));
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    t.killed = true;
                }
            }
            tweens.RemoveAll(t => t.killed || t.parent != null);
        }
    }

    // The hidden object that advances every live tween once a frame.
    internal class DOTweenUpdater : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }
    }
}

// Stand-in for DOTween (DG.Tweening, not available here): tweens and sequences driven by the engine stand-in's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InQuad, OutQuad }

    public enum PathType { Linear, CatmullRom }

    public enum PathMode { Full3D }

    /// <summary>A timed change. Time runs from 0 (delay first, then each loop in turn); callbacks fire as it passes.</summary>
    public abstract class Tween
    {
        public object id;
        public TweenCallback onComplete;
        internal object target;
        internal TweenCallback onUpdate;
        internal float delay;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true, independentUpdate, playing = true, active = true, started, completed;
        internal Sequence owner;
        float pos;
        int doneLoops;

        internal Tween() { DOTween.Add(this); }

        internal abstract float LoopDuration { get; }
        internal virtual void Begin() { }
        internal abstract void Render(float loopTime);
        internal virtual void RestartLoop() { }

        internal float FullDuration(bool includeLoops)
        {
            if (!includeLoops) return LoopDuration;
            return loops < 0 ? float.PositiveInfinity : LoopDuration * loops;
        }

        /// <summary>Moves this tween's clock to the given time (delay included), rendering and firing callbacks on the way.</summary>
        internal void MoveTo(float to)
        {
            if (!active || completed) return;
            if (target is UnityEngine.Object uo && uo == null) { Kill(false); return; }
            pos = to;
            if (pos < delay) return;
            if (!started) { started = true; Begin(); }
            float d = LoopDuration;
            float t = pos - delay;
            while (active)
            {
                float loopTime = t - doneLoops * d;
                if (loopTime < d)
                {
                    Render(loopTime);
                    if (active) onUpdate?.Invoke();
                    return;
                }
                Render(d);
                if (!active) return;
                onUpdate?.Invoke();
                doneLoops++;
                if (loops >= 0 && doneLoops >= loops)
                {
                    completed = true;
                    onComplete?.Invoke();
                    if (owner == null && autoKill) Kill(false); else playing = false;
                    return;
                }
                RestartLoop();
                if (d <= 0) return; // a zero-length loop repeats once a frame
            }
        }

        internal void Advance(float dt) { if (playing) MoveTo(pos + dt); }

        /// <summary>Back to time 0 (values at their start, no callback fired), for a new loop of the owning sequence or a restart.</summary>
        internal void Rewind()
        {
            pos = 0; doneLoops = 0; completed = false;
            if (started) RestartLoop();
        }

        internal void Complete()
        {
            if (!active || completed) return;
            int n = loops < 0 ? doneLoops + 1 : loops;
            MoveTo(delay + LoopDuration * n);
        }

        internal void Kill(bool complete)
        {
            if (!active) return;
            if (complete) Complete();
            active = false; playing = false;
        }

        internal void Restart()
        {
            if (!active) return;
            Rewind();
            playing = true;
        }
    }

    /// <summary>A tween that drives one value from its start (read when it starts) to its end with the ease applied.</summary>
    public class Tweener : Tween
    {
        readonly float duration;
        readonly Action begin;
        readonly Action<float> apply;

        internal Tweener(object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target; this.duration = duration; this.begin = begin; this.apply = apply;
        }

        internal override float LoopDuration => duration;
        internal override void Begin() => begin?.Invoke();
        internal override void Render(float loopTime) => apply?.Invoke(EaseValue(ease, duration <= 0 ? 1f : loopTime / duration));
        internal override void RestartLoop() => apply?.Invoke(EaseValue(ease, 0f));

        internal static float EaseValue(Ease e, float k)
        {
            if (k < 0) k = 0; else if (k > 1) k = 1;
            switch (e)
            {
                case Ease.Linear: return k;
                case Ease.InQuad: return k * k;
                default: return k * (2f - k);
            }
        }
    }

    /// <summary>Tweens, callbacks and intervals laid one after another on a time line.</summary>
    public sealed class Sequence : Tween
    {
        sealed class Item { public float at; public Tween tween; public TweenCallback callback; public bool fired; }
        readonly List<Item> items = new List<Item>();
        float duration;

        internal Sequence() { }

        internal override float LoopDuration => duration;

        public Sequence Append(Tween t)
        {
            t.owner = this; t.playing = true;
            items.Add(new Item { at = duration, tween = t });
            float span = t.delay + (t.loops < 0 ? t.LoopDuration : t.FullDuration(true));
            duration += span;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Item { at = duration, callback = callback });
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        internal override void Render(float loopTime)
        {
            foreach (Item it in items.ToArray())
            {
                if (!active) return;
                if (loopTime < it.at) break;
                if (it.callback != null)
                {
                    if (!it.fired) { it.fired = true; it.callback(); }
                }
                else it.tween.MoveTo(loopTime - it.at);
            }
        }

        internal override void RestartLoop()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                items[i].fired = false;
                if (items[i].tween != null) items[i].tween.Rewind();
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static TweenRunner runner;

        internal static void Add(Tween t)
        {
            if (runner == null)
            {
                var go = new GameObject("[DOTween]");
                go.hideFlags = HideFlags.HideInHierarchy;
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            tweens.Add(t);
        }

        public static Sequence Sequence() => new Sequence();

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            float from = 0;
            return new Tweener(null, duration, () => from = getter(), k => setter(from + (endValue - from) * k));
        }

        public static Tweener To(Func<int> getter, Action<int> setter, int endValue, float duration)
        {
            int from = 0;
            return new Tweener(null, duration, () => from = getter(), k => setter((int)Math.Round(from + (endValue - from) * (double)k)));
        }

        /// <summary>Kills every running tween whose id or target equals the given one; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.active || t.owner != null) continue;
                if (Equals(t.id, targetOrId) || Equals(t.target, targetOrId)) { t.Kill(complete); n++; }
            }
            return n;
        }

        /// <summary>One frame: advances every playing top-level tween and drops the dead ones.</summary>
        internal static void Step(float dt, float unscaledDt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                // Safe mode: a tween whose target went away (its getter or setter throws) is killed, the others go on.
                try { if (t.active && t.owner == null) t.Advance(t.independentUpdate ? unscaledDt : dt); }
                catch (Exception e) { t.active = false; Debug.LogWarning("DOTween: a tween's target failed, the tween is killed: " + e.Message); }
            }
            tweens.RemoveAll(t => !t.active || t.owner != null);
        }
    }

    /// <summary>The hidden object whose Update drives all tweens.</summary>
    internal class TweenRunner : MonoBehaviour
    {
        void Update() => DOTween.Step(Time.deltaTime, Time.unscaledDeltaTime);
    }
}

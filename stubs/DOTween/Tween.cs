// Replacement for DOTween (DG.Tweening), written from the game's callers: the Tween / Tweener / Sequence
// hierarchy with its timeline (delay, duration, loops, speed based, callbacks, kill), TweenerCore and the
// value tweeners behind DOTween.To and the Transform shortcuts (float, int, Color, Vector3, rotation, path).
using System;
using System.Collections.Generic;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public float timeScale = 1f;

        internal object target;
        internal float delay, duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool isRelative, isSpeedBased, isFrom, isIndependentUpdate;
        internal UpdateType updateType;
        internal TweenCallback onStart, onPlay, onPause, onComplete, onKill;
        internal Sequence sequenceParent;
        internal int creationFrame;

        internal bool active = true, isPlaying = true, isComplete;
        internal bool startupDone, started;
        internal float fullPosition; // time played, delay included
        internal const float Epsilon = 1e-4f;

        /// <summary>Delay plus all loops; infinite for infinite loops.</summary>
        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; }
        }

        internal bool IsPlayingNow()
        {
            return active && isPlaying && !isComplete;
        }

        internal void Tick(float deltaTime)
        {
            if (isPlaying && !isComplete) Goto(fullPosition + deltaTime * timeScale);
        }

        /// <summary>Moves the tween to the given played time (delay included) and raises the callbacks on the way.</summary>
        internal void Goto(float position)
        {
            if (!active) return;
            fullPosition = position;
            if (position < delay) return;
            if (target is UnityEngine.Object o && o == null)
            {
                // Safe mode: the target was destroyed.
                DoKill(false);
                return;
            }
            if (!startupDone && !SafeStartup()) return;
            if (!started)
            {
                started = true;
                Call(onStart);
                if (active) Call(onPlay);
                if (!active) return;
            }

            float local = position - delay;
            bool complete;
            int loopIndex;
            float pos;
            // A tenth of a millisecond of slack keeps summed frame times from finishing a frame late.
            if (duration <= 0f || (loops > 0 && local >= duration * loops - Epsilon))
            {
                complete = true;
                loopIndex = Math.Max(loops, 1) - 1;
                pos = duration;
            }
            else
            {
                complete = false;
                loopIndex = (int)Math.Min(local / duration, int.MaxValue - 1);
                pos = local - duration * loopIndex;
            }

            try
            {
                Evaluate(pos, loopIndex, complete);
            }
            catch (Exception e)
            {
                // Safe mode: the tween is killed; the error is logged and kept as an engine error.
                Report(e);
                DoKill(false);
                return;
            }
            if (complete && active && !isComplete)
            {
                isComplete = true;
                Call(onComplete);
                if (active && sequenceParent == null) DoKill(false);
            }
        }

        internal bool SafeStartup()
        {
            startupDone = true;
            try
            {
                Startup();
                return true;
            }
            catch (Exception e)
            {
                Report(e);
                DoKill(false);
                return false;
            }
        }

        internal abstract void Startup();

        /// <summary>Applies the state at a position inside a loop.</summary>
        internal abstract void Evaluate(float pos, int loopIndex, bool complete);

        internal void DoKill(bool complete)
        {
            if (!active) return;
            if (complete && loops >= 0 && !isComplete) Goto(FullDuration);
            if (!active) return;
            active = false;
            isPlaying = false;
            TweenManager.Remove(this);
            KillChildren();
            Call(onKill);
        }

        internal virtual void KillChildren()
        {
        }

        internal void Play()
        {
            if (!active || isPlaying || isComplete) return;
            isPlaying = true;
            if (started) Call(onPlay);
        }

        internal void Pause()
        {
            if (!active || !isPlaying) return;
            isPlaying = false;
            Call(onPause);
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        private static void Report(Exception e)
        {
            // Besides being logged, the error is added to EngineLoop.Errors, which the host's exit
            // code counts; DOTween's safe mode only logs it.
            EngineLoop.Errors.Add(e);
            Debug.LogException(e);
        }
    }

    public abstract class Tweener : Tween
    {
        internal override void Evaluate(float pos, int loopIndex, bool complete)
        {
            float p = duration > 0f ? pos / duration : 1f;
            if (loopType == LoopType.Yoyo && (loopIndex & 1) == 1) p = 1f - p;
            Apply(Eases.Evaluate(ease, p), loopType == LoopType.Incremental ? loopIndex : 0);
        }

        /// <summary>Sets the value at eased progress e, moved on by whole changes for incremental loops.</summary>
        internal abstract void Apply(float e, int increments);

        /// <summary>For speed-based tweens the duration holds the speed until the start values are known.</summary>
        protected void SpeedToDuration(float distance)
        {
            if (!isSpeedBased) return;
            duration = duration > 0f ? distance / duration : 0f;
            isSpeedBased = false;
        }
    }

    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            internal float at;
            internal Tween tween;
            internal TweenCallback callback;
            internal bool fired;
        }

        private readonly List<Item> _items = new List<Item>();
        private float _lastInsert, _lastPos;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        internal Sequence Insert(float at, Tween t)
        {
            if (t == null || !t.active || t.sequenceParent != null || t == this) return this;
            t.isSpeedBased = false; // as in DOTween: speed based has no effect on a tween nested in a Sequence
            t.sequenceParent = this;
            t.isPlaying = true;
            _items.Add(new Item { at = at, tween = t });
            _lastInsert = at;
            // A nested tween with infinite loops makes the whole Sequence infinite here, where
            // DOTween changes such loops to 1.
            duration = Math.Max(duration, at + t.FullDuration);
            return this;
        }

        internal Sequence InsertCallback(float at, TweenCallback callback)
        {
            _items.Add(new Item { at = at, callback = callback });
            duration = Math.Max(duration, at);
            return this;
        }

        internal float LastInsert
        {
            get { return _lastInsert; }
        }

        internal override void Startup()
        {
        }

        /// <summary>
        /// The Sequence's ease and loop type are ignored: progress is linear and every loop replays
        /// forward. DOTween eases the whole timeline and plays Yoyo loops backwards.
        /// </summary>
        internal override void Evaluate(float pos, int loopIndex, bool complete)
        {
            if (pos < _lastPos)
            {
                // A new loop: the children play again from their start.
                foreach (var item in _items)
                {
                    item.fired = false;
                    if (item.tween == null) continue;
                    item.tween.fullPosition = 0f;
                    item.tween.isComplete = false;
                }
            }
            _lastPos = pos;
            foreach (var item in _items.ToArray())
            {
                if (!active) return;
                if (item.callback != null)
                {
                    if (!item.fired && (pos >= item.at - Epsilon || complete))
                    {
                        item.fired = true;
                        Call(item.callback);
                    }
                }
                else if (!item.tween.isComplete && (pos >= item.at || complete))
                {
                    item.tween.Goto(complete ? Math.Max(pos - item.at, item.tween.FullDuration) : pos - item.at);
                }
            }
        }

        internal override void KillChildren()
        {
            foreach (var item in _items)
            {
                if (item.tween == null || !item.tween.active) continue;
                item.tween.active = false;
                TweenManager.Remove(item.tween);
                item.tween.KillChildren();
            }
        }
    }
}

namespace DG.Tweening.Core
{
    public abstract class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public T2 startValue, endValue, changeValue;
        public TPlugOptions plugOptions;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;
    }

    /// <summary>Tweener for values that add and scale (float, int, Color, Vector3): relative, From and speed based.</summary>
    internal abstract class ValueTweener<T, TOpt> : TweenerCore<T, T, TOpt> where TOpt : struct
    {
        protected abstract T Add(T a, T b, float k);
        protected abstract float Length(T v);
        protected abstract void Set(T value);

        internal override void Startup()
        {
            T current = getter();
            T end = isRelative ? Add(current, endValue, 1f) : endValue;
            startValue = isFrom ? end : current;
            endValue = isFrom ? current : end;
            changeValue = Add(endValue, startValue, -1f);
            SpeedToDuration(Length(changeValue));
        }

        internal override void Apply(float e, int increments)
        {
            // At the very end the end value is set exactly.
            Set(e == 1f && increments == 0 ? endValue : Add(startValue, changeValue, e + increments));
        }
    }

    internal sealed class FloatTweener : ValueTweener<float, FloatOptions>
    {
        protected override float Add(float a, float b, float k) { return a + b * k; }
        protected override float Length(float v) { return Math.Abs(v); }
        protected override void Set(float value) { setter(value); }
    }

    internal sealed class IntTweener : ValueTweener<int, NoOptions>
    {
        protected override int Add(int a, int b, float k) { return (int)Math.Round(a + b * (double)k); }
        protected override float Length(int v) { return Math.Abs(v); }
        protected override void Set(int value) { setter(value); }
    }

    internal sealed class ColorTweener : ValueTweener<Color, ColorOptions>
    {
        protected override Color Add(Color a, Color b, float k)
        {
            return new Color(a.r + b.r * k, a.g + b.g * k, a.b + b.b * k, a.a + b.a * k);
        }

        protected override float Length(Color v)
        {
            return plugOptions.alphaOnly ? Math.Abs(v.a) : Mathf.Sqrt(v.r * v.r + v.g * v.g + v.b * v.b + v.a * v.a);
        }

        protected override void Set(Color value)
        {
            if (plugOptions.alphaOnly)
            {
                Color c = getter();
                c.a = value.a;
                value = c;
            }
            setter(value);
        }
    }

    internal sealed class VectorTweener : ValueTweener<Vector3, VectorOptions>
    {
        protected override Vector3 Add(Vector3 a, Vector3 b, float k) { return a + b * k; }

        protected override float Length(Vector3 v)
        {
            switch (plugOptions.axisConstraint)
            {
                case AxisConstraint.X: return Math.Abs(v.x);
                case AxisConstraint.Y: return Math.Abs(v.y);
                case AxisConstraint.Z: return Math.Abs(v.z);
                default: return v.magnitude;
            }
        }

        protected override void Set(Vector3 value)
        {
            if (plugOptions.snapping)
                value = new Vector3(Mathf.Round(value.x), Mathf.Round(value.y), Mathf.Round(value.z));
            if (plugOptions.axisConstraint != AxisConstraint.None)
            {
                // Only the constrained axis moves; the others keep their current value.
                Vector3 v = getter();
                if (plugOptions.axisConstraint == AxisConstraint.X) v.x = value.x;
                else if (plugOptions.axisConstraint == AxisConstraint.Y) v.y = value.y;
                else v.z = value.z;
                value = v;
            }
            setter(value);
        }
    }

    /// <summary>Rotation by Euler angles: Fast takes the shortest way per axis, LocalAxisAdd adds the angles in local axes.</summary>
    internal sealed class RotationTweener : TweenerCore<Quaternion, Vector3, QuaternionOptions>
    {
        private Quaternion _startRotation;

        internal override void Startup()
        {
            _startRotation = getter();
            startValue = _startRotation.eulerAngles;
            // Only LocalAxisAdd is told apart. FastBeyond360 and WorldAxisAdd rotate like Fast
            // here, taking the shortest way per axis, unlike DOTween.
            if (plugOptions.rotateMode == RotateMode.LocalAxisAdd || isRelative)
            {
                changeValue = endValue;
            }
            else
            {
                changeValue = new Vector3(Shortest(startValue.x, endValue.x), Shortest(startValue.y, endValue.y), Shortest(startValue.z, endValue.z));
            }
            endValue = startValue + changeValue;
            SpeedToDuration(changeValue.magnitude);
        }

        private static float Shortest(float from, float to)
        {
            float d = Mathf.Repeat(to, 360f) - Mathf.Repeat(from, 360f);
            if (d > 180f) d -= 360f;
            else if (d < -180f) d += 360f;
            return d;
        }

        internal override void Apply(float e, int increments)
        {
            Vector3 angles = changeValue * (e + increments);
            setter(plugOptions.rotateMode == RotateMode.LocalAxisAdd
                ? _startRotation * Quaternion.Euler(angles)
                : Quaternion.Euler(startValue + angles));
        }
    }

    internal sealed class PathTweener : TweenerCore<Vector3, Path, PathOptions>
    {
        internal override void Startup()
        {
            // isRelative is not read, so waypoints stay absolute; DOTween offsets them by the
            // start position for a relative path.
            endValue.Build(getter(), plugOptions.isClosedPath);
            startValue = changeValue = endValue;
            SpeedToDuration(endValue.length);
        }

        /// <summary>
        /// Increments are ignored, so incremental loops replay the same path instead of moving on
        /// as in DOTween.
        /// </summary>
        internal override void Apply(float e, int increments)
        {
            setter(endValue.At(e));
        }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct NoOptions { }
    public struct FloatOptions { }
    public struct ColorOptions { public bool alphaOnly; }
    public struct VectorOptions { public AxisConstraint axisConstraint; public bool snapping; }
    public struct QuaternionOptions { public RotateMode rotateMode; }
    public struct PathOptions { public PathMode mode; public bool isClosedPath; }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    /// <summary>A path from the start position through the waypoints, walked at constant speed.</summary>
    public class Path
    {
        internal Vector3[] wps;
        internal PathType type;
        internal int resolution;
        public float length;
        private Vector3[] _points;
        private float[] _lengths;

        internal void Build(Vector3 start, bool closed)
        {
            var p = new List<Vector3> { start };
            p.AddRange(wps);
            if (closed) p.Add(start);
            var points = new List<Vector3> { p[0] };
            int steps = type == PathType.CatmullRom ? Math.Max(resolution, 1) : 1;
            for (int i = 0; i < p.Count - 1; i++)
            {
                Vector3 p0 = i > 0 ? p[i - 1] : closed ? p[p.Count - 2] : p[i];
                Vector3 p3 = i + 2 < p.Count ? p[i + 2] : closed ? p[1] : p[i + 1];
                for (int s = 1; s <= steps; s++)
                {
                    float t = (float)s / steps;
                    points.Add(steps == 1 ? p[i + 1] : 0.5f * (2f * p[i] + (p[i + 1] - p0) * t
                        + (2f * p0 - 5f * p[i] + 4f * p[i + 1] - p3) * (t * t)
                        + (3f * p[i] - p0 - 3f * p[i + 1] + p3) * (t * t * t)));
                }
            }
            _points = points.ToArray();
            _lengths = new float[_points.Length];
            for (int i = 1; i < _points.Length; i++)
                _lengths[i] = _lengths[i - 1] + Vector3.Distance(_points[i - 1], _points[i]);
            length = _lengths[_lengths.Length - 1];
        }

        /// <summary>The point at a fraction of the path's length.</summary>
        internal Vector3 At(float percentage)
        {
            if (percentage >= 1f || length <= 0f) return _points[_points.Length - 1];
            float d = Math.Max(percentage, 0f) * length;
            int i = 1;
            while (i < _points.Length - 1 && _lengths[i] < d) i++;
            float seg = _lengths[i] - _lengths[i - 1];
            return seg > 0f ? Vector3.Lerp(_points[i - 1], _points[i], (d - _lengths[i - 1]) / seg) : _points[i];
        }
    }
}

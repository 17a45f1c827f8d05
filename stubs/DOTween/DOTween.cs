// Replacement for DOTween (DG.Tweening), written from the game's callers: the enums, delegates and the
// static DOTween entry points the game uses, the hidden updater that advances tweens on the engine
// stand-in's frame loop, and the ease formulas for the Ease values the game names.
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InBack, OutBack }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D }
    public enum RotateMode { Fast, LocalAxisAdd }
    public enum UpdateType { Normal, Late }
    public enum AxisConstraint { None = 0, X = 2, Y = 4, Z = 8 }

    public delegate void TweenCallback();

    public static class DOTween
    {
        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return TweenManager.Add(new FloatTweener(), getter, setter, endValue, duration);
        }

        public static TweenerCore<int, int, NoOptions> To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return TweenManager.Add(new IntTweener(), getter, setter, endValue, duration);
        }

        public static TweenerCore<Color, Color, ColorOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return TweenManager.Add(new ColorTweener(), getter, setter, endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return TweenManager.Add(new VectorTweener(), getter, setter, endValue, duration);
        }

        /// <summary>Tweens only the alpha of a colour; r, g, b are read back on every step.</summary>
        public static TweenerCore<Color, Color, ColorOptions> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            var t = TweenManager.Add(new ColorTweener(), getter, setter, new Color(0f, 0f, 0f, endValue), duration);
            t.plugOptions.alphaOnly = true;
            return t;
        }

        public static Sequence Sequence()
        {
            var s = new Sequence();
            TweenManager.Register(s);
            return s;
        }

        /// <summary>True while a live tween (also one nested in a sequence) has this target.</summary>
        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            if (targetOrId == null) return false;
            foreach (var t in TweenManager.Tweens)
                if (t.active && Equals(t.target, targetOrId) && (!alsoCheckIfIsPlaying || t.IsPlayingNow())) return true;
            return false;
        }

        /// <summary>Kills the top-level tweens with this target; returns how many were killed.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            if (targetOrId == null) return n;
            foreach (var t in TweenManager.Tweens.ToArray())
                if (t.active && t.sequenceParent == null && Equals(t.target, targetOrId)) { t.DoKill(complete); n++; }
            return n;
        }
    }

    /// <summary>Keeps the live tweens and drives them from the hidden updater.</summary>
    internal static class TweenManager
    {
        internal static readonly List<Tween> Tweens = new List<Tween>();
        private static DOTweenComponent _updater;
        private static bool _hooked;

        internal static TweenerCore<T1, T2, TOpt> Add<T1, T2, TOpt>(TweenerCore<T1, T2, TOpt> t, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration) where TOpt : struct
        {
            t.getter = getter;
            t.setter = setter;
            t.endValue = endValue;
            t.duration = duration;
            Register(t);
            return t;
        }

        internal static void Register(Tween t)
        {
            if (!_hooked)
            {
                _hooked = true;
                EngineLoop.OnReset += OnReset;
            }
            if (_updater == null)
            {
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                _updater = go.AddComponent<DOTweenComponent>();
            }
            t.creationFrame = Time.frameCount;
            Tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            Tweens.Remove(t);
        }

        private static void OnReset()
        {
            // Every object is gone: drop all tweens without callbacks; the updater is made again on demand.
            EngineLoop.OnReset -= OnReset;
            _hooked = false;
            foreach (var t in Tweens) t.active = false;
            Tweens.Clear();
            _updater = null;
        }

        internal static void Update(UpdateType type)
        {
            if (Tweens.Count == 0) return;
            int frame = Time.frameCount;
            foreach (var t in Tweens.ToArray())
            {
                // A tween made during this frame starts moving on the next one, so it runs its full time.
                if (!t.active || t.sequenceParent != null || t.updateType != type || t.creationFrame == frame) continue;
                t.Tick(t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
            }
        }
    }

    internal static class Eases
    {
        private const float Overshoot = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2f);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) / 2f;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: t -= 1f; return t * t * t + 1f;
                case Ease.InBack: return t * t * ((Overshoot + 1f) * t - Overshoot);
                case Ease.OutBack: t -= 1f; return t * t * ((Overshoot + 1f) * t + Overshoot) + 1f;
                default: return -t * (t - 2f); // OutQuad, also for Unset
            }
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>The hidden updater: lives on a DontDestroyOnLoad object and advances the tweens each frame.</summary>
    public sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            TweenManager.Update(UpdateType.Normal);
        }

        private void LateUpdate()
        {
            TweenManager.Update(UpdateType.Late);
        }
    }
}

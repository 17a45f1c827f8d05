// Replacement for DOTween (DG.Tweening), written from the game's callers: the settings, control and
// sequence extension methods, WaitForCompletion, and the Transform shortcuts (DOMove.., DOScale..,
// DORotate/DOLocalRotate, DOPath/DOLocalPath, DOKill) the game calls.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && !t.started) t.delay = delay;
            return t;
        }

        /// <summary>-1 loops forever.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t == null || t.started) return t;
            t.loops = loops < 0 ? -1 : loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            if (t != null && !t.startupDone) t.isRelative = isRelative;
            return t;
        }

        /// <summary>The duration given at creation becomes a speed (units per second).</summary>
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            if (t != null && !t.startupDone && !(t is Sequence)) t.isSpeedBased = isSpeedBased;
            return t;
        }

        /// <summary>Late runs in LateUpdate; an independent update uses unscaled time.</summary>
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween
        {
            if (t == null) return t;
            t.updateType = updateType;
            t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        /// <summary>Plays from the given value to the current one; the start value is set at once.</summary>
        public static T From<T>(this T t) where T : Tweener
        {
            if (t == null || !t.active || t.startupDone) return t;
            t.isFrom = true;
            if (t.SafeStartup()) t.Apply(0f, 0);
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onStart = action;
            return t;
        }

        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onPlay = action;
            return t;
        }

        public static T OnPause<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onPause = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onKill = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            return s.Insert(s.duration, t);
        }

        /// <summary>Starts with the tween appended, joined or inserted last.</summary>
        public static Sequence Join(this Sequence s, Tween t)
        {
            return s.Insert(s.LastInsert, t);
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            return s.Insert(atPosition, t);
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.duration += interval;
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            return s.InsertCallback(s.duration, callback);
        }

        /// <summary>
        /// A null tween throws here, where DOTween returns it untouched.
        /// </summary>
        public static TweenerCore<Vector3, Path, PathOptions> SetOptions(this TweenerCore<Vector3, Path, PathOptions> t, bool closePath)
        {
            t.plugOptions.isClosedPath = closePath;
            return t;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Harmless on null or dead tweens; a tween nested in a sequence is killed with its sequence.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null && t.sequenceParent == null) t.DoKill(complete);
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.sequenceParent == null) t.Play();
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.sequenceParent == null) t.Pause();
            return t;
        }

        /// <summary>A yield instruction that waits until the tween completes or is killed.</summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            // DOTween returns a coroutine's YieldInstruction here. This stub returns a
            // CustomYieldInstruction instead, which a coroutine waits on the same way.
            return new WaitForTweenCompletion(t);
        }
    }

    internal sealed class WaitForTweenCompletion : CustomYieldInstruction
    {
        private readonly Tween _tween;

        internal WaitForTweenCompletion(Tween tween)
        {
            _tween = tween;
        }

        public override bool keepWaiting
        {
            get { return _tween != null && _tween.active && !_tween.isComplete; }
        }
    }

    public static class ShortcutExtensions
    {
        private static TweenerCore<Vector3, Vector3, VectorOptions> VectorTween(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter,
            Vector3 endValue, float duration, AxisConstraint axis = AxisConstraint.None, bool snapping = false)
        {
            var t = DOTween.To(getter, setter, endValue, duration);
            t.plugOptions.axisConstraint = axis;
            t.plugOptions.snapping = snapping;
            t.target = target;
            return t;
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return VectorTween(target, () => target.position, x => target.position = x, endValue, duration, AxisConstraint.None, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return VectorTween(target, () => target.position, x => target.position = x, new Vector3(endValue, 0f, 0f), duration, AxisConstraint.X, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return VectorTween(target, () => target.position, x => target.position = x, new Vector3(0f, endValue, 0f), duration, AxisConstraint.Y, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return VectorTween(target, () => target.position, x => target.position = x, new Vector3(0f, 0f, endValue), duration, AxisConstraint.Z, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return VectorTween(target, () => target.localPosition, x => target.localPosition = x, endValue, duration, AxisConstraint.None, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return VectorTween(target, () => target.localPosition, x => target.localPosition = x, new Vector3(endValue, 0f, 0f), duration, AxisConstraint.X, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return VectorTween(target, () => target.localPosition, x => target.localPosition = x, new Vector3(0f, endValue, 0f), duration, AxisConstraint.Y, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return VectorTween(target, () => target.localScale, x => target.localScale = x, endValue, duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return VectorTween(target, () => target.localScale, x => target.localScale = x, new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleX(this Transform target, float endValue, float duration)
        {
            return VectorTween(target, () => target.localScale, x => target.localScale = x, new Vector3(endValue, 0f, 0f), duration, AxisConstraint.X);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotation(target, () => target.rotation, x => target.rotation = x, endValue, duration, mode);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotation(target, () => target.localRotation, x => target.localRotation = x, endValue, duration, mode);
        }

        private static TweenerCore<Quaternion, Vector3, QuaternionOptions> Rotation(Transform target, DOGetter<Quaternion> getter, DOSetter<Quaternion> setter,
            Vector3 endValue, float duration, RotateMode mode)
        {
            var t = TweenManager.Add(new RotationTweener(), getter, setter, endValue, duration);
            t.plugOptions.rotateMode = mode;
            t.target = target;
            return t;
        }

        /// <summary>Moves from the current position through the waypoints (world space).</summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // gizmoColor is ignored; DOTween uses it only to draw the path in the editor.
            return PathTween(target, () => target.position, x => target.position = x, path, duration, pathType, pathMode, resolution);
        }

        /// <summary>Moves from the current local position through the waypoints (parent space).</summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return PathTween(target, () => target.localPosition, x => target.localPosition = x, path, duration, pathType, pathMode, resolution);
        }

        private static TweenerCore<Vector3, Path, PathOptions> PathTween(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter,
            Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution)
        {
            var p = new Path { wps = (Vector3[])path.Clone(), type = pathType, resolution = resolution };
            var t = TweenManager.Add(new PathTweener(), getter, setter, p, duration);
            t.plugOptions.mode = pathMode;
            t.target = target;
            return t;
        }

        /// <summary>Kills the tweens whose target is this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }
    }
}

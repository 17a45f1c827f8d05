/*
 * Represents one point in a connection loop: a scaled, colored marker plus a line sprite that
 * stretches toward a target. The owning set passes itself in through Init and supplies per-state
 * colors, scale and pulse settings. SetWaitingConnect, SetConnected and Connect are called as the
 * player reaches each point. Until a segment is connected, every state refresh snaps its line back
 * onto itself; once it is connected, refreshes no longer reset the line.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace GameMechanicsStorage.PointsConnection
{
    [RequireComponent(typeof(BoxCollider))]
    public class PointsConnectionSegment : MonoBehaviour
    {
        [SerializeField] private Transform _parentSprite;
        [SerializeField] private Transform _connectingLineTransform;
        [SerializeField] private tk2dSlicedSprite _connectingLineSprite;
        [SerializeField] private tk2dSprite _inner;
        [SerializeField] private tk2dSprite _outline;
        
        private PointsConnectionSet _pointsConnectionSet;
        private Tween _animation;
        private PointsConnectionSegmentState _currentState;
        private bool _connected;

        public void Init(PointsConnectionSet pointsConnectionSet)
        {
            _pointsConnectionSet = pointsConnectionSet;
            _connected = false;
            // A zero time applies the inactive scale at once instead of animating it.
            RefreshState(PointsConnectionSegmentState.inactive, 0f);
        }

        private void RefreshState(PointsConnectionSegmentState state, float time = PointsConnectionSet.SegmentsScalingTime)
        {
            if (!_connected)
            {
                // Aiming at its own position gives the line zero length.
                SetTarget(transform.position);
            }
            
            // The line reset above still runs when the state is unchanged; only colors, pulse and
            // scale are skipped.
            if (_currentState == state) return;

            _currentState = state;

            var segmentData = _pointsConnectionSet.GetSegmentStateData(_currentState);
            if (segmentData == null) return;

            if (_pointsConnectionSet.IsPulse)
            {
                // While waiting, a pulse starts after 0.1 s and repeats every PulseDelay seconds;
                // leaving that state cancels it.
                if(state == PointsConnectionSegmentState.waitingForConnect)
                    InvokeRepeating(nameof(StartPulse), 0.1f, _pointsConnectionSet.PulseDelay);
                
                else
                    StopPulse();
            }
            
            if (_inner != null)
            {
                _inner.color = segmentData.InnerColor;
            }

            if (_outline != null)
            {
                _outline.color = segmentData.OutlineColor;
            }

            // Killing the running scale tween keeps two tweens from fighting over the scale.
            if (_animation != null) _animation.Kill();
            _animation = _parentSprite.DOScale(segmentData.Scale, time)
                .OnComplete(() => _animation = null);
        }

        private void StartPulse()
        {
            var pulseDelay = _pointsConnectionSet.PulseDelay;
            var pulseSize = _pointsConnectionSet.PulseSize;
            
            // Each pulse grows to PulseSize and yoyos back in two legs of 0.49 × PulseDelay, so
            // with a delay of 1 it ends after 0.98 s, just before the next repeat.
            _inner.transform.DOScale(new Vector3(pulseSize, pulseSize, 1), pulseDelay * .49f).SetEase(Ease.InOutSine).SetLoops(2, LoopType.Yoyo);
            
            _outline.transform.DOScale(new Vector3(pulseSize, pulseSize, 1), pulseDelay * .49f).SetEase(Ease.InOutSine).SetLoops(2, LoopType.Yoyo);
        }

        private void StopPulse()
        {
            var pulseSize = _pointsConnectionSet.PulseSize;
            
            CancelInvoke(nameof(StartPulse));
            
            _outline.transform.DOKill();
            _inner.transform.DOKill();
            
            // A zero-length tween sets the pulse size at once, then the marker eases back to
            // normal size over 0.25 s.
            _inner.transform.DOScale(new Vector3(pulseSize, pulseSize, 1),0).OnComplete(() =>
            {
                _inner.transform.DOScale(Vector3.one, 0.25f);
            });
            
            _outline.transform.DOScale(new Vector3(pulseSize, pulseSize, 1),0).OnComplete(() =>
            {
                _outline.transform.DOScale(Vector3.one, 0.25f);
            });
        }

        private void SetLineLength(float length)
        {
            var newDimensions = _connectingLineSprite.dimensions;
            newDimensions.y = length;
            _connectingLineSprite.dimensions = newDimensions;
        }

        public void SetTarget(Vector3 targetPos)
        {
            targetPos.z = _connectingLineTransform.position.z;
            // The line's up axis points away from the target.
            _connectingLineTransform.up = _connectingLineTransform.position - targetPos;
            // Length is the world distance times 100, so a target 0.5 units away gives 50.
            SetLineLength(Vector3.Distance(_connectingLineTransform.position, targetPos) * 100);
        }
        
        public void Connect(PointsConnectionSegment connectEnd)
        {
            SetTarget(connectEnd.transform.position);
        }

        public void SetConnected()
        {
            // The refresh runs before the flag is set, so the line is collapsed one last time
            // before it stops being reset.
            RefreshState(PointsConnectionSegmentState.connected);
            _connected = true;
        }

        public void SetWaitingConnect()
        {
            RefreshState(PointsConnectionSegmentState.waitingForConnect);
        }

        public void DisableLine()
        {
            SetLineLength(0f);
        }
    }

    [Serializable]
    public class PointsConnectionSegmentStateData
    {
        [SerializeField]
        private float _scale = 1f;
        
        [SerializeField]
        private Color _innerColor = Color.white;
        
        [SerializeField]
        private Color _outlineColor = Color.white;

        public float Scale => _scale;
        public Color InnerColor => _innerColor;
        public Color OutlineColor => _outlineColor;
    }
}

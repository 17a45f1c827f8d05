/*
 * Holds an ordered loop of segments and walks the player through it. StartStroking initializes
 * every segment and makes the first one active. Connect accepts only the segment after the active
 * one, stretching the active line to it before advancing. Reaching the first segment again closes
 * the loop, hides the segments and raises OnSetCompleted. Input code moves the active line with
 * SetDrawingPos and ReleaseDrawing while drawing is on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameMechanicsStorage.PointsConnection
{
    public class PointsConnectionSet : MonoBehaviour
    {
        public const float SegmentsScalingTime = 0.3f;
        
        [SerializeField] 
        private List<PointsConnectionSegment> _segments; 
        
        [SerializeField]
        private GameObject _segmentsParent;

        [SerializeField]
        private PointsConnectionSegmentStateData _inactiveState;

        [SerializeField]
        private PointsConnectionSegmentStateData _waitingForConnectState;
        
        [SerializeField]
        private PointsConnectionSegmentStateData _connectedState;

        private bool _isDrawing;

        
        private int _currentIndex;
        private PointsConnectionSegment _activeSegment;
        private PointsConnectionSegment _nextSegment;
        
        public event Action OnSegmentConnected = () => { };
        public event Action OnSetCompleted = () => { };

        public bool IsPulse = true;
        public float PulseSize = 1.2f;
        public float PulseDelay = 1f;
        public bool IsComplete { get; private set; }

        public bool IsStrokingActive => _isDrawing;

        public GameObject SegmentsParent => _segmentsParent;

        public void StartStroking()
        {
            _segmentsParent.SetActive(true);

            // Init comes first so every segment is inactive and unconnected before segment 0 is
            // activated.
            _segments.ForEach(a => a.Init(this));

            _isDrawing = true;
            ActivateSegment(0);
        }

        public void StopStroking()
        {
            if (_isDrawing)
            {
                // Collapsing the active line leaves no line hanging at the last pointer position.
                _activeSegment.SetTarget(_activeSegment.transform.position);
            }
            _isDrawing = false;
        }

        public void ContinueStroking()
        {
            _isDrawing = true;
        }

        public void SetStrokingState(bool state)
        {
            _isDrawing = state;
            
            if (_isDrawing) return;
            
            _activeSegment.SetTarget(_activeSegment.transform.position);
        }

        public PointsConnectionSegmentStateData GetSegmentStateData(PointsConnectionSegmentState state)
        {
            switch (state)
            {
                case PointsConnectionSegmentState.inactive:
                    return _inactiveState;
                    
                case PointsConnectionSegmentState.waitingForConnect:
                    return _waitingForConnectState;
                    
                case PointsConnectionSegmentState.connected:
                    return _connectedState;
                    
                default:
                    return null;
            }
        }

        public void SetDrawingPos(Vector3 targetPos)
        {
            if (!_isDrawing) return;
            
            _activeSegment.SetTarget(targetPos);
        }

        public void ReleaseDrawing()
        {
            if (!_isDrawing) return;
            
            _activeSegment.DisableLine();
        }

        public void Connect(PointsConnectionSegment caughtSegment)
        {
            // Any other caught segment, including ones already connected, is ignored.
            if (!_isDrawing || caughtSegment != _nextSegment) return;

            _activeSegment.Connect(_nextSegment);
            OnSegmentConnected();

            // With three segments, 0 waits for 1, then 1 waits for 2, then 2 waits for 0; catching
            // 0 ends the set here.
            if (_nextSegment == _segments[0])
            {
                _nextSegment.SetConnected();

                _segmentsParent.SetActive(false);
                
                // IsComplete and the event are set before drawing stops, so handlers still see
                // drawing on.
                IsComplete = true;
                OnSetCompleted();
                
                _isDrawing = false;
                return;
            }

            ActivateSegment(_currentIndex + 1);
        }

        private void ActivateSegment(int index)
        {
            _currentIndex = index;
            _activeSegment = _segments[_currentIndex];

            // The last index wraps to segment 0, which closes the loop.
            _nextSegment = _currentIndex == _segments.Count - 1 ? _segments[0] : _segments[_currentIndex + 1];

            // The new active segment is marked connected and its successor starts waiting.
            _activeSegment.SetConnected();
            _nextSegment.SetWaitingConnect();
        }
    }
}

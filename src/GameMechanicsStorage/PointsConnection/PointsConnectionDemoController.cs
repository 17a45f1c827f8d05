/*
 * Drives a points-connection game. Starting the game begins stroking on the set and listens for
 * its events, and completing the set unsubscribes and moves the game to its end state.
 */
using UnityEngine;

namespace GameMechanicsStorage.PointsConnection
{
    public class PointsConnectionDemoController : AbstractGameController
    {
        [SerializeField] 
        private PointsConnectionSet _pointsConnectionSet;
        
        protected override void StartGame()
        {
            _pointsConnectionSet.StartStroking();
            _pointsConnectionSet.OnSetCompleted += SetCompletedHandler;
            _pointsConnectionSet.OnSegmentConnected += SegmentConnectedHandler;
        }

        private void SegmentConnectedHandler()
        {
        }

        private void SetCompletedHandler()
        {
            // Handlers are removed before the state change so a later completion cannot trigger it
            // again.
            _pointsConnectionSet.OnSetCompleted -= SetCompletedHandler;
            _pointsConnectionSet.OnSegmentConnected -= SegmentConnectedHandler;
            
            ChangeGameState(GameState.end);
        }

        //ДЛЯ ОТЛАДКИ

        private void Update()
        {
            // Q restarts stroking from the first segment, W stops it and E resumes it.
            if (Input.GetKeyDown(KeyCode.Q))
            {
                _pointsConnectionSet.StartStroking();
            }
            if (Input.GetKeyDown(KeyCode.W))
            {
                _pointsConnectionSet.StopStroking();
            }
            if (Input.GetKeyDown(KeyCode.E))
            {
                _pointsConnectionSet.ContinueStroking();
            }
        }
    }
}

/*
 * Runs a one-way game state machine. Awake maps each state to a private handler, and
 * ChangeGameState moves forward, calls the subclass hook for the new state, then raises the
 * matching event. Start pushes init and then start in that order, so subclasses that override
 * Awake or Start need to call the base version.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameMechanicsStorage
{
    public abstract class AbstractGameController : MonoBehaviour
    { 
        public event Action OnInitGame = () => { };
        public event Action OnStartGame = () => { };
        public event Action OnEndGame = () => { };

        private Dictionary<GameState, Action> _states;
        
        public GameState CurrentGameState { get; private set; }

        protected virtual void Awake()
        {
            _states = new Dictionary<GameState, Action>
            {
                [GameState.init] = InitState,
                [GameState.start] = StartState,
                [GameState.end] = EndState
            };
        }

        protected virtual void Start()
        {
            ChangeGameState(GameState.init);
            ChangeGameState(GameState.start);
        }

        public void ChangeGameState(GameState gameState)
        {
            // States only advance in enum order, so a request for the current or an earlier state
            // is ignored and end cannot be entered twice.
            if (CurrentGameState >= gameState) return;

            // A state missing from the map is skipped without changing CurrentGameState.
            if (!_states.TryGetValue(gameState, out Action changeStateMethod)) return;
            
            CurrentGameState = gameState;
            changeStateMethod.Invoke();
            $"Set game state: {CurrentGameState}".LogEditor(Color.cyan);
        }

        private void InitState()
        {
            InitGame();
            OnInitGame();
        }

        private void StartState()
        {
            StartGame();
            OnStartGame();
        }

        private void EndState()
        {
            EndGame();
            OnEndGame();
        }

        #region protected virtual methods

        protected virtual void InitGame() { }
        
        protected virtual void StartGame() { }

        protected virtual void EndGame() { }

        #endregion
    }
}

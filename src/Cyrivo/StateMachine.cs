using System.Collections.Generic;
using UnityEngine;

namespace Cyrivo
{
    /// <summary>
    /// Holds a game's states. They are kept and re-entered, and only one is current.
    /// </summary>
    public class StateMachine
    {
        readonly Game _game;
        readonly List<GameState> _states = new();
        GameState _current;

        #region Properties

        public bool IsStarted { get; private set; }
        /// <summary>
        /// The game, which runs the states' coroutines.
        /// </summary>
        public MonoBehaviour Behaviour { get => _game; }

        #endregion
        #region Methods

        public StateMachine(Game game)
        {
            _game = game;
        }

        public void AddStates(params GameState[] states)
        {
            foreach (var state in states)
            {
                state.Game = _game;
                state.StateMachine = this;
                _states.Add(state);
            }
        }

        /// <summary>
        /// Starts the machine with the game's first stage.
        /// </summary>
        public void Execute()
        {
            IsStarted = true;
            _game.StartStage();
        }

        public void Transit<T>() where T : GameState
        {
            _current?.OnExit();
            _current = _states.Find(state => state is T);
            _current.OnEnter();
        }

        public void Stop()
        {
            IsStarted = false;
            _current?.OnExit();
            _current = null;
        }

        #endregion
    }
}

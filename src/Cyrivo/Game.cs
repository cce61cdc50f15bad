using System.Linq;
using UnityEngine;

namespace Cyrivo
{
    /// <summary>
    /// The base of every mini-game. Start loads the config and starts the state machine, and stages follow
    /// one another until the session time is over. Then the session's share of right answers goes to
    /// GamesSystem.
    /// </summary>
    public abstract class Game : MonoBehaviour
    {
        #region SerializeFields

        [SerializeField]
        GameCanvas _canvas;

        #endregion
        #region Properties

        public abstract string SpreadsheetId { get; }
        public GameCanvas Canvas { get => _canvas; }
        public StateMachine StateMachine { get; private set; }
        /// <summary>
        /// The last part of the game's namespace, for example Game_1_2_2_9. Text keys start with it.
        /// </summary>
        public string GameName { get => GetType().Namespace.Split('.').Last(); }
        /// <summary>
        /// Level starts at 1 and never goes below it.
        /// </summary>
        public int Level { get; private set; } = 1;
        /// <summary>
        /// The session's seconds left. They only count down while the state machine runs.
        /// </summary>
        public float TimeLeft { get; private set; }
        public bool IsTimerOver { get => TimeLeft <= 0.0f; }

        #endregion

        SharedGameConfig _config;
        int _answers;
        int _rightAnswers;

        #region Methods

        /// <summary>
        /// The engine calls this once, before the first Update.
        /// </summary>
        protected void Start()
        {
            Init(Resources.Load<TextAsset>("Configs/" + SpreadsheetId).text);
            StartGame();
        }

        protected void Update()
        {
            if (StateMachine != null && StateMachine.IsStarted)
            {
                TimeLeft -= Time.deltaTime;
            }
        }

        public virtual void Init(string csv)
        {
            Level = 1;
        }

        public virtual void StartGame()
        {
            _answers = 0;
            _rightAnswers = 0;
            TimeLeft = _config.SessionTime;

            StateMachine = new StateMachine(this);
            StateMachine.AddStates(new EndStageState());
        }

        public virtual void StartStage()
        {
        }

        public void StageSuccess()
        {
            Level++;
            _answers++;
            _rightAnswers++;
        }

        public void StageFailed()
        {
            Level = System.Math.Max(1, Level - 1);
            _answers++;
        }

        /// <summary>
        /// Stops the state machine and hands the share of right answers to GamesSystem.
        /// </summary>
        public void EndGame()
        {
            StateMachine.Stop();
            GamesSystem.SetResult(GameName, _answers == 0 ? 0.0f : (float)_rightAnswers / _answers);
        }

        protected void LoadConfig(SharedGameConfig config, string csv)
        {
            config.Load(csv);
            _config = config;
        }

        #endregion
    }
}

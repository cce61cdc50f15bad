using System.Collections.Generic;
using Cyrivo;
using Cyrivo.Serialization;
using UnityEngine;

namespace Games.Game_1_2_2_7
{
    public class GameController : Cyrivo.Game
    {
        #region Properties

        public override string SpreadsheetId { get => "2111251437"; }

        public GameConfig Config { get; protected set; }
        /// <summary>
        /// Level is clamped to 1..Stages.Length, so levels past the table reuse the last stage.
        /// </summary>
        public GameStageConfig StageConfig { get => Config.Stages[Mathf.Clamp(Level, 1, Config.Stages.Length) - 1]; }

        public List<UIItem> Items { get; private set; }

        #endregion
        #region Methods

        public GameController() { }

        public override void Init(string csv)
        {
            base.Init(csv);

            // Config
            {
                Config = new();
                LoadConfig(Config, csv);
            }
        }

        public override void StartGame()
        {
            base.StartGame();

            // Properties
            {
                Items = new();
            }

            // State machine
            {
                // CreateStageState builds the board and hands over to PlayState. Each stage starts
                // again from CreateStageState.
                StateMachine.AddStates(new CreateStageState(), new PlayState());
                StateMachine.Execute();
            }
        }

        public override void StartStage()
        {
            base.StartStage();

            // Clear level
            Items.Clear();

            StateMachine.Transit<CreateStageState>();
        }

        #endregion
    }
}

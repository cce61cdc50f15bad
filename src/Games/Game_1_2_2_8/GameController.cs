/*
 * Sets up this game. Init loads the config from CSV, StartGame creates the shared Items list and
 * registers a single PlayState, and each StartStage clears Items and enters PlayState, which
 * builds the board itself.
 */
using System.Collections.Generic;
using Cyrivo;
using Cyrivo.Serialization;
using UnityEngine;

namespace Games.Game_1_2_2_8
{
    public class GameController : Cyrivo.Game
    {
        #region Properties

        public override string SpreadsheetId { get => "2111251450"; }
        public GameConfig Config { get; protected set; }
        /// <summary>
        /// Level is 1-based and clamped, so with 3 stages Level 0 reads Stages[0] and Level 7 reads
        /// Stages[2]. Init must have loaded Config first.
        /// </summary>
        public GameStageConfig StageConfig { get => Config.Stages[Mathf.Clamp(Level, 1, Config.Stages.Length) - 1]; }
        public List<UIItem> Items { get; private set; }
        /// <summary>
        /// Direction of the centre item of the current board, kept here so PlayState can carry it
        /// over to the next board.
        /// </summary>
        public ItemDirection CenterDirection { get; set; }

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
                // Items must exist before StartStage, which clears it.
                Items = new();
            }

            // State machine
            {
                StateMachine.AddStates(new PlayState());
                StateMachine.Execute();
            }
        }

        public override void StartStage()
        {
            base.StartStage();

            // Clear level
            Items.Clear();

            StateMachine.Transit<PlayState>();
        }

        #endregion
    }
}

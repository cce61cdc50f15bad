/*
 * Prepares a round. It activates one randomly chosen board, numbers that board's UIItems in
 * shuffled order and colours each from the palette. It stores the items in Items sorted by
 * ascending number, then hands over to PlayState, which expects the largest number last.
 */
using Cyrivo;
using Cyrivo.Serialization;
using UnityEngine;

namespace Games.Game_1_2_2_9
{
    public class CreateStageState : GameState
    {
        GameController _game;
        GameboardPanel _gameboardPanel;

        #region GameState

        public CreateStageState() { }

        public override void OnEnter()
        {
            base.OnEnter();

            _game = Game as GameController;
            _gameboardPanel = Game.Canvas.GetPanel<GameboardPanel>();

            CreateLevel();

            StateMachine.Transit<PlayState>();
        }

        #endregion
        #region Methods
        
        void CreateLevel()
        {
            // Choose random board
            var container = _gameboardPanel.Boards[UnityEngine.Random.Range(0, _gameboardPanel.Boards.Length)];
            // Only the chosen board stays active.
            foreach (var board in _gameboardPanel.Boards)
            {
                board.SetActive(board == container);
            }
            
            // Create numbers
            var items = container.GetComponentsInChildren<UIItem>(includeInactive: true);
            var count = items.Length;
            var numbers = new System.Collections.Generic.List<int>();
            // The numbers strictly increase, so they are distinct. With Order they run 1, 2, 3 and
            // so on; otherwise each step is 1 or 2 (the int Random.Range excludes 3), for example
            // 1, 2, 4, 5 for four items.
            var number = 1;
            for (var i = 0; i < count; i++)
            {
                numbers.Add(number);
                number += _game.StageConfig.Order ? 1 : UnityEngine.Random.Range(1, 3);
            }
            numbers.Shuffle();

            var colors = new System.Collections.Generic.List<Color>(_gameboardPanel.Colors);
            for (var i = 0; i < count; i++)
            {
                var n = numbers[i];
                var item = items[i];
                item.SetLabelText(n.ToString());
                item.Id = n;
                // Reshuffling at each multiple of the palette size varies the colours from run to
                // run; the sprite and the label get the same colour.
                if (i % colors.Count == 0)
                {
                    colors.Shuffle();
                }
                item.SetSpriteColor(colors[i % colors.Count]);
                item.SetLabelColor(colors[i % colors.Count]);
                
                _game.Items.Add(item);
            }
            // The ascending sort puts the largest Id at the end, where PlayState looks for the
            // next correct tap. Items should be empty here: StartStage clears it, and PlayState
            // only comes back after every item has been removed.
            _game.Items.Sort((x, y) => {
                return x.Id - y.Id;
            });
            
            // Clear memory
            colors.Clear();
            numbers.Clear();
        }

        #endregion
    }
}

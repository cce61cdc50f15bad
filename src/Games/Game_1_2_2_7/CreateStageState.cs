/*
 * Builds the board for a stage. It returns the pooled items, lays out Rows × Columns items on a
 * centred grid, gives each a distinct random number as its label in a palette colour, and adds
 * them to the game's Items list. It then hands control to PlayState, which picks one of these ids
 * as the target.
 */
using Cyrivo;
using Cyrivo.Serialization;
using UnityEngine;

namespace Games.Game_1_2_2_7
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

            _gameboardPanel.ReleasePools();
            CreateLevel();

            StateMachine.Transit<PlayState>();
        }

        #endregion
        #region Methods
        
        void CreateLevel()
        {
            // The offsets centre the grid on the panel origin. With 3 columns and ItemsOffset.x =
            // 100, offsetX = -100, so the columns land at -100, 0 and 100; rows go downward from
            // offsetY.
            var offsetX = -(_game.StageConfig.Columns - 1) * _gameboardPanel.ItemsOffset.x * 0.5f;
            var offsetY = (_game.StageConfig.Rows - 1) * _gameboardPanel.ItemsOffset.y * 0.5f;
            var count = _game.StageConfig.Rows * _game.StageConfig.Columns;
            var colors = new System.Collections.Generic.List<Color>(_gameboardPanel.Colors);
            var ids = new System.Collections.Generic.List<int>();

            // Unique ids
            while (ids.Count < count)
            {
                // The int Random.Range excludes its upper bound, so ids run from 100 to 999. The
                // loop ends only while count is at most 900, the number of distinct values.
                var id = UnityEngine.Random.Range(100, 1000);
                if (ids.Contains(id) == false)
                {
                    ids.Add(id);
                }
            }

            for (var i = 0; i < count; i++)
            {
                var column = i % _game.StageConfig.Columns;
                // Index i is row-major: with 3 columns, i = 7 gives column 1, row 2.
                var row = (i - column) / _game.StageConfig.Columns;

                var item = _gameboardPanel.ItemsPool.GetObject<UIItem>(init: false);
                item.transform.localPosition = new Vector3(offsetX + _gameboardPanel.ItemsOffset.x * column,
                    offsetY - _gameboardPanel.ItemsOffset.y * row);
            
                // Set id
                item.Id = ids[i];

                // Reshuffling at every multiple of the palette size gives each run of colors.Count
                // items a fresh order, so no colour repeats within a run if the palette has no
                // duplicates. An empty palette makes the modulo throw.
                if (i % colors.Count == 0)
                {
                    colors.Shuffle();
                }        

                // Set random color
                item.SetLabelColor(colors[i % colors.Count]);
                item.SetLabelText(ids[i].ToString());

                _game.Items.Add(item);
            }

            // Clear memory
            colors.Clear();
            ids.Clear();
        }

        #endregion
    }
}

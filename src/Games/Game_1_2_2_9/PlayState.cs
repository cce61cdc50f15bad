/*
 * Runs a round on the board CreateStageState built. On entry it shows and resizes every item, then
 * checks each tap against the last entry of Items, which holds the largest remaining number. Every
 * tapped item is removed and hidden, right or wrong. A finished round either returns to
 * CreateStageState for a new board, or shows a thumb and moves to EndStageState after the close
 * sequence. Handlers subscribed in OnEnter are removed in OnExit.
 */
using Cyrivo;
using UnityEngine;

namespace Games.Game_1_2_2_9
{
    /// <summary>
    /// The player must tap numbers from largest to smallest. A wrong tap ends the stage, and so does
    /// any tap once the time is over. Clearing every number with time left brings a new board within
    /// the same stage.
    /// </summary>
    public class PlayState : GameState
    {
        GameController _game;
        PlayPanel _playPanel;
        GameboardPanel _gameboardPanel;
        
        bool _isValidAnswer;
        bool _isComplete;

        #region GameState

        public PlayState() { }

        public override void OnEnter()
        {
            base.OnEnter();

            _infoPanel.UpdateDescription(Game.GameName + "_Info_1");
            _game = Game as GameController;
            _isComplete = false;
            _playPanel = Game.Canvas.GetPanel<PlayPanel>();
            _playPanel.HideThumbs();
            _playPanel.CloseSequenceFinishEvent += _playPanel_CloseSequenceFinishEvent;
            _playPanel.Open();

            _gameboardPanel = Game.Canvas.GetPanel<GameboardPanel>();
            _gameboardPanel.ChooseItemEvent += _gameboardPanel_ChooseItemEvent;
            _gameboardPanel.Open();

            foreach (var item in _game.Items)
            {
                item.gameObject.SetActive(true);
            }

            // With the defaults 255 and 1.33 the side is 339.15, stored as 339 in the widget, and
            // the bounds lie at ±169.575.
            var w = _gameboardPanel.MinScalableSize * _gameboardPanel.ScaleFactor;
            var h = _gameboardPanel.MinScalableSize * _gameboardPanel.ScaleFactor;
            var left = -_gameboardPanel.MinScalableSize * _gameboardPanel.ScaleFactor * 0.5f;
            var right = _gameboardPanel.MinScalableSize * _gameboardPanel.ScaleFactor * 0.5f;
            var top = -_gameboardPanel.MinScalableSize * _gameboardPanel.ScaleFactor * 0.5f;
            var bottom = _gameboardPanel.MinScalableSize * _gameboardPanel.ScaleFactor * 0.5f;
            foreach (var item in _game.Items)
            {
                item.Details.width = (int)w;
                item.Details.height = (int)h;
                // Primary moves by half the side on each axis and the collider centre follows, so
                // the tap area covers the enlarged widget.
                item.Primary.transform.localPosition += new Vector3(right, bottom);
                item.Interactor.size = new Vector3(w, h);
                item.Interactor.center = new Vector3(right, bottom);
                item.Frames = new Vector4(left, top, right, bottom);
            }

            _playPanel.PlayOpenSequence();
        }

        public override void OnExit()
        {
            base.OnExit();

            // These removals pair with the subscriptions in OnEnter, so a later entry does not add
            // a second handler.
            _playPanel.CloseSequenceFinishEvent -= _playPanel_CloseSequenceFinishEvent;
            _gameboardPanel.ChooseItemEvent -= _gameboardPanel_ChooseItemEvent;
            _playPanel.Close();
            _gameboardPanel.Close();
        }

        #endregion
        #region Methods

        void Complete()
        {
            // A wrong tap, or the timer being over, closes the round with a thumb; a cleared board
            // with time left goes back to CreateStageState for a new one.
            if (!_isValidAnswer || _game.IsTimerOver)
            {
                _infoPanel.PlayCompleteSound(_isValidAnswer, delay: 0.25f);
                _playPanel.ShowThumb(_isValidAnswer);
                _playPanel.PlayCloseSequence();
            }
            else
            {
                this.StateMachine.Transit<CreateStageState>();
            }
        }

        #endregion
        #region Events
        
        void _gameboardPanel_ChooseItemEvent(UIItem selectedItem)
        {
            if (_isComplete == false)
            {
                var number = selectedItem.Id;
                // Items stays sorted ascending and removal keeps that order, so the last entry is
                // the largest number still on the board.
                _isValidAnswer = number == _game.Items[_game.Items.Count - 1].Id;

                _infoPanel.PlayClickSound(_isValidAnswer);
                // The item leaves the list even on a wrong tap, since that tap ends the round
                // anyway.
                _game.Items.Remove(selectedItem);
                selectedItem.GetComponent<Animation>().Play("item_hide");

                if (_isValidAnswer)
                {
                    _game.StageSuccess();
                    // A correct tap finishes the stage once no numbers remain, or once the time is over.
                    _isComplete = _game.Items.Count == 0 || _game.IsTimerOver;
                }
                else
                {
                    _game.StageFailed();
                    _isComplete = true;
                }

                if (_isComplete)
                {
                    Complete();
                }
            }
        }

        void _playPanel_CloseSequenceFinishEvent()
        {
            // Raised when the play panel's close sequence finishes.
            StateMachine.Transit<EndStageState>();
        }
        
        #endregion
    }
}

/*
 * Runs one round of finding a number. On entry it shows the items, picks one item's id at random
 * as the target, shows that number on the play panel and, when the stage enables animations, keeps
 * every item blinking. The first tap ends the round and reports success or failure to the game.
 * Half a second later, Complete either moves straight to EndStageState or, after a failure or once
 * the timer is over, shows a thumb and waits for the close sequence to finish before moving there.
 * Handlers added in OnEnter are removed in OnExit, and pending LeanTween calls are cancelled
 * there.
 */
using Cyrivo;
using Cyrivo.Serialization;
using UnityEngine;

namespace Games.Game_1_2_2_7
{
    public class PlayState : GameState
    {
        GameController _game;
        PlayPanel _playPanel;
        GameboardPanel _gameboardPanel;

        bool _isValidAnswer;
        bool _isComplete;
        int _validId;
        
        #region GameState

        public PlayState() { }

        public override void OnEnter()
        {
            base.OnEnter();

            _infoPanel.UpdateDescription(Game.GameName + "_Info_1");

            _game = Game as GameController;
            _isComplete = false;
            // Any item can become the target, because the int Random.Range excludes Count. At
            // least one item must exist, which CreateStageState provides when Rows × Columns is
            // positive.
            _validId = _game.Items[Random.Range(0, _game.Items.Count)].Id;

            _playPanel = Game.Canvas.GetPanel<PlayPanel>();
            _playPanel.HideThumbs();
            // These subscriptions are paired with removals in OnExit; if this instance is entered
            // again without them, each handler would run twice.
            _playPanel.CloseSequenceFinishEvent += _playPanel_CloseSequenceFinishEvent;
            _playPanel.Open();

            _gameboardPanel = Game.Canvas.GetPanel<GameboardPanel>();
            _gameboardPanel.ChooseItemEvent += _gameboardPanel_ChooseItemEvent;
            _gameboardPanel.Open();
            
            foreach (var item in _game.Items)
            {
                item.gameObject.SetActive(true);
            }

            _playPanel.UpdateNumberLabel(_validId, _gameboardPanel.Colors);
            _playPanel.PlayOpenSequence();
            if (_game.StageConfig.Animations)
            {
                BlinkItems();
            }
        }

        public override void OnExit()
        {
            base.OnExit();

            // cancelAll stops every LeanTween call, not just this state's. That ends the blink
            // loop and any pending Complete call, so neither fires after the state has been left.
            LeanTween.cancelAll();
            
            _playPanel.CloseSequenceFinishEvent -= _playPanel_CloseSequenceFinishEvent;
            _gameboardPanel.ChooseItemEvent -= _gameboardPanel_ChooseItemEvent;
            _playPanel.Close();
            _gameboardPanel.Close();
        }

        #endregion
        #region Methods
        
        void BlinkItems()
        {
            foreach (var item in _game.Items)
            {
                BlinkItem(item);
            }
        }

        /// <summary>
        /// Each blink hides the item's Primary after 0.5–1.5 s, shows it again 0.33–1 s later and
        /// then schedules the next blink, so the loop runs until LeanTween.cancelAll in OnExit.
        /// </summary>
        void BlinkItem(UIItem item)
        {
            LeanTween.delayedCall(Random.Range(0.5f, 1.5f), () =>
            {
                ActiveAnimation.Play(item.Primary.GetComponent<Animation>(), "hide", AnimationOrTween.Direction.Forward,
                    AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable);
                LeanTween.delayedCall(Random.Range(0.33f, 1.0f), () =>
                {
                    ActiveAnimation.Play(item.Primary.GetComponent<Animation>(), "show", AnimationOrTween.Direction.Forward,
                        AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable);
                    BlinkItem(item);
                });
            });
        }

        #endregion        
        #region Events
        
        void _gameboardPanel_ChooseItemEvent(UIItem selectedItem)
        {
            if (_isComplete == false)
            {
                // Disabling the collider keeps the same item from being tapped again while its
                // hide animation plays.
                selectedItem.GetComponent<BoxCollider>().enabled = false;
                _isValidAnswer = selectedItem.Id == _validId;
                ActiveAnimation.Play(selectedItem.GetComponent<Animation>(), "btn_hide", AnimationOrTween.Direction.Forward,
                    AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DisableAfterForward);
                _infoPanel.PlayClickSound(_isValidAnswer);

                if (_isValidAnswer)
                {
                    _game.StageSuccess();
                    _isComplete = true;
                }
                else
                {
                    _game.StageFailed();
                    _isComplete = true;
                }

                // Complete waits 0.5 s; taps during that gap are ignored because _isComplete is
                // already set.
                if (_isComplete)
                {
                    LeanTween.delayedCall(0.5f, () =>
                    {
                        Complete();
                    });
                }
            }
        }

        void Complete()
        {
            // A wrong answer, or any answer after the timer has run out, plays the close sequence,
            // whose finish event performs the transition; a correct answer with time left moves on
            // at once.
            if (!_isValidAnswer || _game.IsTimerOver)
            {
                _infoPanel.PlayCompleteSound(_isValidAnswer, delay: 0.25f);
                _playPanel.ShowThumb(_isValidAnswer);
                _playPanel.PlayCloseSequence();
            }
            else
            {
                StateMachine.Transit<EndStageState>();
            }
        }

        /// <summary>
        /// Raised by the play panel when its close sequence finishes.
        /// </summary>
        void _playPanel_CloseSequenceFinishEvent()
        {
            StateMachine.Transit<EndStageState>();
        }

        #endregion
    }
}

/*
 * Runs this game's stage. Each board is a random figure of arrow items on a 5 × 5 grid, all in one
 * colour, carried across the panel by a coroutine that slides and rotates the container while
 * holding every arrow's on-screen pose. When a crossing ends, the items hide and a new figure is
 * built that keeps the centre arrow's direction. An answer compares the tapped item's Id, read as
 * an ItemDirection, with that centre direction. A correct answer with time left builds a fresh
 * board in the next colour; a wrong answer, or the timer running out, plays the close sequence and
 * then moves to EndStageState.
 */
using System.Collections;
using Cyrivo;
using Cyrivo.Serialization;
using UnityEngine;

namespace Games.Game_1_2_2_8
{
    public class PlayState : GameState
    {
        GameController _game;
        PlayPanel _playPanel;
        GameboardPanel _gameboardPanel;
        
        bool _isValidAnswer;
        bool _isComplete;
        /// <summary>
        /// _colors and _colorId keep their values across entries of this instance: the shuffled
        /// palette is made once, and each answer advances the index.
        /// </summary>
        System.Collections.Generic.List<Color> _colors;
        int _colorId;
        
        /// <summary>
        /// The running TranslateAsync enumerator, kept so it can be stopped before a new board
        /// starts, after an answer, or when the state is left.
        /// </summary>
        IEnumerator _translateRoutine;

        #region GameState

        public PlayState() { }

        public override void OnEnter()
        {
            base.OnEnter();

            _game = Game as GameController;
            _infoPanel.UpdateDescription(Game.GameName + "_Info_1");
            _playPanel = Game.Canvas.GetPanel<PlayPanel>();
            _playPanel.HideThumbs();
            _playPanel.CloseSequenceFinishEvent += _playPanel_CloseSequenceFinishEvent;
            _playPanel.Open();

            _gameboardPanel = Game.Canvas.GetPanel<GameboardPanel>();
            _gameboardPanel.ChooseItemEvent += _gameboardPanel_ChooseItemEvent;
            _gameboardPanel.Open();

            // Built on the first entry only; later entries reuse the shuffled order and the
            // current colour index.
            if (_colors == null)
            {
                _colorId = 0;
                _colors = new(_gameboardPanel.Colors);
                _colors.Shuffle();
            }

            UpdateStage();

            foreach (var item in _game.Items)
            {
                item.gameObject.SetActive(true);
            }

            _playPanel.PlayOpenSequence();
        }

        public override void OnExit()
        {
            base.OnExit();
            
            // Stops the crossing so it can no longer move the container or rebuild the board once
            // the state is left.
            if (_translateRoutine != null)
            {
                StateMachine.Behaviour.StopCoroutine(_translateRoutine);
            }
            _translateRoutine = null;
            _playPanel.CloseSequenceFinishEvent -= _playPanel_CloseSequenceFinishEvent;
            _gameboardPanel.ChooseItemEvent -= _gameboardPanel_ChooseItemEvent;
            _playPanel.Close();
            _gameboardPanel.Close();
        }

        #endregion
        #region Methods
        
        void _gameboardPanel_ChooseItemEvent(UIItem selectedItem)
        {
            if (_isComplete == false)
            {
                // The tapped item's Id is read as an ItemDirection; the answer is right when it
                // matches the centre arrow's direction.
                var direction = (ItemDirection)selectedItem.Id;
                _isValidAnswer = direction == _game.CenterDirection;

                _infoPanel.PlayClickSound(_isValidAnswer);
                // Every answer moves to the next palette colour, wrapping around: with 4 colours,
                // index 3 becomes 0. The next board is drawn in that colour.
                _colorId = (_colorId + 1) % _colors.Count;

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

                if (_isComplete)
                {
                    Complete();
                }
            }
        }

        /// <summary>
        /// Clears the board, builds a random figure in the current colour and restarts the
        /// crossing. With rebuild false the centre cell keeps the previous CenterDirection;
        /// otherwise every arrow, the centre included, gets a random direction.
        /// </summary>
        void UpdateStage(bool rebuild = true)
        {
            _isComplete = false;
            _gameboardPanel.ReleasePools();
            _game.Items.Clear();

            Color color = _colors[_colorId];
            // Centres the grid: with ItemsOffset.x = 100, offsetX = -(5 - 1) × 100 × 0.5 = -200,
            // so the columns sit from -200 to 200.
            float offsetX = -(GameConfig.Size - 1) * _gameboardPanel.ItemsOffset.x * 0.5f;
            float offsetY = (GameConfig.Size - 1) * _gameboardPanel.ItemsOffset.y * 0.5f;

            // The figure is a mask read in row-major order over the 5-wide grid; cells holding 0
            // stay empty.
            int[] figure = Figures.Data[UnityEngine.Random.Range(0, Figures.Data.Length)];
            // The previous board's centre direction, read before the loop overwrites
            // CenterDirection.
            var immortalDirection = _game.CenterDirection;
            for (int i = 0; i < figure.Length; i++)
            {
                if (figure[i] == 0)
                {
                    continue;
                }

                int column = i % GameConfig.Size;
                int row = (i - column) / GameConfig.Size;

                UIItem item = _gameboardPanel.ItemsPool.GetObject<UIItem>(init: false);
                item.transform.localPosition = new Vector3(offsetX  + _gameboardPanel.ItemsOffset.x * column,
                    offsetY - _gameboardPanel.ItemsOffset.y * row);
                
                // Set color
                item.SetSpriteColor(color);

                // Set direction
                var direction = (i == GameConfig.CenterItem && rebuild == false) ? immortalDirection : (ItemDirection)Random.Range(0, 4);
                // The int Random.Range(0, 4) yields values 0 to 3. R then saves the pose
                // SetDirection gives, which TranslateAsync reapplies every frame.
                SetDirection(item, direction);

                // Save rotation value
                item.R = item.transform.localRotation;

                // Turn on object
                item.gameObject.SetActive(true);

                // Play animation
                ActiveAnimation.Play(item.GetComponent<Animation>(), "show_fast", AnimationOrTween.Direction.Forward,
                    AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable);

                // If the figure leaves cell 12 empty, CenterDirection keeps its previous value.
                if (i == GameConfig.CenterItem)
                {
                    _game.CenterDirection = direction;
                }

                _game.Items.Add(item);
            }

            // Stopping the old routine first keeps two crossings from driving the container at
            // once. When TranslateAsync itself calls this method, it ends with yield break right
            // after.
            if (_translateRoutine != null)
            {
                StateMachine.Behaviour.StopCoroutine(_translateRoutine);
            }
            _translateRoutine = TranslateAsync();
            StateMachine.Behaviour.StartCoroutine(_translateRoutine);
        }
        /// <summary>
        /// Left is the unrotated, unflipped pose and Right mirrors it horizontally. Up and Down are
        /// quarter turns in opposite senses, with Down also flipped vertically. A value with no
        /// case gets the identity rotation and no flip.
        /// </summary>
        public void SetDirection(UIItem item, ItemDirection direction)
        {
            Quaternion q = Quaternion.identity;
            UIBasicSprite.Flip f = UIBasicSprite.Flip.Nothing;

            switch (direction)
            {
                case ItemDirection.Up:
                {
                    q = Quaternion.AngleAxis(-90.0f, Vector3.forward);
                    f = UIBasicSprite.Flip.Nothing;
                    break;
                }

                case ItemDirection.Right:
                {
                    q = Quaternion.AngleAxis(0.0f, Vector3.forward);
                    f = UIBasicSprite.Flip.Horizontally;
                    break;
                }

                case ItemDirection.Down:
                {
                    q = Quaternion.AngleAxis(+90.0f, Vector3.forward);
                    f = UIBasicSprite.Flip.Vertically;
                    break;
                }

                case ItemDirection.Left:
                {
                    q = Quaternion.AngleAxis(0.0f, Vector3.forward);
                    f = UIBasicSprite.Flip.Nothing;
                    break;
                }
            }
            item.transform.localRotation = q;
            item.Sprite.flip = f;
        }

        /// <summary>
        /// Moves the container between x = +400 and x = -400, in a randomly chosen direction, with
        /// each end at a random height within one row spacing, while it rotates by 70–90° in a
        /// random sense. Progress t grows by deltaTime / Speed, so Speed 2.5 gives a 2.5 s
        /// crossing. At t ≥ 1 every item plays its hide animation, and 0.33 s later the board is
        /// rebuilt with rebuild false.
        /// </summary>
        IEnumerator TranslateAsync()
        {
            var container = _gameboardPanel.ItemsContainer;

            var t = 0.0f;
            Vector3 p0 = Vector3.right * GameConfig.StartPosition + Vector3.up * (_gameboardPanel.ItemsOffset.y * Random.Range(-1.0f, 1.0f));
            Vector3 p1 = Vector3.left * GameConfig.StartPosition + Vector3.up * (_gameboardPanel.ItemsOffset.y * Random.Range(-1.0f, 1.0f));

            var r0 = Random.Range(0.0f, 360.0f);
            var r1 = r0 + Random.Range(70.0f, 90.0f);

            var psign = Random.Range(0.0f, 1.0f) < 0.5f;
            var rsign = Random.Range(0.0f, 1.0f) < 0.5f;

            var complete = false;
            var completeTimer = 0.0f;
            var speed = 1.0f / _game.StageConfig.Speed;

            while (StateMachine.IsStarted)
            {
                // LerpUnclamped lets t run past 1 during the 0.33 s hide, so the container keeps
                // moving beyond the end point instead of stopping there.
                Vector3 p = psign ? Vector3.LerpUnclamped(p0, p1, t) : Vector3.LerpUnclamped(p1, p0, t);
                float r = Mathf.LerpUnclamped(r0, r1, t);

                container.transform.localPosition = p; 
                container.transform.localRotation = Quaternion.AngleAxis(rsign ? r : -r, Vector3.forward);

                // Update rotation for each item
                foreach (var item in _game.Items)
                {
                    // Setting the world rotation to R cancels the container's spin, so the arrows
                    // do not turn with it.
                    item.transform.rotation = item.R;
                }

                t += speed * Time.deltaTime;
                // The complete flag latches, so the hide animations start only once per crossing.
                if (complete == false && t >= 1.0f)
                {
                    complete = true;
                    foreach (var item in _game.Items)
                    {
                        ActiveAnimation.Play(item.GetComponent<Animation>(), "hide", AnimationOrTween.Direction.Forward,
                            AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DisableAfterForward);
                    }
                }
                if (complete)
                {
                    completeTimer += Time.deltaTime;
                    if (completeTimer >= 0.33f)
                    {
                        UpdateStage(rebuild: false);
                        yield break;
                    }
                }
                yield return null;
            }
        }

        /// <summary>
        /// Stops the crossing as soon as an answer comes in. It then ends the round, or, for a
        /// correct answer with time left, builds a new board with every direction randomised again.
        /// </summary>
        void Complete()
        {
            if (_translateRoutine != null)
            {
                StateMachine.Behaviour.StopCoroutine(_translateRoutine);
            }
            _translateRoutine = null;
            if (!_isValidAnswer || _game.IsTimerOver)
            {
                _infoPanel.PlayCompleteSound(_isValidAnswer, delay: 0.25f);
                _playPanel.ShowThumb(_isValidAnswer);
                _playPanel.PlayCloseSequence();
            }
            else
            {
                UpdateStage();
            }
        }

        /// <summary>
        /// Raised when the play panel's close sequence finishes.
        /// </summary>
        void _playPanel_CloseSequenceFinishEvent()
        {
            StateMachine.Transit<EndStageState>();
        }

        #endregion
    }
}

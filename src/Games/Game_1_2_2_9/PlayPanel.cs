/*
 * Play panel for this game. It switches the success and failure thumbs, plays the open and close
 * sequences, and reports the end of the close sequence through CloseSequenceFinishEvent, which
 * PlayState answers by moving to EndStageState. It also exposes a serialized item colour.
 */
using System;
using UnityEngine;

namespace Games.Game_1_2_2_9
{
    public class PlayPanel : GamePanel
    {
        #region SerializeFields
        
        [SerializeField]
        AnimationSequenceGroup _openSequence;
        [SerializeField]
        AnimationSequenceGroup _closeSequence;
        [SerializeField]
        UIWidget _successThumb;
        [SerializeField]
        UIWidget _failedThumb;
        [SerializeField]
        Color _itemColor;

        #endregion
        #region Properties

        public Color ItemColor { get => _itemColor; }

        #endregion
        #region Events

        public event Action CloseSequenceFinishEvent;

        #endregion
        #region Methods

        /// <summary>
        /// Exactly one thumb is visible afterwards.
        /// </summary>
        public void ShowThumb(bool isSuccess)
        {
            _successThumb.SetActive(isSuccess);
            _failedThumb.SetActive(!isSuccess);
        }

        public void HideThumbs()
        {
            _successThumb.SetActive(false);
            _failedThumb.SetActive(false);
        }

        public void PlayOpenSequence()
        {
            _openSequence.Play();
        }

        public void PlayCloseSequence()
        {
            _closeSequence.Play();
        }

        #region AnimationSequenceGroup events

        public void CloseSequenceFinishExecute()
        {
            // Nothing happens when no handler is subscribed.
            if (CloseSequenceFinishEvent != null) CloseSequenceFinishEvent();
        }

        #endregion

        #endregion
    }
}

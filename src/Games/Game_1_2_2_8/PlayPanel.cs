/*
 * Play panel for this game. It toggles the success and failure thumbs, plays the open and close
 * animation sequences, and turns the end of the close sequence into CloseSequenceFinishEvent,
 * which PlayState uses to move on to EndStageState.
 */
using System;
using UnityEngine;

namespace Games.Game_1_2_2_8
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
            // Does nothing when no handler is subscribed.
            if (CloseSequenceFinishEvent != null) CloseSequenceFinishEvent();
        }

        #endregion

        #endregion
    }
}

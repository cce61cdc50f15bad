using System;
using UnityEngine;

namespace Games.Game_1_2_2_7
{
    /// <summary>
    /// This overlay has open and close animation sequences, success and failure thumbs and the number
    /// to find.
    /// </summary>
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
        UILabel _numberLabel;

        #endregion
        #region Events

        public event Action CloseSequenceFinishEvent;

        #endregion
        #region Methods

        /// <summary>
        /// After this call exactly one thumb is active.
        /// </summary>
        public void ShowThumb(bool isSuccess)
        {
            _successThumb.SetActive(isSuccess);
            _failedThumb.SetActive(!isSuccess);
        }

        /// <summary>
        /// The number is shown in a random color of the palette.
        /// </summary>
        public void UpdateNumberLabel(int number, Color[] colors)
        {
            _numberLabel.text = number.ToString();
            _numberLabel.color = colors[UnityEngine.Random.Range(0, colors.Length)];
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

        /// <summary>
        /// The end of the close sequence is routed here, and PlayState moves on to EndStageState
        /// from it.
        /// </summary>
        public void CloseSequenceFinishExecute()
        {
            if (CloseSequenceFinishEvent != null) CloseSequenceFinishEvent();
        }

        #endregion

        #endregion
    }
}

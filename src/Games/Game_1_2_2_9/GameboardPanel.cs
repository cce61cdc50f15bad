/*
 * Board panel for this game: it exposes the palette, the alternative boards and the sizing values
 * PlayState uses, and relays item taps through ChooseItemEvent.
 */
using System;
using UnityEngine;

namespace Games.Game_1_2_2_9
{
    public class GameboardPanel : GamePanel
    {
        #region SerializeFields
        
        [SerializeField]
        Color[] _colors;
        [SerializeField]
        Transform[] _boards;
        /// <summary>
        /// PlayState multiplies this by ScaleFactor to size each item: 255 × 1.33 = 339.15, stored
        /// as 339 in the widget.
        /// </summary>
        [SerializeField]
        float _minScalableSize = 255.0f;
        [SerializeField]
        float _scaleFactor = 1.33f;

        #endregion
        #region Properties

        public Color[] Colors { get => _colors; }
        public Transform[] Boards { get => _boards; }
        public float MinScalableSize { get => _minScalableSize; }
        public float ScaleFactor { get => _scaleFactor; }

        #endregion
        #region Events

        public event Action<UIItem> ChooseItemEvent;

        #endregion
        #region Methods

        protected void OnDisable()
        {
        }

        public void ChooseItemExecute(UIItem item)
        {
            // Without subscribers the tap is dropped.
            if (ChooseItemEvent != null) ChooseItemEvent(item);
        }

        #region Animation event

        public void OpenSequenceFinishExecute()
        {
        }

        #endregion

        #endregion
    }
}

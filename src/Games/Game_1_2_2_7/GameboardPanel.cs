using System;
using UnityEngine;

namespace Games.Game_1_2_2_7
{
    /// <summary>
    /// The board for the number search game holds the item pool, the cell spacing and the palette.
    /// </summary>
    public class GameboardPanel : GamePanel
    {
        #region SerializeFields
        
        [SerializeField]
        ObjectsPool _itemsPool;
        [SerializeField]
        Vector2 _itemsOffset;
        [SerializeField]
        Color[] _colors;
        
        #endregion
        #region Properties

        public ObjectsPool ItemsPool { get => _itemsPool; }
        public Vector2 ItemsOffset { get => _itemsOffset; }
        public Color[] Colors { get => _colors; }

        #endregion
        #region Events

        public event Action<UIItem> ChooseItemEvent;

        #endregion
        #region Methods

        /// <summary>
        /// This returns every pooled item and is called before each grid is built.
        /// </summary>
        public void ReleasePools()
        {
            _itemsPool.ReleaseAll();
        }

        /// <summary>
        /// Item taps are routed here, and with no subscriber the tap is ignored.
        /// </summary>
        public void ChooseItemExecute(UIItem item)
        {
            if (ChooseItemEvent != null) ChooseItemEvent(item);
        }

        #region AnimationSequenceGroup events

        public void OpenSequenceFinishExecute()
        {
        }

        #endregion

        #endregion
    }
}

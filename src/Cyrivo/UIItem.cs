using UnityEngine;

/// <summary>
/// A tappable cell of a game board.
/// </summary>
public class UIItem : MonoBehaviour
{
    #region SerializeFields

    [SerializeField]
    UIWidget _primary;
    [SerializeField]
    UIWidget _details;
    [SerializeField]
    BoxCollider _interactor;
    [SerializeField]
    UISprite _sprite;
    [SerializeField]
    UILabel _label;

    #endregion
    #region Properties

    public int Id { get; set; }
    /// <summary>
    /// The rotation that the item keeps on screen.
    /// </summary>
    public Quaternion R { get; set; }
    /// <summary>
    /// The bounds as left, top, right, bottom.
    /// </summary>
    public Vector4 Frames { get; set; }
    public UIWidget Primary { get => _primary; }
    public UIWidget Details { get => _details; }
    public BoxCollider Interactor { get => _interactor; }
    public UISprite Sprite { get => _sprite; }

    #endregion
    #region Methods

    public void SetLabelText(string text)
    {
        _label.text = text;
    }

    public void SetLabelColor(Color color)
    {
        _label.color = color;
    }

    public void SetSpriteColor(Color color)
    {
        _sprite.color = color;
    }

    #endregion
}

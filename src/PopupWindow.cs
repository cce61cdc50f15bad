using UnityEngine;

/// <summary>
/// The scene's message window.
/// </summary>
public class PopupWindow : MonoBehaviour
{
    static PopupWindow _instance;

    #region SerializeFields

    [SerializeField]
    GameObject _window;
    [SerializeField]
    UILabel _title;
    [SerializeField]
    UILabel _text;
    [SerializeField]
    GameObject _closeButton;

    #endregion
    #region Methods

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Opens the window with both texts localised. closable shows its close button.
    /// </summary>
    public static void OpenLocolize(string title, string key, bool closable)
    {
        _instance._title.text = Localization.Get(title);
        _instance._text.text = Localization.Get(key);
        _instance._closeButton.SetActive(closable);
        _instance._window.SetActive(true);
    }

    #endregion
}

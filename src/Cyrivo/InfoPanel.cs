using DarkTonic.MasterAudio;
using UnityEngine;

/// <summary>
/// The panel with the game's description, which also plays the answers' sounds.
/// </summary>
public class InfoPanel : GamePanel
{
    #region SerializeFields

    [SerializeField]
    UILabel _description;

    #endregion
    #region Methods

    public void UpdateDescription(string key)
    {
        _description.text = Localization.Get(key);
    }

    public void PlayClickSound(bool isValid)
    {
        MasterAudio.PlaySoundAndForget(isValid ? "click_valid" : "click_invalid");
    }

    public void PlayCompleteSound(bool isSuccess, float delay)
    {
        MasterAudio.PlaySoundAndForget(isSuccess ? "complete_success" : "complete_failed", delaySoundTime: delay);
    }

    #endregion
}

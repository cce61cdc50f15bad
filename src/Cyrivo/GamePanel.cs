using UnityEngine;

/// <summary>
/// A panel of a game's canvas. It is shown while it is open.
/// </summary>
public class GamePanel : MonoBehaviour
{
    public void Open()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}

// Stand-in for the NGUI plug-in: widgets, sprites, labels, atlases, AddChild, ActiveAnimation and Localization.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int width;
    public int height;
    public Color color = new(1f, 1f, 1f);
}

public class UIBasicSprite : UIWidget
{
    public enum Flip
    {
        Nothing,
        Horizontally,
        Vertically,
        Both
    }

    public Flip flip;
}

public class UISprite : UIBasicSprite
{
    public UIAtlas atlas;
    public string spriteName;

    /// <summary>There is no sprite art, so the size stays as it is.</summary>
    public void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    public string text;
}

public class UIAtlas : MonoBehaviour
{
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        return Object.Instantiate(prefab, parent.transform);
    }
}

namespace AnimationOrTween
{
    public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
    public enum EnableCondition { DoNothing = 0, EnableThenPlay, IgnoreDisabledState }
    public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable = 0, DisableAfterForward = 1 }
}

public class ActiveAnimation
{
    /// <summary>
    /// Plays the clip, which ends at once; DisableAfterForward then deactivates the object.
    /// </summary>
    public static void Play(Animation animation, string clipName, AnimationOrTween.Direction playDirection,
        AnimationOrTween.EnableCondition enableBeforePlay, AnimationOrTween.DisableCondition disableCondition)
    {
        animation.Play(clipName);
        if (disableCondition == AnimationOrTween.DisableCondition.DisableAfterForward && playDirection == AnimationOrTween.Direction.Forward)
        {
            animation.gameObject.SetActive(false);
        }
    }
}

public static class Localization
{
    static Dictionary<string, string> _texts;

    /// <summary>
    /// The English text of key from the text asset Localization (CSV: KEY,English); a missing key gives the key.
    /// </summary>
    public static string Get(string key)
    {
        if (_texts == null)
        {
            _texts = new();
            foreach (var line in Resources.Load<TextAsset>("Localization").text.Split('\n'))
            {
                var comma = line.IndexOf(',');
                if (comma > 0) _texts[line.Substring(0, comma)] = line.Substring(comma + 1).TrimEnd('\r');
            }
        }
        return _texts.TryGetValue(key, out var text) ? text : key;
    }
}

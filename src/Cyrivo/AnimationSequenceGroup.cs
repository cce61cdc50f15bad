using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Plays its animations one after another, then invokes its finish event.
/// </summary>
public class AnimationSequenceGroup : MonoBehaviour
{
    #region SerializeFields

    [SerializeField]
    Animation[] _animations;
    [SerializeField]
    UnityEvent _finishEvent = new();

    #endregion
    #region Methods

    public void Play()
    {
        StartCoroutine(PlayAsync());
    }

    IEnumerator PlayAsync()
    {
        foreach (var animation in _animations)
        {
            animation.Play();
            do
            {
                yield return null;
            }
            while (animation.isPlaying);
        }
        _finishEvent.Invoke();
    }

    #endregion
}
